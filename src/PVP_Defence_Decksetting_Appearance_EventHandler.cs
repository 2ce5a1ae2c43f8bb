/*
 * Lists the player's defence towers in slot items and keeps track of which one guards the arena
 * defence camp, stored as tower slot 0 of the parent's camp copy. _DefenceDeckSettingRefresh
 * reloads and sorts the towers, binds them to slots in order and ticks the saved tower, or the
 * first slot when none is saved. SelectedTower writes the ticked tower back into the copy, and the
 * parent calls it before every save comparison.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVP_Defence_Decksetting_Appearance_EventHandler : BaseDeckSetting_AppearanceMonster_EventHandler
{
    [Header("[PVP_Defence_Appearance]")]
    [SerializeField]
    PVP_DefenceTower_GridItem_EventHandler[]    m_arrDefenceTower_EventHandler  = null;

    [SerializeField]
    GameObject                                  m_DefenceTowerLevelUp_Prefab    = null;

    CampDataInfo                                m_MyCampEnemyPVPInfo            = null;
    List<CharacterInstanceData>                 m_listTower                     = new List<CharacterInstanceData>();

    public List<CharacterInstanceData> ListDefenceTower
    {
        get { return m_listTower; }
    }

    /// <summary>
    /// Sorts by ascending tree index, so towers 12 and 30 take slots 0 and 1 in that order; a null
    /// tower counts as equal to the other.
    /// </summary>
    private int _SortTower(CharacterInstanceData tower1, CharacterInstanceData tower2)
    {
        if (tower1 == null || tower2 == null)
            return 0;

        int tree_index_1 = tower1.TreeIndex;
        int tree_index_2 = tower2.TreeIndex;

        if (tree_index_1 < tree_index_2)
            return -1;
        else if (tree_index_1 > tree_index_2)
            return 1;

        return 0;
    }

    public override void _DefenceDeckSettingRefresh()
    {
        base._DefenceDeckSettingRefresh();

        // Tower selection is read from and written to the same camp copy the parent saves.
        m_MyCampEnemyPVPInfo = PARENT.CopyCampInfo;

        m_listTower.Clear();
        m_listTower = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetTowerCharacterList(false);
        m_listTower.Sort(_SortTower);

        if (m_MyCampEnemyPVPInfo != null)
            _RefreshTowerInfo();
    }

    void _RefreshTowerInfo()
    {
        if (m_arrDefenceTower_EventHandler == null)
            return;

        // The i-th sorted tower fills the i-th slot, and the loop stops at whichever of the two
        // counts is smaller, so extra slots stay unbound.
        for (int treeCount = 0, indexCount = 0; treeCount < m_arrDefenceTower_EventHandler.Length && indexCount < m_listTower.Count; treeCount++, indexCount++)
        {
            if (m_arrDefenceTower_EventHandler[treeCount] == null)
                continue;

            if (treeCount != indexCount)
                break;

            m_arrDefenceTower_EventHandler[treeCount].CHARACTER_INSTANCE_DATA = m_listTower[indexCount];
            m_arrDefenceTower_EventHandler[treeCount].USE_LONGPRESS = false;
        }

        #region Tower Select
        // Tower slot 0 holds the chosen tower's tree index, and 0 means none has been chosen yet.
        int towerSlot = m_MyCampEnemyPVPInfo.GetTowerSlot(0);
        if (towerSlot != 0)  //0 은 세팅 할수있어 미리 넣어 둡니다/
        {
            for (int i = 0; i < m_arrDefenceTower_EventHandler.Length; i++)
            {
                if (m_arrDefenceTower_EventHandler[i] == null || m_arrDefenceTower_EventHandler[i].CHARACTER_INSTANCE_DATA == null)
                    continue;

                if (m_arrDefenceTower_EventHandler[i].CHARACTER_INSTANCE_DATA.TreeIndex == towerSlot)
                {
                    m_arrDefenceTower_EventHandler[i].SetSelectedTower(true);
                }
            }
        }
        else
        {
            if (m_arrDefenceTower_EventHandler[0] != null)
                m_arrDefenceTower_EventHandler[0].SetSelectedTower(true);
        }
        #endregion

        // Writing the selection back right away means the default first-slot choice is already in
        // the copy before any save.
        SelectedTower();
    }

    /// <summary>
    /// The first ticked slot that has a tower wins; its tree index goes into tower slot 0. If no
    /// slot is ticked, the copy keeps its current tower.
    /// </summary>
    public override void SelectedTower()
    {
        if (m_arrDefenceTower_EventHandler == null)
            return;

        for (int i = 0; i < m_arrDefenceTower_EventHandler.Length; i++)
        {
            if (m_arrDefenceTower_EventHandler[i] == null || m_arrDefenceTower_EventHandler[i].CHARACTER_INSTANCE_DATA == null)
                continue;

            if (m_arrDefenceTower_EventHandler[i].GetSelected() == true)
            {
                m_MyCampEnemyPVPInfo.SetTowerSlot(m_arrDefenceTower_EventHandler[i].CHARACTER_INSTANCE_DATA.TreeIndex, 0);
                return;
            }
        }
    }

    public void OnClickLevelUpTower()
    {
        if (m_DefenceTowerLevelUp_Prefab == null)
            return;

        // The level-up popup gets the sorted tower list; the prefab field only decides whether the
        // popup may open.
        BaseManager<PopupManager>.Instance.MakePopupPriority_2(eUIName.Pf_Popup_DefenceTower_LevelUp, eUIName.Pf_Popup_DefenceTower_LevelUp, this, m_listTower);
    }
}
