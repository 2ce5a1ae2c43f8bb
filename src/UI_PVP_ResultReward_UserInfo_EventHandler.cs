/*
 * Fills a PVP result panel with either the local player's or the battle target's name, guild,
 * level, arena score and a grid of sub characters. _RefreshSelf reads the local user's arena data,
 * home character and arena attack camp. It derives the pre-battle score from the newest history
 * entry and picks a colour and crystal amount from the battle result. _RefreshEnemy sorts the
 * target's team list into main, sub and tower entries. Both paths cache values in private fields
 * and then call _RefreshLabel, so those fields are the shared state between gathering data and
 * writing labels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UI_PVP_ResultReward_UserInfo_EventHandler : CacheObject
{
    /// <summary>
    /// Scene references assigned in the inspector; the label and icon writes check each one for
    /// null, so a panel can leave any of them unset.
    /// </summary>
    [SerializeField]
    private UILabel m_GuildName;
    [SerializeField]
    private UILabel m_UserNickName;
    [SerializeField]
    private UILabel m_CharacterLevel;

    [SerializeField]
    private UILabel m_PrevArenaScoreLabel;
    [SerializeField]
    private UILabel m_AfterArenaScoreLabel;
    [SerializeField]
    private UILabel m_ArenaCrystalLabel;

    [SerializeField]
    private UISprite m_maincharacterIcon;
    [SerializeField]
    private ScrollGridView m_MasterGrid;
    [SerializeField]
    private GameObject m_MasterGridItem;

    /// <summary>
    /// Arena data cached by the last refresh: the local player's instance in the self path and the
    /// battle target's team in the enemy path.
    /// </summary>
    private ArenaInstance        m_SelfInstance     = null;
    private ArenaTeamInstance    m_ArenaEnemyInstance = null;

    /// <summary>
    /// Enemy team split filled by _RefreshEnemy: at most one main and one tower entry, where a
    /// later entry of the same category replaces an earlier one, and a list of distinct sub
    /// entries.
    /// </summary>
    ArenaCharacterSimpleInfo     m_mainSimpleInfo = null;
    List<ArenaCharacterSimpleInfo> m_listsubSimpleInfo = new List<ArenaCharacterSimpleInfo>();
    ArenaCharacterSimpleInfo m_towerSimpleInfo = null;

    /// <summary>
    /// Display values gathered by either refresh path and written out by _RefreshLabel; they
    /// persist between calls, so a value the latest path does not set keeps its earlier content.
    /// </summary>
    private string m_strCharacterName  = string.Empty;
    private string m_guildName = string.Empty;
    private int    m_nUserLevel        = 0;
    private float  m_fPrevArenaScore   = 0;
    private float  m_fAfterArenaScore  = 0;
    private string m_strScoreColor     = string.Empty;
    private int    m_nArenaCrystal     = 0;


    /// <summary>
    /// Empty entry point; it updates nothing.
    /// </summary>
    public void _Refresh() { }


    public void _RefreshSelf()
    {
        // Without arena data the method returns before touching the grid or any label.
        m_SelfInstance = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaData;
        if (m_SelfInstance == null)
            return;

        UserInfoInstance userInfo = BaseManager<UserManager>.Instance.GetSelf().User_Instance;
        // The selected tree index is the key used to look up the home (main) character, whose icon
        // and level are shown.
        int homeIndex = userInfo.SelectTreeIndex;

        CharacterInstanceData mainData    = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(homeIndex);
        if (m_maincharacterIcon != null && mainData != null)
        {
            m_maincharacterIcon.spriteName = 
                BaseManager<CharacterManager>.Instance.GetCharacterInfo( mainData.CharacterTemplate.GetString( eCharacterTemplateDataType.CHARACTER_INFO_ID ), eCharacterInfoDataType.ICON );
        }

        CampDataInfo subData      = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_ATTACK_TEAM, true);
        if (subData == null)
            return;

        if (m_MasterGridItem == null || m_MasterGrid == null)
            return;

        // Old items are destroyed in the scene and also cleared from the grid's own data before
        // rebuilding, so neither keeps stale entries.
        NGUITools.DestroyChildren(m_MasterGrid.gameObject.transform);
        m_MasterGrid.ClearData(true, false);

        int[] slots = subData.GetSubSlots();
        if (slots == null)
            return;

        for (int i = 0; i < slots.Length; i++)
        {
            // A slot value of 0 marks an empty slot; any other value is used as a character key,
            // e.g. slots {12, 0, 7} give two grid items.
            if (slots[i] == 0)
                continue;

            CharacterInstanceData subInstance = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(slots[i]);
            if (subInstance == null)
                continue;

            GameObject cloneObject = NGUITools.AddChild(m_MasterGrid.gameObject, m_MasterGridItem);
            if (cloneObject == null)
                continue;

            DeckSetting_MasterGridItem_EventHandler sGridItem = cloneObject.GetComponent<DeckSetting_MasterGridItem_EventHandler>();
            if (sGridItem == null)
                continue;

            // Items are display-only: long press is off and none starts selected.
            sGridItem.USE_LONGPRESS             = false;
            sGridItem.CHARACTER_INSTANCE_DATA   = subInstance;
            sGridItem.SetSelect(false);

            m_MasterGrid.PushBack(cloneObject);
        }

        // Layout runs once, after all items have been pushed.
        m_MasterGrid.Reposition();

        // The stored arena score is already the post-battle score; the pre-battle score is derived
        // from it below.
        m_fAfterArenaScore      = m_SelfInstance.ArenaScore;
        m_strCharacterName      = BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME;

        // A base user takes the guild name from the local guild data; any other user type is cast
        // to RepresentInstance, and a failed cast leaves the name empty.
        UserInfoInstance getUserInfo = BaseManager<UserManager>.Instance.GetSelf().User_Instance;
        if (getUserInfo == null)
        {
            m_guildName = string.Empty;
        }
        else if (getUserInfo.GetUserInfoType() == eUserInstanceType.BASE_USER)
        {
            m_guildName = BaseManager<ClientGuildManager>.Instance.MyGuildData.Name;
        }
        else
        {
            RepresentInstance representInfo = getUserInfo as RepresentInstance;
            if (representInfo == null)
            {
                m_guildName = string.Empty;
            }
            else
            {
                m_guildName = representInfo.GuildName;
            }
        }

        m_nUserLevel            = mainData.LEVEL;

        ArenaInstanceManager data = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance;
        IList<ArenaHistoryInstance> iList = data.ListHistory;
        string strTarget = data.GetBattleTargetNickName();

        // The previous score is derived only when there is a target nickname and the newest
        // history entry names that target, e.g. after 1520 with a change of 20 gives 1500;
        // otherwise m_fPrevArenaScore keeps its earlier value.
        if (!string.IsNullOrEmpty(strTarget))
        {
            if (iList != null)
            {
                if (iList[0].EnemyData.ArenaInfo.UserNickName == strTarget)
                {
                    m_fPrevArenaScore = m_fAfterArenaScore - iList[0].ChangedArenaScore;
                }

                // SUCCESS and FAILED choose the colour setting and the crystal reward; any other
                // result leaves both unchanged.
                if (iList[0].SelfData.BattleResult == eArenaBattleResult.SUCCESS)
                {
                    m_strScoreColor = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.REQUIREMENT_SATISFY_STRING_COLOR);
                    m_nArenaCrystal = BaseManager<ArenaTemplateManager>.Instance.ArenaFactorData.WIN_ARENA_CRYSTAL;
                }
                else if (iList[0].SelfData.BattleResult == eArenaBattleResult.FAILED)
                {
                    m_strScoreColor = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.REQUIREMENT_UNSATISFY_STRING_COLOR);
                    m_nArenaCrystal = BaseManager<ArenaTemplateManager>.Instance.ArenaFactorData.LOSE_ARENA_CRYSTAL;
                }
            }
        }


        if (m_PrevArenaScoreLabel != null)
        {
            // Subtracting 0.49 before rounding drops most fractions, e.g. 1500.6 becomes 1500.11
            // and shows 1500; the format adds group separators, as in 1,500.
            m_PrevArenaScoreLabel.text    =  Mathf.RoundToInt(m_fPrevArenaScore - 0.49f).ToString("#,##0");    
        }
        
        if (m_AfterArenaScoreLabel != null)
        {
            m_AfterArenaScoreLabel.text   =  Mathf.RoundToInt(m_fAfterArenaScore - 0.49f).ToString("#,##0");    

            if (!string.IsNullOrEmpty(m_strScoreColor))
            {
                // The setting holds 0–255 components that are scaled to Unity's 0–1 colour range,
                // e.g. (255, 128, 0) becomes (1, 0.502, 0).
                Vector3 vColor = HavanaGlobal.GetVector3(m_strScoreColor);
                m_AfterArenaScoreLabel.color = new Color(vColor.x / 255f, vColor.y / 255f, vColor.z / 255f);
            }
        }
            
        _RefreshLabel();
    }


    public void _RefreshEnemy()
    {
        ArenaInstanceManager data = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance;
        // Without a target nickname or team list the method returns, leaving the previous display
        // in place.
        string strTarget = data.GetBattleTargetNickName();

        if (string.IsNullOrEmpty(strTarget))
            return;
        
        m_ArenaEnemyInstance = data.BattleTarget;
        if (m_ArenaEnemyInstance == null || m_ArenaEnemyInstance.ListTeamSimpleInfo == null)
            return;
        
        // Cleared before sorting so entries from an earlier target do not carry over.
        m_mainSimpleInfo    = null;
        m_listsubSimpleInfo.Clear();
        m_towerSimpleInfo   = null;
        
        for (int i = 0; i < m_ArenaEnemyInstance.ListTeamSimpleInfo.Count; ++i)
        {
            if (m_ArenaEnemyInstance.ListTeamSimpleInfo[i] == null)
                continue;

            // The tree node plus the entry's Rank select a prefab name, and that template's
            // category decides which slot the entry fills.
            CharTreeNode node = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(m_ArenaEnemyInstance.ListTeamSimpleInfo[i].TreeIndex);
            if (node == null)
                return;

            CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetTemplate( node.m_listPrefabName[ m_ArenaEnemyInstance.ListTeamSimpleInfo[i].Rank ] );
            if (templateData == null)
                continue;

            switch ( (eCharacterCategory)templateData.GetInteger( eCharacterTemplateDataType.TYPE_CATEGORY ) )
            {
                case eCharacterCategory.E_CHARACTER_CATEGORY_MAIN:
                    m_mainSimpleInfo    = m_ArenaEnemyInstance.ListTeamSimpleInfo[i];
                    break;

                case eCharacterCategory.E_CHARACTER_CATEGORY_SUB:
                    // Contains stops the same entry object from being added twice.
                    if (false == m_listsubSimpleInfo.Contains(m_ArenaEnemyInstance.ListTeamSimpleInfo[i]))
                    {
                        m_listsubSimpleInfo.Add(m_ArenaEnemyInstance.ListTeamSimpleInfo[i]);
                    }

                    break;

                case eCharacterCategory.E_CHARACTER_CATEGORY_TOWER:
                    m_towerSimpleInfo   = m_ArenaEnemyInstance.ListTeamSimpleInfo[i];
                    break;
            }
        }
           
        // Name, score and guild are cached even when no main entry follows, though the labels are
        // only rewritten further down.
        m_strCharacterName = m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.VIEW_NICKNAME;
        m_fAfterArenaScore = m_ArenaEnemyInstance.ArenaInfo.ArenaScore;
        m_guildName = m_ArenaEnemyInstance.ArenaInfo.GuildName;

        // Without a main entry, level, icon, grid and labels are not updated.
        if (m_mainSimpleInfo == null)
            return;

        m_nUserLevel        = m_mainSimpleInfo.Level;

        if (m_maincharacterIcon != null)
        {
            CharTreeNode node = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(m_mainSimpleInfo.TreeIndex);
            if (node == null)
                return;

            CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetTemplate(node.m_listPrefabName[m_mainSimpleInfo.Rank]);
            if (templateData == null)
                return;

            m_maincharacterIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(templateData.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID), eCharacterInfoDataType.ICON);
        }

        // _EnemyMasterGridRefresh destroys the children again and also clears the grid's data.
        NGUITools.DestroyChildren(m_MasterGrid.gameObject.transform);
        _EnemyMasterGridRefresh();
        _RefreshLabel();
    }

    /// <summary>
    /// Builds the grid from the cached enemy sub entries, filling each item from simple info rather
    /// than from character instance data.
    /// </summary>
    private void _EnemyMasterGridRefresh()
    {
        if (m_listsubSimpleInfo == null)
            return;

        if (m_MasterGridItem == null || m_MasterGrid == null)
            return;

        NGUITools.DestroyChildren(m_MasterGrid.gameObject.transform);
        m_MasterGrid.ClearData(true, false);
        for (int i = 0; i < m_listsubSimpleInfo.Count; ++i)
        {
            // A null entry returns at once, so later entries and the Reposition call are skipped.
            if (m_listsubSimpleInfo[i] == null)
                return;

            GameObject cloneObject = NGUITools.AddChild(m_MasterGrid.gameObject, m_MasterGridItem);
            if (cloneObject == null)
                continue;

            DeckSetting_MasterGridItem_EventHandler sGridItem = cloneObject.GetComponent<DeckSetting_MasterGridItem_EventHandler>();
            if (sGridItem == null)
                continue;

            sGridItem.USE_LONGPRESS             = false;
            sGridItem.RefreshBySimpleInfo( m_listsubSimpleInfo[i] );
            sGridItem.SetSelect(false);

            m_MasterGrid.PushBack(cloneObject);
        }

        m_MasterGrid.Reposition();
    }

    private void _RefreshLabel()
    {
        if (m_GuildName != null)
        {
            if (string.IsNullOrEmpty(m_guildName))
            {
                // An empty guild name is replaced by the string-table "no guild" text and stored
                // back into m_guildName.
                m_guildName = BaseManager<StringTable>.Instance.GetString(BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.NO_GUILD_TOOLTIP);
            }          
            m_GuildName.text = m_guildName;
        }
        
        if (m_UserNickName != null)
            m_UserNickName.text     =   m_strCharacterName;
            
        if (m_CharacterLevel != null)
            m_CharacterLevel.text   =   m_nUserLevel.ToString();

        // Shows the crystal amount set by the self path, or the field's earlier value when the
        // enemy path ran.
        if (m_ArenaCrystalLabel != null)
            m_ArenaCrystalLabel.text    = m_nArenaCrystal.ToString("#,##0");
    }
}
