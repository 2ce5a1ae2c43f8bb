/*
 * An NGUI grid that orders its children by each BaseScrollItem's Index instead of the grid's own
 * sort. PushFront and PushBack register items, number them from 1 and request a reposition;
 * removed items are queued and are unparented and destroyed on the next Update, before the base
 * grid lays out. DragAmountByIndex turns an item position into a drag amount for the scroll view
 * above the grid.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ScrollGridView : UIGrid 
{
	/// <summary>
	/// Items in display order; RemoveData does not renumber, so Index values can have gaps after a
	/// removal.
	/// </summary>
	private List<BaseScrollItem> m_listData = new List<BaseScrollItem>();
	private List<BaseScrollItem> m_listRemoveData = new List<BaseScrollItem>();
	private Transform m_cacheTransform;
	private GameObject m_cacheObject;

	private UIScrollView m_ScrollView;

	public UIScrollView SCROLL_VIEW
	{
		get
		{
			// The scroll view is looked up on the direct parent first, then on any ancestor, and
			// cached once found.
			if (m_ScrollView == null)
			{
				m_ScrollView = SelfTransform.parent.GetComponent<UIScrollView>();
			}

			if (m_ScrollView == null)
			{
				m_ScrollView = this.gameObject.GetComponentInParent<UIScrollView>();
			}

			return m_ScrollView;
		}
	}

	public Transform SelfTransform
	{
		get
		{
			if (m_cacheTransform == null)
			{
				m_cacheTransform = this.transform;
			}
			
			return m_cacheTransform;
		}
	}

	public GameObject SelfObject
	{
		get
		{
			if (m_cacheObject == null)
			{
				m_cacheObject = this.gameObject;
			}
			return m_cacheObject;
		}
	}

	//데이타 추가-------------------------
    public void PushFront(GameObject objectData)
    {
        if (objectData == null)
            return;

        var item = objectData.GetComponent<BaseScrollItem>();
        this.PushFront(item);
    }

	public void PushBack(GameObject objectData)
	{
		if (objectData == null)
			return;

		var item = objectData.GetComponent<BaseScrollItem>();

		// Pointing the item's UIDragScrollView at this grid's scroll view lets drags on the item
		// scroll the list.
		var dragScrollView = objectData.GetComponent<UIDragScrollView>();
		if(dragScrollView != null)
			dragScrollView.scrollView = this.SCROLL_VIEW;

		this.PushBack(item);
	}

	//데이타 추가-------------------------
	public void PushFront(BaseScrollItem item)
	{
		if (item == null)
			return;

		// Inserting at the front shifts every item, so all are renumbered from 1; pushing X before
		// [A, B] gives X=1, A=2, B=3.
		int index = 1;

		if( this.IsData( item ) == false )
		{
			m_listData.Insert(0, item);

			//인덱스 재설정
			for (int itr = 0; itr < m_listData.Count; itr++)
			{
				item = m_listData[itr];
				if (item.Index != index)
				{
					item.Index = index;
				}
				index++;
			}
		
			//정렬 연산 체크.
			repositionNow = true;
		}
	}

	public void PushBack(BaseScrollItem item)
	{
		if (item == null)
			return;

		if (this.IsData( item ) == false )
		{
			int index = m_listData.Count + 1;
			m_listData.Add(item);
			item.Index = index;

			//정렬 연산 체크.
			repositionNow = true;
		}
	}

	//데이타 제거-------------------------
	public void RemoveData(BaseScrollItem item)
	{
		// The object is not destroyed here; Update does that on the next frame.
		m_listData.Remove(item);
		m_listRemoveData.Add(item);

		//정렬 연산 체크.
		repositionNow = true;
	}

	// 스크롤 초기 위치 리셋
	public void ResetDragAmount()
	{
		if (this.SCROLL_VIEW != null)
		{
			this.SCROLL_VIEW.SetDragAmount(0f, 0f, false);
			UpdateNow();
		}
	}

    // 스크롤 초기 위치 리셋
    public void ResetDragAmountNoUpdate()
    {
        if (this.SCROLL_VIEW != null)
        {
            this.SCROLL_VIEW.SetDragAmount(0f, 0f, false);
        }
    }

    //인덱스 위치에 맞춰 스크롤 설정
    public void DragAmountByIndex(int index, bool bInvers = false)
	{
		if (m_listData == null || m_listData.Count == 0)
			return;

		if(this.SCROLL_VIEW == null)
			return;

		UIPanel panel = this.SCROLL_VIEW.gameObject.GetComponent<UIPanel>();
		if (panel == null)
			return;

		if (bInvers) {
			     // With bInvers the index counts from the end: of 21 items, 0 becomes 20.
			     index = m_listData.Count - index - 1;
		}
		if (index < 0)
			index = 0;

		float fViewSize = 0;
		float fElementSizePerCount = 0; 

		if (arrangement == Arrangement.Vertical)
		{
			fElementSizePerCount = this.cellHeight;
			fViewSize = panel.GetViewSize().y;
		}
		else if (arrangement == Arrangement.Horizontal)
		{
			fElementSizePerCount = this.cellWidth;
			fViewSize = panel.GetViewSize().x;
		}

		int nMaxPerLine = (this.maxPerLine == 0) ? 1 : this.maxPerLine;
		// Visible count is the whole cells that fit the view times items per line; a 700-high view
		// with 100-high cells and maxPerLine 2 shows 7 × 2 = 14.
		int nViewCount = (int)(fViewSize / fElementSizePerCount) * nMaxPerLine;

		//인덱스 전체 갯수와 보여지는 영역 갯수가 같으면 위치값이 없기때문에 fDragAmount를 0으로 만들어 0.0f를 만듭니다.
		float fDragAmount = 0;
		// When the list is shorter than the visible count there is nothing to scroll; an index at
		// or past Count minus the visible count scrolls to the end.
		if (m_listData.Count < nViewCount )
		{
			fDragAmount = 0;
		}else if ((m_listData.Count - nViewCount) <= index)
		{
			fDragAmount = 1;
		}else
		{
			// Example: index 3 of 21 with 11 visible gives 3 / 10 = 0.3.
			fDragAmount = (float)index / (float)(m_listData.Count - nViewCount);
		}
		fDragAmount = Mathf.Clamp01(fDragAmount);

		// Reposition runs first so the layout is current before the drag amount is applied.
		this.Reposition();

		if (arrangement == Arrangement.Vertical)
		{
			// The second call passes true, which in NGUI's SetDragAmount also updates the
			// scrollbars.
			this.SCROLL_VIEW.SetDragAmount(0f, fDragAmount, false);

            this.SCROLL_VIEW.SetDragAmount(0f, fDragAmount, true);
        }
		else if (arrangement == Arrangement.Horizontal)
		{
			this.SCROLL_VIEW.SetDragAmount(fDragAmount, 0f, false);

            this.SCROLL_VIEW.SetDragAmount(fDragAmount, 0f, true);
        }
    }

	public void ClearData(bool bForce = false, bool bResetPosition = false)
	{
		foreach (var item in m_listData)
		{
			m_listRemoveData.Add( item );
		}
		m_listData.Clear();

		// bForce destroys every pending and cleared item now instead of waiting for Update; items
		// with no transform are skipped.
		if (bForce)
		{
			foreach (var item in m_listRemoveData)
			{
				if (item.SelfTransform == null)
					continue;

				item.SelfTransform.parent = null;

				if (item.SelfObject != null)
				{
					NGUITools.Destroy(item.SelfObject);
				}
			}
			m_listRemoveData.Clear();
		}

		//정렬 연산 체크.
		repositionNow = true;

		if (bResetPosition == true && this.SCROLL_VIEW != null)
		{
			// 스크롤 포지션을 초기화 시켜준다.
			this.SCROLL_VIEW.SetDragAmount(0f, 0f, false);
		}
	}

	/// <summary>
	/// Forgets all items without queuing or destroying them, so their objects stay children of the
	/// grid.
	/// </summary>
	public void DestroyData()
	{
		// clear
		m_listData.Clear();

		//정렬 연산 체크.
		repositionNow = true;
	}

	public bool IsData(BaseScrollItem item)
	{
		return m_listData.Contains(item);
	}

	//grid 재설정
	public void UpdateNow()
	{
		Update();
	}
	
	//스크롤 매 프레임 돌면서 체크하는 루프.
	protected override void Update()
	{
		BaseScrollItem item = null;

		//실제 부모 transform 로직에서 제거하는 작업.
		if (m_listRemoveData.Count > 0)
		{
			for (int itr = 0; itr < m_listRemoveData.Count; itr++)
			{
				item = m_listRemoveData[itr];

				// Unparenting first takes the item out of the grid's children at once, so the
				// layout in base.Update no longer sees it.
				item.SelfTransform.parent = null;
				NGUITools.Destroy(item.SelfObject);
			}
			m_listRemoveData.Clear();
		}

		base.Update();
	}


	static public int SortIndex(Transform a, Transform b)
	{
		BaseScrollItem left = a.GetComponent<BaseScrollItem>();
		BaseScrollItem right = b.GetComponent<BaseScrollItem>();

		return left.Index.CompareTo(right.Index);
	}

	protected override void Sort(List<Transform> list)
	{
		list.Sort(SortIndex);
	}

	//List count 반환
	public int GetGridCount()
	{
		return m_listData.Count;
	}

	//index 로 list 위치 찾고 Gird Item 넘겨줌.
	public bool GetGridItem(int nIndex, ref BaseScrollItem _gridItem)
	{
		// nIndex is a 0-based list position, not an item's 1-based Index; on failure _gridItem is
		// left untouched.
		if (m_listData.Count <= nIndex)
			return false;

		if (m_listData[nIndex] == null)
			return false;

		_gridItem = m_listData[nIndex];

		return true;
	}
}
