/*
 * Shows an arena opponent's defence deck on the deck-setting screen. On refresh it sorts the enemy
 * team's simple-info entries into one main character, a list of sub characters and one tower,
 * using the category stored in each entry's character template. It then fills the main icon,
 * rebuilds the sub-character grid and fills the tower item. The sort must run before these three
 * drawing steps, because they read only the three cached fields the sort fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVP_Decksetting_Appearance_EventHandler : BaseDeckSetting_AppearanceMonster_EventHandler
{
    [Header("[PVP_Appearance]")]
    #region [AI_Enemy_DefenceDeck]
    #region [SubCharacter]
    [SerializeField]
    private ScrollGridView          m_Enemy_Grid;
    [SerializeField]
    private GameObject              m_EnemyMasterGridItem;
    #endregion [SubCharacter]
    #region [DefenceCharacter]
    [SerializeField]
    private DeckSetting_MasterGridItem_EventHandler             m_TowerEventHandler;
    #endregion [DefenceCharacter]

    #region [MainCharacter]
    [SerializeField]
    private UISprite                                            m_EnemyMaincharacterIcon;
    #endregion [MainCharacter]
    #endregion [AI_Enemy_DefenceDeck]

    private int[]                               m_listEnemySubCharacterID   = null;                     // 캐릭터 인스턴스ID
    private int                                 m_EnemyDefenceTowerID       = 0;                        // 캐릭터 인스턴스ID

    #region [ArenaCharacter_Info]
    /// <summary>
    /// Filled by _Refresh_EnemyInfo from the enemy team list. When several entries share the main
    /// or tower category, the last one in list order is kept.
    /// </summary>
    private ArenaCharacterSimpleInfo            m_mainSimpleInfo            = null;                     // mainCharacter
    private ArenaCharacterSimpleInfo            m_towerSimpleInfo           = null;                     // towerCharacter
    /// <summary>
    /// Sub characters in team-list order. The list is cleared at the start of each sort, so entries
    /// from a previous enemy do not linger.
    /// </summary>
    private List<ArenaCharacterSimpleInfo>      m_listsubSimpleInfo         = new List<ArenaCharacterSimpleInfo>();     // subCharacterList
    #endregion [ArenaCharacter_Info]

    #region [Event_Function]
    /// <summary>
    /// Does nothing until a stage template is set. It redraws only when an enemy team instance
    /// exists; otherwise the previous enemy's widgets are left as they are.
    /// </summary>
    protected override void _Refresh()
    {
        if (m_StageTemplate == null)
            return;

        if (m_ArenaEnemyInstance != null)
        {
            _Refresh_EnemyInfo();
        }
    }

    #region [Refresh_EnemyInfo]
    /// <summary>
    /// 적 정보 갱신 - mainCharacter
    /// </summary>
    private void _Refresh_EnemyMainCharacter()
    {
        if (m_EnemyMaincharacterIcon != null)
        {
            // Without a main-category entry the icon keeps its previous sprite.
            if (m_mainSimpleInfo == null)
                return;

            CharTreeNode rCharTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(m_mainSimpleInfo.TreeIndex);
            if (rCharTreeNode == null)
                return;

            // Rank is used directly as an index into the tree node's prefab-name list, so it must
            // lie within that list's bounds.
            CharacterTemplateData rCharacterTemplateData = BaseManager<CharacterManager>.Instance.GetTemplate(rCharTreeNode.m_listPrefabName[m_mainSimpleInfo.Rank]);
            if (rCharacterTemplateData == null)
                return;

            m_EnemyMaincharacterIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(rCharacterTemplateData.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID), eCharacterInfoDataType.ICON);
        }
    }
    /// <summary>
    /// 적 정보 갱신 - subCharacter
    /// </summary>
    private void _Refresh_EnemySubCharacter()
    {
        if (m_Enemy_Grid == null)
            return;

        // The grid is emptied before the template and list checks. An enemy without sub characters
        // therefore ends with an empty grid rather than the last enemy's items.
        m_Enemy_Grid.ClearData();

        if (m_EnemyMasterGridItem == null)
            return;

        if (m_listsubSimpleInfo == null || m_listsubSimpleInfo.Count <= 0)
            return;

        for (int i = 0; i < m_listsubSimpleInfo.Count; i++)
        {
            if (m_listsubSimpleInfo[i] == null)
                continue;

            GameObject obj = NGUITools.AddChild(m_Enemy_Grid.gameObject, m_EnemyMasterGridItem);
            if (obj == null)
                continue;

            DeckSetting_MasterGridItem_EventHandler rMasterGridItem = obj.GetComponent<DeckSetting_MasterGridItem_EventHandler>();
            if (rMasterGridItem == null)
                continue;

            // Each item is switched to enemy-popup mode, has long press turned off, is filled from
            // the simple info and is shown unselected.
            rMasterGridItem.SetEnemyInfoPopup();
            rMasterGridItem.USE_LONGPRESS = false;
            rMasterGridItem.RefreshBySimpleInfo(m_listsubSimpleInfo[i]);
            rMasterGridItem.SetSelect(false);

            m_Enemy_Grid.PushBack(obj);
        }

        // Layout runs once, after all items are pushed, rather than once per item.
        m_Enemy_Grid.Reposition();
    }
    /// <summary>
    /// 적 정보 갱신 - towerChar
    /// </summary>
    private void _Refresh_EnemyDefenceTower()
    {
        // With no tower entry, the tower item is left untouched and keeps whatever it showed
        // before.
        if (m_towerSimpleInfo == null || m_TowerEventHandler == null)
            return;

        m_TowerEventHandler.USE_LONGPRESS = false;
        m_TowerEventHandler.SetEnemyInfoPopup();
        m_TowerEventHandler.RefreshBySimpleInfo(m_towerSimpleInfo);
        m_TowerEventHandler.SetSelect(false);
    }
    /// <summary>
    /// 적 팀 정보 갱신
    /// </summary>
    private void _Refresh_EnemyInfo()
    {
        if(m_ArenaEnemyInstance == null || m_ArenaEnemyInstance.ArenaInfo == null || m_ArenaEnemyInstance.ListTeamSimpleInfo == null)
            return;

        // All three slots are reset before sorting. Categories absent from this enemy's team stay
        // null or empty, and the drawing steps skip them.
        m_mainSimpleInfo = null;
        m_listsubSimpleInfo.Clear();
        m_towerSimpleInfo = null;

        for (int i = 0; i < m_ArenaEnemyInstance.ListTeamSimpleInfo.Count; i++)
        {
            if (m_ArenaEnemyInstance.ListTeamSimpleInfo[i] == null)
                continue;

            CharTreeNode rCharTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(m_ArenaEnemyInstance.ListTeamSimpleInfo[i].TreeIndex);
            if (rCharTreeNode == null)
                return;

            // Rank indexes the prefab-name list directly, so it must be within that list's range.
            CharacterTemplateData rCharacterTemplateData = BaseManager<CharacterManager>.Instance.GetTemplate(rCharTreeNode.m_listPrefabName[m_ArenaEnemyInstance.ListTeamSimpleInfo[i].Rank]);
            if (rCharacterTemplateData == null)
                continue;

            // The template's integer category picks the slot. NONE entries, and any category value
            // not listed in the switch, are ignored.
            eCharacterCategory eTypeCategory = (eCharacterCategory)rCharacterTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
            switch (eTypeCategory)
            {
                case eCharacterCategory.E_CHARACTER_CATEGORY_NONE:                      break;
                case eCharacterCategory.E_CHARACTER_CATEGORY_MAIN:
                    {
                        m_mainSimpleInfo = m_ArenaEnemyInstance.ListTeamSimpleInfo[i];
                    }
                    break;
                case eCharacterCategory.E_CHARACTER_CATEGORY_SUB:
                    {
                        // An entry already in the sub list is not added a second time, so a team
                        // list that repeats an entry yields one grid item for it.
                        if (m_listsubSimpleInfo.Contains(m_ArenaEnemyInstance.ListTeamSimpleInfo[i]) == false)
                        {
                            m_listsubSimpleInfo.Add(m_ArenaEnemyInstance.ListTeamSimpleInfo[i]);
                        }
                    }
                    break;
                case eCharacterCategory.E_CHARACTER_CATEGORY_TOWER:
                    {
                        m_towerSimpleInfo = m_ArenaEnemyInstance.ListTeamSimpleInfo[i];
                    }
                    break;
            }
        }

        // These read only the three fields filled by the loop above, so they must run after it.
        _Refresh_EnemyMainCharacter();      // mainCharacter
        _Refresh_EnemySubCharacter();       // subCharacter
        _Refresh_EnemyDefenceTower();       // towerCharacter
    }
    #endregion [Refresh_EnemyInfo]
    #endregion [Event_Function]
}
