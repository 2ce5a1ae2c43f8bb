/*
 * Fills the deck-setting master list. It sorts m_listMasterInstaceData with the base comparer and
 * adds one grid item per character, bound to the current camp. Item clicks go to the base handler
 * first and then to the parent.
 */
using UnityEngine;
using System;

public class DeckSetting_MasterList_EventHandler : BaseMasterList_EventHandler
{
    protected override void OnEnable()
    {
        base.OnEnable();
        _Refresh();
    }

	protected override void _Refresh()
	{        
        if(m_Grid == null || m_MasterGridItem == null)
        {
            return;
        }

        if(m_listMasterInstaceData == null)
        {
            return;
        }

        // 정렬도 출력
        if (m_SortTitleLabel != null)
        {
            m_SortTitleLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetMasterSortListInfo(m_eSortType.ToString(), eMasterSortList.SORT_STRING));
        }
            

        // Old items are cleared first so that repeated refreshes do not stack duplicates.
        m_Grid.ClearData();       

        
        // 가져온 인스턴스 처리 하면서 그리드에 추가
        // 정렬
        m_listMasterInstaceData.Sort(_SortComparer);

        for (int i = 0; i < m_listMasterInstaceData.Count; ++ i)
        {    
            GameObject newItem = NGUITools.AddChild(m_Grid.SelfObject, m_MasterGridItem);
				
            if (newItem != null)
            {
                DeckSetting_MasterGridItem_EventHandler masterItemHandler = newItem.GetComponentInChildren<DeckSetting_MasterGridItem_EventHandler>();
                if (masterItemHandler != null)
                {
                    masterItemHandler.CampIndex = m_eCampIndex;
                    // List items take camp membership into account, unlike formation slot items,
                    // which set this flag to true.
                    masterItemHandler.IGNORE_CAMP_INFO = false;                    
                    masterItemHandler.PARENT_MASTER_LIST = this;
                    masterItemHandler.CHARACTER_INSTANCE_DATA = m_listMasterInstaceData[i];
                    masterItemHandler.SetEventFunc(OnClickGridItem);
                }
                m_Grid.PushBack(newItem);
            }
        }

        // Positions are laid out once, after every item has been pushed.
        m_Grid.Reposition();
        m_Grid.ResetDragAmount();
	}

    /// <summary>
    /// The item is refreshed only after the parent handles the click, so it reflects any camp
    /// change the parent made. Without a parent, neither step runs.
    /// </summary>
    public override void OnClickGridItem(DeckSetting_MasterGridItem_EventHandler ClickItem)
    {        
        if (ClickItem == null)
        {
            return;
        }

        base.OnClickGridItem(ClickItem);

        // 부모에게 알려준다.
        if (PARENT != null)
        {            
            PARENT.OnClickCharacter(ClickItem.CHARACTER_INSTANCE_DATA);
            ClickItem.Refresh();
        }
    }    
}
