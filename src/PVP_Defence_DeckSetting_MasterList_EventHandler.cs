/*
 * Builds the scrollable list of characters the player can place in the arena defence camp. The
 * list is sorted and one grid item is made for each character, bound to the parent's camp copy.
 * Clicks go back to the parent, which adds or removes the character from the formation, and then
 * the clicked item redraws.
 */
using UnityEngine;

public class PVP_Defence_DeckSetting_MasterList_EventHandler : BaseMasterList_EventHandler
{
    protected override void OnEnable()
    {
        // The list is rebuilt each time the object is enabled, after the base setup.
        base.OnEnable();
        _Refresh();
    }

    protected override void _Refresh()
    {
        if (m_Grid == null || m_MasterGridItem == null)
            return;

        if (m_listMasterInstaceData == null)
            return;

        if (m_SortTitleLabel != null)
        {
            m_SortTitleLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetMasterSortListInfo(m_eSortType.ToString(), eMasterSortList.SORT_STRING));
        }

        // Existing items are cleared first so that a rebuild does not stack a second set of items
        // on the old ones.
        m_Grid.ClearData(true, false);

        m_listMasterInstaceData.Sort(_SortComparer);

        for (int i = 0; i < m_listMasterInstaceData.Count; i++)
        {
            GameObject gridItemObj = NGUITools.AddChild(m_Grid.SelfObject, m_MasterGridItem);
            if (gridItemObj != null)
            {
                DeckSetting_MasterGridItem_EventHandler gridEventHandler = gridItemObj.GetComponentInChildren<DeckSetting_MasterGridItem_EventHandler>();
                if (gridEventHandler != null)
                {
                    gridEventHandler.CampIndex = m_eCampIndex;
                    // Items check the camp data, so they can show whether their character is
                    // already in the defence camp.
                    gridEventHandler.IGNORE_CAMP_INFO = false;
                    gridEventHandler.PARENT_MASTER_LIST = this;
                    gridEventHandler.ArenaDefenceCampData = PARENT.CopyCampInfo;
                    gridEventHandler.CHARACTER_INSTANCE_DATA = m_listMasterInstaceData[i];
                    gridEventHandler.SetEventFunc(OnClickGridItem);
                }
                m_Grid.PushBack(gridItemObj);
            }
        }

        // Positions are laid out only after every item has been added, and the scroll offset goes
        // back to the start.
        m_Grid.Reposition();
        m_Grid.ResetDragAmount();
    }

    public override void OnClickGridItem(DeckSetting_MasterGridItem_EventHandler ClickItem)
    {
        if (ClickItem == null)
            return;

        base.OnClickGridItem(ClickItem);

        // The item is rebound to the current camp copy before the parent changes it, so the redraw
        // that follows shows the updated membership.
        ClickItem.ArenaDefenceCampData = PARENT.CopyCampInfo;

        if (PARENT != null)
        {
            PARENT.OnClickCharacter(ClickItem.CHARACTER_INSTANCE_DATA);
            ClickItem.Refresh();
        }
    }
}
