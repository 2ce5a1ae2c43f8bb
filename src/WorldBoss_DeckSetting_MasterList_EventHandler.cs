/*
 * Lists world boss deck candidates by building one grid item per character, sorted with
 * _SortComparer, and passes clicks on to the parent deck screen.
 */
using UnityEngine;

public class WorldBoss_DeckSetting_MasterList_EventHandler : BaseMasterList_EventHandler
{
	public WorldBoss_DeckSetting_MasterList_EventHandler()
	{
	}

	protected override void OnEnable()
    {
        base.OnEnable();
        // Rebuilds right after the base setup each time the list is enabled.
        _Refresh();
    }

    protected override void _Refresh()
    {
        if (m_Grid == null || m_MasterGridItem == null)
            return;

        if (m_listMasterInstaceData == null)
            return;

        if (m_SortTitleLabel != null)
            m_SortTitleLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetMasterSortListInfo(m_eSortType.ToString(), eMasterSortList.SORT_STRING));

        // The grid is cleared and the list is sorted in place before any item is created, so item
        // order follows the sort.
        m_Grid.ClearData();

        // 소트
        m_listMasterInstaceData.Sort(_SortComparer);

        // 리스트 정렬
        for (int i = 0; i < m_listMasterInstaceData.Count; i++)
        {
            GameObject child = NGUITools.AddChild(m_Grid.SelfObject, m_MasterGridItem);
            if (child != null)
            {
                DeckSetting_MasterGridItem_EventHandler handler = child.GetComponent<DeckSetting_MasterGridItem_EventHandler>();
                if (handler != null)
                {
                    // Each item gets this list's camp, the parent link, its character and the
                    // click callback, with camp info not ignored.
                    handler.CampIndex = m_eCampIndex;
                    handler.IGNORE_CAMP_INFO = false;
                    handler.PARENT_MASTER_LIST = this;
                    handler.CHARACTER_INSTANCE_DATA = m_listMasterInstaceData[i];
                    handler.SetEventFunc(OnClickGridItem);
                }

                m_Grid.PushBack(child);
            }
        }

        // After all items are added, the grid lays them out and resets its drag offset.
        m_Grid.Reposition();
        m_Grid.ResetDragAmount();
    }

    public override void OnClickGridItem(DeckSetting_MasterGridItem_EventHandler ClickItem)
    {
        if (ClickItem == null)
            return;

        base.OnClickGridItem(ClickItem);

        if(PARENT != null)
        {
            // The parent sees the click first, then the item refreshes to show the new camp state.
            PARENT.OnClickCharacter(ClickItem.CHARACTER_INSTANCE_DATA);
            ClickItem.Refresh();
        }
    }
}
