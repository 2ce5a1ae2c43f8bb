/*
 * Popup that shows an enemy player's arena defence deck and profile, built from one of three
 * sources passed to RefreshEnemyDeckInfo: an arena team instance, a battle-history record, or a
 * full user data set. The two arena sources sort the team's simple-info entries into main, sub and
 * tower slots by template category, then redraw the emblem, labels, main icon, sub grid and tower
 * item. The user-data source reads emblem, name and level from the user instance, and reads the
 * slots from the camp chosen by m_EnemyCampIndexType. The two-button handlers attach a caller's
 * callback followed by a close-or-hide action.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Popup_PVP_Enemy_DefenceDeckInfo_EventHandler : MessageBox_EventHandler
{
    #region [Represent_Info]

    #region [Represent_Object]
    [SerializeField]
    private Ui_Represent_GridItem       m_EmblemGrid;
    [SerializeField]
    private UILabel                     m_GuildNameLabel;
    [SerializeField]
    private UILabel                     m_CharacterLevelLabel;
    [SerializeField]
    private UILabel                     m_UserNameLabel;
    [SerializeField]
    private UILabel                     m_ScoreLabel;
    #endregion [Represent_Object]

    #endregion [Represent_Info]

    #region [Enemy_DefenceDeck_Info]
    [Header("[Enemy_DefenceDeck_Info]")]
    #region [Enemy_Defence_Deck]
    #region [SubCharacter]
    [SerializeField]
    private ScrollGridView          m_Enemy_Grid;
    [SerializeField]
    private GameObject              m_EnemyMasterGridItem;
    #endregion [SubCharacter]
    #region [DefenceCharacter]
    [SerializeField]
    private DeckSetting_MasterGridItem_EventHandler m_TowerEventHandler;
    #endregion [DefenceCharacter]

    #region [MainCharacter]
    [SerializeField]
    private UISprite                                m_EnemyMaincharacterIcon;
    #endregion [MainCharacter]
    #endregion [Enemy_Defence_Deck]
    #endregion [Enemy_DefenceDeck_Info]
    #region [EnemyInfo]
    [Header("[EnemyInfo]")]
    [SerializeField]
    private eCampIndexType m_EnemyCampIndexType = eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM;
    /// <summary>
    /// Holds the nickname in the arena paths or the player ID in the user-data path. _RefreshLabel
    /// writes it to the name label.
    /// </summary>
    private string m_strCharacterName           = string.Empty;
    #endregion [EnemyInfo]

    #region [Button_Enable_Info]
    [Header("[Button_Enable_Info]")]
    #region [Object]
    [SerializeField]
    private GameObject              m_OneButtonMode;
    [SerializeField]
    private UIButton                m_TwoButtonMode_OKButton;
    [SerializeField]
    private UIButton                m_TwoButtonMode_CancelButton;
    [SerializeField]
    private GameObject              m_TwoButtonMode;
    #endregion [Object]
    #endregion [Button_Enable_Info]

    #region [Represent_Variable]
    private int[]                               m_listEnemySubCharacterID           = null;                     // 캐릭터 인스턴스ID
    private int                                 m_EnemyDefenceTowerID               = 0;                        // 캐릭터 인스턴스ID
    private CharacterInstanceData               m_EnemyCharacterInstanceData        = null;
    private int                                 m_nUserLevel                        = 0;
    /// <summary>
    /// Set from the arena info score by Refresh_EnemyMainCharacter, and only when a main-category
    /// entry exists. The user-data path never changes it, so there the label shows the last value
    /// set, which is zero on a fresh popup.
    /// </summary>
    private float                               m_fArenaScore                       = 0f;
    /// <summary>
    /// Tree index of the enemy's selected character. Zero stops the user-data refresh early.
    /// </summary>
    private int                                 nMainCharacterIndex                 = 0;                        // 대표 캐릭터 인덱스
    private UserManagerData                     m_UserManagerData                   = null;
    private CampDataInfo                        m_EnemyCampInfo                     = null;
    #endregion [Represent_Variable]

    #region [ArenaCharacter_Info]
    /// <summary>
    /// Set by both arena overloads. It is read by the representative-info and main-character steps
    /// and by the battle-end test calls.
    /// </summary>
    private ArenaTeamInstance                   m_ArenaEnemyInstance                = null;

    private ArenaCharacterSimpleInfo            m_mainSimpleInfo                    = null;                     // mainCharacter
    private ArenaCharacterSimpleInfo            m_towerSimpleInfo                   = null;                     // towerCharacter
    /// <summary>
    /// Rebuilt by each arena overload. An entry already present is not added twice.
    /// </summary>
    private List<ArenaCharacterSimpleInfo>      m_listsubSimpleInfo                 = new List<ArenaCharacterSimpleInfo>();     // subCharacterList
    #endregion [ArenaCharacter_Info]

    #region [Variable]
    string  m_guildName     = string.Empty;
    float   arenaScore      = 0;
    #endregion [Variable]
    #region [Get_Set]
    /// <summary>
    /// UserManagerData
    /// </summary>
    public UserManagerData USER_MANAGER_DATA
    {
        get { return m_UserManagerData; }
        set { m_UserManagerData = value; }
    }
    #endregion [Get_Set]

    #region [Event]
    #region [Button]
    /// <summary>
    /// Shows exactly one of the two button groups. A group object that is not assigned is skipped
    /// without affecting the other.
    /// </summary>
    public void ButtonSetting(bool bTwoButtonMode)
    {
        if (bTwoButtonMode == true)
        {
            if (m_OneButtonMode != null)
            {
                m_OneButtonMode.SetActive(false);
            }
            if (m_TwoButtonMode != null)
            {
                m_TwoButtonMode.SetActive(true);
            }
        }
        else
        {
            if (m_OneButtonMode != null)
            {
                m_OneButtonMode.SetActive(true);
            }
            if (m_TwoButtonMode != null)
            {
                m_TwoButtonMode.SetActive(false);
            }
        }
    }
    #endregion [Button]

    #region [Exterior Data apply]
    /// <summary>
    /// 외부 데이터 참조 갱신
    /// </summary>
    /// <param name="_ArenaHistoryInstance">ArenaHistoryInstance</param>
    public void RefreshEnemyDeckInfo(ArenaHistoryInstance _ArenaHistoryInstance)
    {
        if (_ArenaHistoryInstance == null || _ArenaHistoryInstance.EnemyData == null || _ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo == null)
            return;

        // Only the enemy side of the history record is used. Unlike the team overload, ArenaInfo
        // is not required here; when it is absent, Refresh_RepresentInfo and the score step simply
        // skip.
        m_ArenaEnemyInstance = _ArenaHistoryInstance.EnemyData;

        // Slots are reset so categories missing from this team stay null or empty and the drawing
        // steps skip them. The last main or tower entry in list order wins.
        m_mainSimpleInfo = null;
        m_listsubSimpleInfo.Clear();
        m_towerSimpleInfo = null;

        for (int i = 0; i < _ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo.Count; i++)
        {
            if (_ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i] == null)
                continue;

            CharTreeNode rCharTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(_ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i].TreeIndex);
            if (rCharTreeNode == null)
                return;

            // Rank indexes the prefab-name list directly, so it must be within that list's range.
            CharacterTemplateData rCharacterTemplateData = BaseManager<CharacterManager>.Instance.GetTemplate(rCharTreeNode.m_listPrefabName[_ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i].Rank]);
            if (rCharacterTemplateData == null)
                continue;

            eCharacterCategory eTypeCategory = (eCharacterCategory)rCharacterTemplateData.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
            switch (eTypeCategory)
            {
                case eCharacterCategory.E_CHARACTER_CATEGORY_NONE:                      break;
                case eCharacterCategory.E_CHARACTER_CATEGORY_MAIN:                  
                    {
                        m_mainSimpleInfo = _ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i];
                    }
                    break;
                case eCharacterCategory.E_CHARACTER_CATEGORY_SUB:
                    {
                        // A repeated entry in the team list yields only one sub-grid item.
                        if (m_listsubSimpleInfo.Contains(_ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i]) == false)
                        {
                            m_listsubSimpleInfo.Add(_ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i]);
                        }
                    }
                    break;
                case eCharacterCategory.E_CHARACTER_CATEGORY_TOWER:
                    {
                        m_towerSimpleInfo = _ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i];
                    }
                    break;
            }
        }
        // Refresh_EnemyInfo fills the name, level, guild and score fields that _RefreshLabel then
        // writes, so this order matters.
        Refresh_EnemyInfo();
        _RefreshLabel();
    }

    /// <summary>
    /// 외부 데이터 참조 갱신
    /// </summary>
    /// <param name="_ArenaEnemyInstance">ArenaTeamInstance</param>
    public void RefreshEnemyDeckInfo(ArenaTeamInstance _ArenaEnemyInstance)
    {
        // This overload requires ArenaInfo, so the profile step has arena info to read. That step
        // still needs RepresentInfo to be present.
        if (_ArenaEnemyInstance == null || _ArenaEnemyInstance.ArenaInfo == null || _ArenaEnemyInstance.ListTeamSimpleInfo == null)
            return;

        m_ArenaEnemyInstance = _ArenaEnemyInstance;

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

            CharacterTemplateData rCharacterTemplateData = BaseManager<CharacterManager>.Instance.GetTemplate(rCharTreeNode.m_listPrefabName[m_ArenaEnemyInstance.ListTeamSimpleInfo[i].Rank]);
            if (rCharacterTemplateData == null)
                continue;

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
        Refresh_EnemyInfo();
        _RefreshLabel();
    }

    #region [Represent_Info_RefreshLabel]
    /// <summary>
    /// 숫자 갱신
    /// </summary>
    private void _RefreshLabel()
    {
        // 레벨
        if(m_CharacterLevelLabel != null)
        {
            m_CharacterLevelLabel.text = m_nUserLevel.ToString();
        }
        // 유저네임
        if(m_UserNameLabel != null)
        {
            m_UserNameLabel.text = m_strCharacterName;
        }
        // 투력
        if(m_ScoreLabel != null)
        {
            // Subtracting 0.49 before rounding turns a non-negative score into its integer part.
            // For example, 1234.9 becomes 1234.41, which rounds to 1234 and is shown as 1,234.
            m_ScoreLabel.text = Mathf.RoundToInt(m_fArenaScore - 0.49f).ToString("#,##0");
        }
        // 길드이름
        if (m_GuildNameLabel != null)
        {
            // The user-data path never sets m_guildName, so there it is usually empty and this
            // arena no-guild string is used. The string is also stored back into the field.
            if (string.IsNullOrEmpty(m_guildName))
                m_guildName = BaseManager<StringTable>.Instance.GetString(BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.NO_GUILD_TOOLTIP);

            m_GuildNameLabel.text = m_guildName;
        }
    }
    #endregion [Represent_Info_RefreshLabel]

    #region [Refresh_EnemyInfo]
    /// <summary>
    /// 적 팀 정보 갱신
    /// </summary>
    private void Refresh_EnemyInfo()
    {
        // The representative step runs first and only fills fields and the emblem. The labels are
        // written afterwards by the caller through _RefreshLabel.
        Refresh_RepresentInfo();
        Refresh_EnemyMainCharacter();
        Refresh_EnemySubCharacter();
        Refresh_EnemyTowerCharacter();
    }
    /// <summary>
    /// 적 정보 갱신 - 대표 정보
    /// </summary>
    private void Refresh_RepresentInfo()
    {
        if (m_ArenaEnemyInstance == null)
            return;

        if (m_ArenaEnemyInstance.ArenaInfo == null || m_ArenaEnemyInstance.ArenaInfo.RepresentInfo == null)
            return;

        m_strCharacterName  = m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.VIEW_NICKNAME;
        m_nUserLevel        = m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.GetAccountLevel();
        m_guildName         = m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.GuildName;
        // An empty guild name is replaced here with the world-boss no-guild string. The arena
        // fallback in _RefreshLabel then applies only if this lookup also returns empty.
        if (string.IsNullOrEmpty(m_guildName))
            m_guildName     = BaseManager<StringTable>.Instance.GetString(BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_NO_GUILD);

        if (m_EmblemGrid != null)
        {
            m_EmblemGrid.UIInit();
            m_EmblemGrid.Icon = m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.EmblemIconIndex;
            m_EmblemGrid.Outline = m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.EmblemOutlineIndex;
        }

    }
    /// <summary>
    /// 적 정보 갱신 - mainCharacter
    /// </summary>
    private void Refresh_EnemyMainCharacter()
    {
        if (m_mainSimpleInfo == null)
            return;

        if (m_ArenaEnemyInstance == null)
            return;

        // arenaScore
        if (m_ArenaEnemyInstance.ArenaInfo != null)
            m_fArenaScore = m_ArenaEnemyInstance.ArenaInfo.ArenaScore;  // 메인캐릭터의 투력을 배틀스코어로 표시하기로 하여, 메인 캐릭터의 투력을 아레나 투력으로 치환.

        // icon
        if (m_EnemyMaincharacterIcon != null && m_mainSimpleInfo != null)
        {
            CharTreeNode rCharTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(m_mainSimpleInfo.TreeIndex);
            if(rCharTreeNode == null)
                return;

            CharacterTemplateData rCharacterTemplateData = BaseManager<CharacterManager>.Instance.GetTemplate(rCharTreeNode.m_listPrefabName[m_mainSimpleInfo.Rank]);
            if(rCharacterTemplateData == null)
                return;

            m_EnemyMaincharacterIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(rCharacterTemplateData.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID), eCharacterInfoDataType.ICON);
        }
    }
    /// <summary>
    /// 적 정보 갱신 - subCharacter
    /// </summary>
    private void Refresh_EnemySubCharacter()
    {
        if (m_Enemy_Grid == null)
            return;

        // The grid is cleared before the other checks, so an enemy with no sub characters ends
        // with an empty grid.
        m_Enemy_Grid.ClearData();

        if (m_EnemyMasterGridItem == null)
            return;

        if(m_listsubSimpleInfo == null || m_listsubSimpleInfo.Count <= 0)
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

            // Items are set to enemy-popup mode with long press off, filled from simple info and
            // shown unselected.
            rMasterGridItem.SetEnemyInfoPopup();
            rMasterGridItem.USE_LONGPRESS = false;
            rMasterGridItem.RefreshBySimpleInfo(m_listsubSimpleInfo[i]);
            rMasterGridItem.SetSelect(false);

            m_Enemy_Grid.PushBack(obj);
        }

        m_Enemy_Grid.Reposition();
    }
    /// <summary>
    /// 적 정보 갱신 - towerCharqacter
    /// </summary>
    private void Refresh_EnemyTowerCharacter()
    {
        // With no tower entry, the tower item is left untouched and keeps its previous content.
        if (m_towerSimpleInfo == null || m_TowerEventHandler == null)
            return;

        m_TowerEventHandler.USE_LONGPRESS = false;
        m_TowerEventHandler.SetEnemyInfoPopup();
        m_TowerEventHandler.RefreshBySimpleInfo(m_towerSimpleInfo);
        m_TowerEventHandler.SetSelect(false);
    }
    #endregion [Refresh_EnemyInfo]
    #endregion [Exterior Data apply]

    #region [Button_Event]
    /// <summary>
    /// 두개 버튼 모드 OK 버튼 이벤트 등록.
    /// </summary>
    public void TwoButtonMode_OKButtonEvent(MonoBehaviour target, string methodName, bool bPrevDelete = true, eMessageBoxExitMode exitMode = eMessageBoxExitMode.OnClickDestroy)
    {
        if (m_TwoButtonMode_OKButton == null)
            return;

        // 기존 등록된 버튼 클릭 이벤트 삭제.
        if (bPrevDelete)
        {
            // With bPrevDelete false, earlier handlers are kept and the new one is appended after
            // them.
            m_TwoButtonMode_OKButton.onClick.Clear();
        }

        // OK버튼 이벤트 등록.
        if (target != null && string.IsNullOrEmpty(methodName) == false)
        {
            // A handler is added only when both a target and a method name are given; otherwise
            // only the exit action is reattached.
            EventDelegate deleg = new EventDelegate(target, methodName);
            m_TwoButtonMode_OKButton.onClick.Add(deleg);
        }

        // 기존 등록된 Destroy로직 삭제
        for (int i = 0; i < m_TwoButtonMode_OKButton.onClick.Count; i++)
        {
            // Every delegate whose method name equals the OnClickHide or OnClickDestroy enum name
            // is removed, including a caller handler with that name. Decrementing i after Remove
            // keeps the index on the element that shifted into this slot. Example: for [A,
            // OnClickDestroy, OnClickHide], i=1 removes OnClickDestroy, i returns to 1, and
            // OnClickHide, now at index 1, is removed too.
            EventDelegate temp = m_TwoButtonMode_OKButton.onClick[i];
            if (temp.methodName == eMessageBoxExitMode.OnClickHide.ToString("F") ||
                temp.methodName == eMessageBoxExitMode.OnClickDestroy.ToString("F"))
            {
                m_TwoButtonMode_OKButton.onClick.Remove(temp);
                --i;
            }
        }

        // 결과 버튼의 로직에 따라 창 Destroy or Hide 버튼 이벤트 추가.
        EventDelegate removeMsgBoxDeleg = new EventDelegate(this, exitMode.ToString("F"));
        // The exit action is appended last, so a single hide-or-destroy delegate follows the
        // caller's handler. The enum member name is used as the method name on this popup.
        m_TwoButtonMode_OKButton.onClick.Add(removeMsgBoxDeleg);
    }
    /// <summary>
    /// 두개 버튼 모드 Cancel 버튼 이벤트 등록.
    /// </summary>
    public void TwoButtonMode_CancelButtonEvent(MonoBehaviour target, string methodName, bool bPrevDelete = true, eMessageBoxExitMode exitMode = eMessageBoxExitMode.OnClickDestroy)
    {
        // Mirrors the OK version for the Cancel button, with the same clearing, removal and append
        // order.
        if (m_TwoButtonMode_CancelButton == null)
            return;

        // 기존 등록된 버튼 클릭 이벤트 삭제.
        if (bPrevDelete)
        {
            m_TwoButtonMode_CancelButton.onClick.Clear();
        }

        // 버튼 이벤트 등록.
        if (target != null && string.IsNullOrEmpty(methodName) == false)
        {
            EventDelegate deleg = new EventDelegate(target, methodName);
            m_TwoButtonMode_CancelButton.onClick.Add(deleg);
        }

        // 기존 등록된 Destroy로직 삭제
        for (int i = 0; i < m_TwoButtonMode_CancelButton.onClick.Count; i++)
        {
            EventDelegate temp = m_TwoButtonMode_CancelButton.onClick[i];
            if (temp.methodName == eMessageBoxExitMode.OnClickHide.ToString("F") ||
                temp.methodName == eMessageBoxExitMode.OnClickDestroy.ToString("F"))
            {
                m_TwoButtonMode_CancelButton.onClick.Remove(temp);
                --i;
            }
        }

        // 결과 버튼의 로직에 따라 창 Destroy or Hide 버튼 이벤트 추가.
        EventDelegate removeMsgBoxDeleg = new EventDelegate(this, exitMode.ToString("F"));
        m_TwoButtonMode_CancelButton.onClick.Add(removeMsgBoxDeleg);
    }
    #endregion [Button_Event]



    #region [External_Data_Apply]
    /// <summary>
    /// 외부 데이터 참조 갱신
    /// </summary>
    /// <param name="_UserManagerData">UserManagerData</param>
    public void RefreshEnemyDeckInfo(UserManagerData _UserManagerData)
    {
        // UserManagerData
        m_UserManagerData = _UserManagerData;
        // The field is assigned before the null check, so passing null clears the stored user data
        // and stops the refresh.
        if (m_UserManagerData == null)
            return;
        nMainCharacterIndex = m_UserManagerData.User_Instance.SelectTreeIndex;
        if (nMainCharacterIndex == 0)
            return;
        // The selected tree index doubles as the key for the character lookup. A missing character
        // stops the refresh before any label is written.
        m_EnemyCharacterInstanceData = m_UserManagerData.Character_Instance.GetCharacterData(nMainCharacterIndex);
        if (m_EnemyCharacterInstanceData == null)
            return;
        // Represent_Info
        if (m_EmblemGrid != null)
        {
            m_EmblemGrid.UIInit();
            m_EmblemGrid.Icon = m_UserManagerData.User_Instance.EmblemIconIndex;
            m_EmblemGrid.Outline = m_UserManagerData.User_Instance.EmblemOutlineIndex;
        }
        // This path shows the player ID as the name and the selected character's level as the
        // level. Guild and score are not read from this source.
        m_strCharacterName  = m_UserManagerData.User_Instance.PLAYER_ID;
        m_nUserLevel        = m_EnemyCharacterInstanceData.LEVEL;
        // Labels are written before the camp lookup, so the profile still shows when the camp is
        // missing and the deck is not drawn.
        _RefreshLabel();
        // CampDataInfo    
        m_EnemyCampInfo = m_UserManagerData.SwapDataInfo.GetCamp(m_EnemyCampIndexType,true);
        if(m_EnemyCampInfo == null)
            return;
        _Refresh_EnemyInfo();
    }
    /// <summary>
    /// 적 팀 정보 갱신
    /// </summary>
    private void _Refresh_EnemyInfo()
    {
        _Refresh_EnemyMainCharacter();
        _Refresh_EnemySubCharacter();
        _Refresh_EnemyDefenceTower();
    }
    /// <summary>
    /// 적 정보 갱신 - mainCharacter
    /// </summary>
    private void _Refresh_EnemyMainCharacter()
    {
        if (m_UserManagerData == null)
            return;

        // Looks the selected character up again instead of reusing m_EnemyCharacterInstanceData. A
        // missing instance leaves the icon unchanged.
        int nMainCharIndex = m_UserManagerData.User_Instance.SelectTreeIndex;
        CharacterInstanceData rMainCharInstance = m_UserManagerData.Character_Instance.GetCharacterData(nMainCharIndex);
        // icon
        if (m_EnemyMaincharacterIcon != null && rMainCharInstance != null)
        {
            m_EnemyMaincharacterIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(rMainCharInstance.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID), eCharacterInfoDataType.ICON);
        }
    }
    /// <summary>
    /// 적 정보 갱신 - subCharacter
    /// </summary>
    private void _Refresh_EnemySubCharacter()
    {
        if (m_Enemy_Grid == null)
            return;

        m_Enemy_Grid.ClearData();

        if (m_EnemyMasterGridItem == null)
            return;

        // Sub slots hold character instance IDs. A zero entry is an empty slot and is skipped
        // below.
        m_listEnemySubCharacterID = m_EnemyCampInfo.GetSubSlots();

        if (m_listEnemySubCharacterID == null || m_listEnemySubCharacterID.Length == 0)
            return;

        for (int i = 0; i < m_listEnemySubCharacterID.Length; i++)
        {
            if (m_listEnemySubCharacterID[i] == 0)
                continue;

            CharacterInstanceData rCharInstanceData = m_UserManagerData.Character_Instance.GetCharacterData(m_listEnemySubCharacterID[i]);
            if (rCharInstanceData == null)
                continue;

            GameObject obj = NGUITools.AddChild(m_Enemy_Grid.gameObject, m_EnemyMasterGridItem);
            if (obj == null)
                continue;

            DeckSetting_MasterGridItem_EventHandler rMasterGridItem = obj.GetComponent<DeckSetting_MasterGridItem_EventHandler>();
            if (rMasterGridItem == null)
                continue;

            rMasterGridItem.SetEnemyInfoPopup();
            // Unlike the arena paths, the item is filled by assigning full instance data rather
            // than simple info, and long press is not turned off here.
            rMasterGridItem.CHARACTER_INSTANCE_DATA = rCharInstanceData;
            rMasterGridItem.SetSelect(false);

            m_Enemy_Grid.PushBack(obj);
        }

        m_Enemy_Grid.Reposition();
    }
    /// <summary>
    /// 적 정보 갱신 - towerChar
    /// </summary>
    private void _Refresh_EnemyDefenceTower()
    {
        if (m_TowerEventHandler == null)
            return;

        // Only tower slot 0 is shown. A zero ID means no tower is placed, and the tower item keeps
        // its previous content.
        m_EnemyDefenceTowerID = m_EnemyCampInfo.GetTowerSlot(0);
        if (m_EnemyDefenceTowerID == 0)
            return;

        CharacterInstanceData rTowerInstance = m_UserManagerData.Character_Instance.GetCharacterData(m_EnemyDefenceTowerID);
        if (rTowerInstance == null)
            return;

        m_TowerEventHandler.SetEnemyInfoPopup();
        m_TowerEventHandler.CHARACTER_INSTANCE_DATA = rTowerInstance;
        m_TowerEventHandler.SetSelect(false);
    }
    #endregion [External_Data_Apply]


    #endregion [Event]

    private void Update()
    {
    }

    #region [Work_God_Dll_PVP_Test]

    /// <summary>
    /// 승리 체크
    /// </summary>
    /// <param name="recvBody"></param>
    void recvWin(object recvBody)
    {
        // Reports a win for the current enemy's arena UUID and routes the reply to recvResult. It
        // needs m_ArenaEnemyInstance and its ArenaInfo set by an arena overload first.
        BaseManager<NetworkManager>.Instance.SendArenaBattleEnd(m_ArenaEnemyInstance.ArenaInfo.UUID, eArenaBattleResult.SUCCESS, recvResult);
    }

    /// <summary>
    /// 패배 체크
    /// </summary>
    /// <param name="recvBody"></param>
    void recvLose(object recvBody)
    {
        // Loss counterpart of recvWin, with the same precondition on m_ArenaEnemyInstance.
        BaseManager<NetworkManager>.Instance.SendArenaBattleEnd(m_ArenaEnemyInstance.ArenaInfo.UUID, eArenaBattleResult.FAILED, recvResult);
    }

    /// <summary>
    /// 결과 수신
    /// </summary>
    /// <param name="recvBody"></param>
    void recvResult(object recvBody)
    {
        // Reads the local user's most recent battle history. When one exists the arena test-mode
        // flag is switched off; when none exists the flag is left unchanged.
        ArenaHistoryInstance arenaInfo = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.RecentBattleHistory;

        if (arenaInfo != null)
        {
            if (arenaInfo.SelfData.ArenaInfo.RepresentInfo != null)
            {
            }
            if (arenaInfo.EnemyData.ArenaInfo.RepresentInfo != null)
            {
            }

            BaseManager<StateManager>.Instance.ARENA_TESTMODE = false;
        }
    }

    #endregion
}
