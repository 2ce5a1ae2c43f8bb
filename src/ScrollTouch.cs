/*
 * Resizes the UIWidget on this object to cover an NGUI UIGrid's children by anchoring its edges to
 * the first child, the last child of the first line and the last child overall.
 * RefreshScrollTouchSize reads the grid from a UIMessage, chooses a layout by the grid's
 * arrangement, then resets anchors, repositions the grid and resets any parent UIScrollView.
 * refreshScrollTouchSize takes a grid directly and sets the anchors alone. Arrangements other than
 * Horizontal and Vertical leave the widget unchanged.
 */
using UnityEngine;

public class ScrollTouch : MonoBehaviour {
	UIWidget				m_widget;
	
	/// <summary>
	/// Fetched with GetComponent on first use and cached; while none is found, each access searches
	/// again.
	/// </summary>
	public UIWidget			UI_WIDGET { get { if(m_widget == null) { m_widget = gameObject.GetComponent<UIWidget>(); } return m_widget; } }
	
	
	/// <summary>
	/// Vertical grids fill columns of maxPerLine from the top, so child maxPerLine - 1 sets the
	/// height and the last child, in the rightmost column, sets the width.
	/// </summary>
	void RefreshVertical(UIMessage uiMessage)
	{
		if(uiMessage.SCROLL_TOUCH_INFO.TARGETGRID == null) return;
		
		System.Collections.Generic.List<Transform> gridChildList = uiMessage.SCROLL_TOUCH_INFO.TARGETGRID.GetChildList();
		int gridChildCount = gridChildList.Count;
		// Example: 7 children with maxPerLine 3 give 3; with maxPerLine 10 they give 7, and 0,
		// which UIGrid treats as no limit, also becomes 7.
		int maxPerLine = uiMessage.SCROLL_TOUCH_INFO.TARGETGRID.maxPerLine < gridChildCount ? uiMessage.SCROLL_TOUCH_INFO.TARGETGRID.maxPerLine : gridChildCount;

		if (maxPerLine == 0) {
			maxPerLine = gridChildList.Count;
		}

		// With no children maxPerLine is 0, so this return keeps the index maxPerLine - 1 from
		// being -1.
		if(gridChildList.Count == 0) return;
		
		
		UI_WIDGET.leftAnchor.Set(	gridChildList[0].transform, 0f, 0f	);
		UI_WIDGET.rightAnchor.Set(	gridChildList[gridChildCount - 1].transform, 1f, 0f);//width
		UI_WIDGET.topAnchor.Set(	gridChildList[0].transform, 1f, 1f	);
		UI_WIDGET.bottomAnchor.Set(	gridChildList[maxPerLine - 1].transform, 0f, 0f );//height
		
		
		// The widget takes its new anchors first, then the grid lays out its children, and any
		// parent scroll view returns to its start.
		UI_WIDGET.ResetAnchors();
		
		uiMessage.SCROLL_TOUCH_INFO.TARGETGRID.Reposition();
		
		UIScrollView sv = gameObject.GetComponentInParent<UIScrollView>();
		if(sv != null)
			sv.ResetPosition();
	}
	
	/// <summary>
	/// Horizontal grids fill rows of maxPerLine, so child maxPerLine - 1 sets the width and the
	/// last child sets the height: 10 children with maxPerLine 4 anchor right to child 3 and bottom
	/// to child 9.
	/// </summary>
	void RefreshHorizontal(UIMessage uiMessage)
	{
		if(uiMessage.SCROLL_TOUCH_INFO.TARGETGRID == null) return;
		
		System.Collections.Generic.List<Transform> gridChildList = uiMessage.SCROLL_TOUCH_INFO.TARGETGRID.GetChildList();
		int gridChildCount = gridChildList.Count;
		int maxPerLine = uiMessage.SCROLL_TOUCH_INFO.TARGETGRID.maxPerLine < gridChildCount ? uiMessage.SCROLL_TOUCH_INFO.TARGETGRID.maxPerLine : gridChildCount;

		if (maxPerLine == 0) {
			maxPerLine = gridChildList.Count;
		}

		
		if(gridChildList.Count == 0) return;
		
		
		UI_WIDGET.leftAnchor.Set	(	gridChildList[0].transform, 0f, 0f	);
		UI_WIDGET.rightAnchor.Set	(	gridChildList[maxPerLine - 1].transform, 1f, 0f);//width
		UI_WIDGET.topAnchor.Set		(	gridChildList[0].transform, 1f, 1f	);
		UI_WIDGET.bottomAnchor.Set	(	gridChildList[gridChildCount - 1].transform, 0f, 0f );//height
		
		
		UI_WIDGET.ResetAnchors();
		
		uiMessage.SCROLL_TOUCH_INFO.TARGETGRID.Reposition();
		
		UIScrollView sv = gameObject.GetComponentInParent<UIScrollView>();
		if(sv != null)
			sv.ResetPosition();
	}
	
	public void RefreshScrollTouchSize(UIMessage uiMessage)
	{
		if(uiMessage.SCROLL_TOUCH_INFO == null) return;
		
		// NGUI UIGrid Horizontal, Vertical
		//                  width
		// top ┌            ┌──┐
		//     │ height     │  │  <- Horizontal
		//     └            └──┘
		// 
		if(uiMessage.SCROLL_TOUCH_INFO.TARGETGRID.arrangement == UIGrid.Arrangement.Horizontal)
		{
			RefreshHorizontal(uiMessage);
		}
		// top ┌  ─
		//     │  │ height 	<- Vertical
		//     └  ─
		//      
		//     └──┘
		//      width
		else if(uiMessage.SCROLL_TOUCH_INFO.TARGETGRID.arrangement == UIGrid.Arrangement.Vertical)
		{
			RefreshVertical(uiMessage);
		}
	}

	/// <summary>
	/// Uses the same child choices as the message path, but does no anchor reset, grid reposition
	/// or scroll view reset, and puts no pixel offset on the top anchor.
	/// </summary>
	public void refreshScrollTouchSize(UIGrid targetGrid)
	{
		if(targetGrid == null) return;
		
		System.Collections.Generic.List<Transform> gridChildList = targetGrid.GetChildList();
		
		int maxPerLine = 0;
		int maxPerColumn = 0;
		
		int childCount = gridChildList.Count;
		
		if(gridChildList == null) return;
		
		if(childCount == 0) return;
		
		// NGUI UIGrid Horizontal, Vertical
		//                  width
		// top ┌            ┌──┐
		//     │ height     │  │  <- Horizontal
		//     └            └──┘
		
		if(targetGrid.arrangement == UIGrid.Arrangement.Horizontal)
		{
			maxPerLine = targetGrid.maxPerLine < childCount ? targetGrid.maxPerLine : childCount;
			
			// As in the message path, maxPerLine is clamped to the child count, so a line
			// longer than the child list stops at its last child.
			if(targetGrid.maxPerLine == 0)
			{
				maxPerLine = gridChildList.Count;
			}
			
			UI_WIDGET.leftAnchor.Set	(	gridChildList[0].transform, 0f, 0f	);
			UI_WIDGET.rightAnchor.Set	(	gridChildList[maxPerLine - 1].transform, 1f, 0f);//width
			UI_WIDGET.topAnchor.Set		(	gridChildList[0].transform, 1f, 0f	);
			UI_WIDGET.bottomAnchor.Set	(	gridChildList[childCount - 1].transform, 0f, 0f );//height
		}
		// top ┌  ─
		//     │  │ height 	<- Vertical
		//     └  ─
		//      
		//     └──┘
		//      width
		else if(targetGrid.arrangement == UIGrid.Arrangement.Vertical)
		{
			maxPerColumn = targetGrid.maxPerLine < childCount ? targetGrid.maxPerLine : childCount;
			
			if(targetGrid.maxPerLine == 0)
			{
				maxPerColumn = gridChildList.Count;
			}
			
			
			UI_WIDGET.leftAnchor.Set	(	gridChildList[0].transform, 0f, 0f	);
			UI_WIDGET.rightAnchor.Set	(	gridChildList[childCount - 1].transform, 1f, 0f);//width
			UI_WIDGET.topAnchor.Set		(	gridChildList[0].transform, 1f, 0f	);
			UI_WIDGET.bottomAnchor.Set	(	gridChildList[maxPerColumn - 1].transform, 0f, 0f );//height
		}
	}
}
