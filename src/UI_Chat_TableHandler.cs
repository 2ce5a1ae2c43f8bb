/*
 * Keeps the chat table's box collider sized to its content, so drag scrolling covers every row,
 * and tells the owning chat tab whether that content overflows the panel. OnChangetPanelRect
 * measures from the first row's top-left corner to the last row's bottom-right corner in world
 * space. It then converts that span into this transform's local units.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIDragScrollView))]
public class UI_Chat_TableHandler : CacheObject
{
    [SerializeField]
    private UIPanel m_ParentPanel = null;
	public UIPanel PARENT_PANEL {
		get { return m_ParentPanel; }
		set { m_ParentPanel = value; }
	}

	[SerializeField]
	private UI_BaseChat_EventHandler m_parent_Handler = null;

    public UITable UI_TABLE = null;

	#region BoxCollider 관리
	[SerializeField]
	private BoxCollider m_Collider = null;
	/// <summary>
	/// Fetches the collider lazily, although OnChangetPanelRect reads the field that Awake fills.
	/// </summary>
	private BoxCollider COLLIDER 
	{
		get {
			if(m_Collider == null) {
				m_Collider = GetComponent<BoxCollider>();
			}

			return m_Collider;
		}
	}
	#endregion

	public void Awake()
	{
		if(m_ParentPanel == null) {
			m_ParentPanel = this.GetComponentInParent<UIPanel>();
		}

		if(m_Collider == null) {
			m_Collider = GetComponent<BoxCollider>();
		}
	}

	public void OnChangetPanelRect()
	{
		if(m_ParentPanel == null) 
			return;

		UITable table = UI_TABLE;
		List<Transform> lstChild = table.GetChildList();
		// With no rows the collider shrinks to zero size, so nothing can be dragged.
		if(lstChild == null || lstChild.Count == 0) {
			m_Collider.center = Vector3.zero;
			m_Collider.size = Vector3.zero;
			return;
		}

		UI_Chat_Grid_Handler firstGrid = lstChild[0].GetComponent<UI_Chat_Grid_Handler>();
		UI_Chat_Grid_Handler endGrid = lstChild[lstChild.Count - 1].GetComponent<UI_Chat_Grid_Handler>();

		if(firstGrid == null || endGrid == null)
			return;

		Vector3 firstGridVec = firstGrid.GetTopLeftVec3();
		Vector3 endGridVec = endGrid.GetBottomRightVec3();
		float endGridMarginHeight = endGrid.GetMarginHeight();

		// The world height is divided by lossyScale.y so it can be compared with the clip height.
		// For example, corners at 1.0 and -0.5 with margin 0.1 and scale 0.0025 give 640, which
		// exceeds a 600 clip, so IS_PANEL_FILL becomes true. The flag is written only when its
		// value changes.
		if((firstGridVec.y - endGridVec.y + endGridMarginHeight) / transform.lossyScale.y > m_ParentPanel.baseClipRegion.w)
		{
			if(m_parent_Handler != null && !m_parent_Handler.IS_PANEL_FILL) {
				m_parent_Handler.IS_PANEL_FILL = true;
			}
		}
		else if(m_parent_Handler != null && m_parent_Handler.IS_PANEL_FILL) {
			m_parent_Handler.IS_PANEL_FILL = false;
		}

		// The center is the midpoint of the two corners minus this position, divided by the scale.
		// The size leaves out the last row's margin, which the fill check adds.
		m_Collider.center = new Vector3((((firstGridVec + endGridVec) / 2.0f).x - transform.position.x) / transform.lossyScale.x, (((firstGridVec + endGridVec) / 2.0f).y - transform.position.y) / transform.lossyScale.y, 0.0f);
		m_Collider.size = new Vector3(Mathf.Abs((endGridVec.x - firstGridVec.x) / transform.lossyScale.x), Mathf.Abs((endGridVec.y - firstGridVec.y) / transform.lossyScale.y), 0.0f);
	}
}
