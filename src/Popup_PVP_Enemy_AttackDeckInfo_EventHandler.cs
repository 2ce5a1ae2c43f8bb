/*
 * Fills the PVP enemy information popup with the opponent's name, level, guild, emblem, main
 * character icon and a grid of sub characters. Two overloads take arena data, either a history
 * entry or a team instance. They sort the team's simple infos by template category into one main
 * entry and a duplicate-free sub list. Refresh_EnemyInfo then draws the represent info, main icon
 * and grid before _RefreshLabel writes the labels. The UserManagerData overload instead reads the
 * selected character and a camp's sub slots from full user data and builds the grid from character
 * instances. Both paths share the label fields, the grid and m_EnemyMasterGridItem, the prefab
 * cloned for each grid entry.
 */
using System.Collections.Generic;
using UnityEngine;

// PVP/ArenaHistory 그룹의 상대방 팝업창 이벤트핸들러
public class Popup_PVP_Enemy_AttackDeckInfo_EventHandler : MessageBox_EventHandler
{
    [SerializeField] private Ui_Represent_GridItem  m_EmblemGrid                = null;
    [SerializeField] private UILabel				m_GuildNameLabel			= null;
	[SerializeField] private UILabel				m_CharacterLevelLabel		= null;
	[SerializeField] private UILabel				m_UserNameLabel				= null;
	[SerializeField] private UILabel				m_ScoreLabel				= null;

	[Header("[Enemy_AttackDeck_Info]")]
	[SerializeField] private ScrollGridView			m_Enemy_Grid				= null;
	[SerializeField] private GameObject				m_EnemyMasterGridItem		= null;
	[SerializeField] private UISprite				m_EnemyMaincharacterIcon    = null;

	/// <summary>
	/// Sub slot ids from the camp; 0 marks an empty slot.
	/// </summary>
	private int[]								m_listEnemySubCharacterID	= null;
	private CharacterInstanceData				m_EnemyCharacterInstanceData= null;
	
	private int									nUserLevel					= 0;
	private int									nMainCharacterIndex			= 0;

    private UserManagerData                     m_UserManagerData           = null;

	private CampDataInfo						m_EnemyCampInfo				= null;

	private ArenaTeamInstance					m_ArenaEnemyInstance		= null;
	private ArenaCharacterSimpleInfo			m_mainSimpleInfo			= null;

	[Header("[EnemyInfo]")]
	[SerializeField] private eCampIndexType     m_EnemyCampIndexType        = eCampIndexType.CAMP_INDEX_ARENA_ATTACK_TEAM;

    private string 					            m_strCharacterName 	        = string.Empty;
	private string 								m_guildName					= string.Empty;

	/// <summary>
	/// Sub characters for the arena paths, cleared at the start of each arena refresh so entries
	/// from an earlier enemy do not remain.
	/// </summary>
	private List<ArenaCharacterSimpleInfo>		m_listsubSimpleInfo			= new List<ArenaCharacterSimpleInfo>();


	public UserManagerData USER_MANAGER_DATA { get { return m_UserManagerData; } set {m_UserManagerData = value; } }

	public void RefreshEnemyDeckInfo( ArenaHistoryInstance _ArenaHistoryInstance )
	{
		if( _ArenaHistoryInstance == null || _ArenaHistoryInstance.EnemyData.ArenaInfo == null || _ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo == null )
		{
			return;
		}

		// Reset so a main entry from an earlier enemy is not reused; with no main entry the icon
		// sprite is left as it was.
		m_mainSimpleInfo = null;
		m_listsubSimpleInfo.Clear();

		for (int i = 0; i < _ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo.Count; i++ )
		{
			if (_ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i] == null)
				continue;

			// A missing tree node ends the whole refresh, so labels and grid keep their earlier
			// content; a missing template only skips this entry.
			CharTreeNode treeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(_ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i].TreeIndex);
			
			if (treeNode == null)
				return;
			
			// Rank indexes the node's prefab name list to pick the template for that rank.
			CharacterTemplateData template = BaseManager<CharacterManager>.Instance.GetTemplate(treeNode.m_listPrefabName[_ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i].Rank]);

			if (template == null)
				continue;

			// Category decides the role: NONE entries are skipped, the last MAIN entry wins, and
			// each SUB entry is added once.
			switch((eCharacterCategory)template.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY))
			{
			case eCharacterCategory.E_CHARACTER_CATEGORY_NONE:
				continue;
			case eCharacterCategory.E_CHARACTER_CATEGORY_MAIN:
				m_mainSimpleInfo = _ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i];
				break;
			case eCharacterCategory.E_CHARACTER_CATEGORY_SUB:
				if (m_listsubSimpleInfo.Contains(_ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i]))
					continue;
				m_listsubSimpleInfo.Add(_ArenaHistoryInstance.EnemyData.ListTeamSimpleInfo[i]);
				break;
			}
		}

        m_strCharacterName = _ArenaHistoryInstance.EnemyData.ArenaInfo.RepresentInfo.VIEW_NICKNAME;
		// Overwritten in Refresh_RepresentInfo by the represent info's guild name whenever
		// represent info exists.
		m_guildName = _ArenaHistoryInstance.EnemyData.ArenaInfo.GuildName;

		// Refresh_RepresentInfo reads m_ArenaEnemyInstance, so the history entry's enemy data is
		// stored there for level, guild and emblem.
		m_ArenaEnemyInstance = _ArenaHistoryInstance.EnemyData;
		// Must run before _RefreshLabel, which shows the level and guild this call sets.
		Refresh_EnemyInfo();

		_RefreshLabel();
	}

    // PVP Hall of Fame 나 우편함/보낸우편함에서 사용할 아레나 정보
    public void RefreshEnemyDeckInfo( ArenaTeamInstance _ArenaEnemyInstance )
	{
		if( _ArenaEnemyInstance == null || _ArenaEnemyInstance.ArenaInfo == null || _ArenaEnemyInstance.ListTeamSimpleInfo == null )
		{
			return;
		}

		// Stored first so Refresh_RepresentInfo reads this team's represent info.
		m_ArenaEnemyInstance = _ArenaEnemyInstance;

		m_mainSimpleInfo = null;
		m_listsubSimpleInfo.Clear();

		for (int i = 0; i < m_ArenaEnemyInstance.ListTeamSimpleInfo.Count; i++ )
		{
			if (m_ArenaEnemyInstance.ListTeamSimpleInfo[i] == null)
				continue;

			CharTreeNode treeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(m_ArenaEnemyInstance.ListTeamSimpleInfo[i].TreeIndex);

			// As in the history overload, a missing tree node aborts the refresh.
			if (treeNode == null)
				return;

			CharacterTemplateData template = BaseManager<CharacterManager>.Instance.GetTemplate(treeNode.m_listPrefabName[m_ArenaEnemyInstance.ListTeamSimpleInfo[i].Rank]);

			if (template == null)
				continue;

			switch((eCharacterCategory)template.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY))
			{
			case eCharacterCategory.E_CHARACTER_CATEGORY_NONE:
				continue;
			case eCharacterCategory.E_CHARACTER_CATEGORY_MAIN:
				m_mainSimpleInfo = m_ArenaEnemyInstance.ListTeamSimpleInfo[i];
				break;
			case eCharacterCategory.E_CHARACTER_CATEGORY_SUB:
				if (m_listsubSimpleInfo.Contains(m_ArenaEnemyInstance.ListTeamSimpleInfo[i]))
					continue;
				m_listsubSimpleInfo.Add(m_ArenaEnemyInstance.ListTeamSimpleInfo[i]);
				break;
			}
		}
		
        m_strCharacterName = m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.VIEW_NICKNAME;
		m_guildName = m_ArenaEnemyInstance.ArenaInfo.GuildName;
		
		Refresh_EnemyInfo();

		_RefreshLabel();
	}

	private void Refresh_EnemyInfo()
	{
		Refresh_RepresentInfo();

		Refresh_EnemyMainCharacter();
		Refresh_EnemySubCharacter();
	}

	/// <summary>
	/// Account level, guild and emblem come from represent info; without it the method returns and
	/// the earlier values stay.
	/// </summary>
	private void Refresh_RepresentInfo()
	{
		if (m_ArenaEnemyInstance == null || m_ArenaEnemyInstance.ArenaInfo == null || m_ArenaEnemyInstance.ArenaInfo.RepresentInfo == null)
			return;

		nUserLevel				= m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.GetAccountLevel();
		m_guildName				= m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.GuildName;
		

		// An empty guild name is replaced by the world boss UI's no-guild string.
		if (string.IsNullOrEmpty(m_guildName))
		{
			m_guildName = BaseManager<StringTable>.Instance.GetString(BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_NO_GUILD);
		}

		if (m_EmblemGrid != null)
		{
			m_EmblemGrid.UIInit();
			m_EmblemGrid.Icon		= m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.EmblemIconIndex;
			m_EmblemGrid.Outline	= m_ArenaEnemyInstance.ArenaInfo.RepresentInfo.EmblemOutlineIndex;
		}
	}

    private void Refresh_EnemyMainCharacter()
    {
		if (m_mainSimpleInfo == null)
			return;

        if (m_EnemyMaincharacterIcon != null && m_mainSimpleInfo != null)
        {
			// Looked up by TreeIndex here, while the sorting loop looked templates up by prefab
			// name.
			CharacterTemplateData template = BaseManager<CharacterManager>.Instance.GetTemplate(m_mainSimpleInfo.TreeIndex);
			m_EnemyMaincharacterIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(template.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID), eCharacterInfoDataType.ICON);
        }
    }

    private void Refresh_EnemySubCharacter()
    {
        if (m_Enemy_Grid == null )
        {
            return;
        }

        // Cleared before the checks below, so an early return leaves the grid empty.
        m_Enemy_Grid.ClearData(true, false);

        if( m_EnemyMasterGridItem == null )
        {
            return;
        }

		if (m_listsubSimpleInfo == null || m_listsubSimpleInfo.Count <= 0)
		{
            return;
        }

		for (int i = 0; i < m_listsubSimpleInfo.Count; i++)
		{
			if (m_listsubSimpleInfo[i] == null)
				continue;

            // One entry per sub character, cloned from the master grid item under the grid's
            // object.
            GameObject go                                           = NGUITools.AddChild(m_Enemy_Grid.gameObject, m_EnemyMasterGridItem);
            
			if (go == null)
                continue;

			DeckSetting_MasterGridItem_EventHandler eventHandler    = go.GetComponent<DeckSetting_MasterGridItem_EventHandler>();
            
			if (eventHandler == null)
                continue;

            // Marked as an enemy popup entry with long press off, filled from the simple info and
            // left unselected.
            eventHandler.SetEnemyInfoPopup(true);
            eventHandler.USE_LONGPRESS								= false;
            eventHandler.RefreshBySimpleInfo(m_listsubSimpleInfo[i]);
            eventHandler.SetSelect(false);

            m_Enemy_Grid.PushBack(go);
        }

        // Lays out all pushed entries once, after the loop.
        m_Enemy_Grid.Reposition();
    }

	/// <summary>
	/// The data is stored before the null check, so USER_MANAGER_DATA returns null after a call
	/// with null.
	/// </summary>
	public void RefreshEnemyDeckInfo( UserManagerData _UserManagerData )
	{
        m_UserManagerData           = _UserManagerData;

        if( m_UserManagerData == null )
		{
			return;
		}

        // A selected tree index of 0 means no main character; the method returns before any label
        // changes.
        nMainCharacterIndex         = m_UserManagerData.User_Instance.SelectTreeIndex;

        if( nMainCharacterIndex == 0 )
        {
            return;
        }

        m_EnemyCharacterInstanceData = m_UserManagerData.Character_Instance.GetCharacterData( nMainCharacterIndex );

        if( m_EnemyCharacterInstanceData == null )
        {
            return;
        }

        if (m_EmblemGrid != null)
        {
            m_EmblemGrid.UIInit();
            m_EmblemGrid.Icon       = m_UserManagerData.User_Instance.EmblemIconIndex;
            m_EmblemGrid.Outline    = m_UserManagerData.User_Instance.EmblemOutlineIndex;
        }
        m_strCharacterName              = m_UserManagerData.User_Instance.PLAYER_ID;
		nUserLevel						= m_EnemyCharacterInstanceData.LEVEL;

		// Labels are written before the camp lookup, so name and level show even when the camp is
		// missing. m_guildName is not set on this path and keeps its earlier value.
		_RefreshLabel();

        m_EnemyCampInfo                 = m_UserManagerData.SwapDataInfo.GetCamp( m_EnemyCampIndexType, true );

        if( m_EnemyCampInfo == null )
        {
            return;
        }

        _Refresh_EnemyInfo();
	}

	private void _RefreshLabel()
	{
		if (m_CharacterLevelLabel != null)
		{
			m_CharacterLevelLabel.text = nUserLevel.ToString();
		}

		if (m_UserNameLabel != null)
		{
            m_UserNameLabel.text = m_strCharacterName;
        }

		if (m_GuildNameLabel != null)
		{
			m_GuildNameLabel.text = m_guildName;
		}
	}

    private void _Refresh_EnemyInfo()
    {
        _Refresh_EnemyMainCharacter();
        _Refresh_EnemySubCharacter();
    }

    private void _Refresh_EnemyMainCharacter()
    {
        if (m_UserManagerData == null)
        {
            return;
        }

        // Re-reads the selected index into a local that hides the field of the same name.
        int nMainCharacterIndex = m_UserManagerData.User_Instance.SelectTreeIndex;
        CharacterInstanceData enemyMainCharcterInstanceData = m_UserManagerData.Character_Instance.GetCharacterData(nMainCharacterIndex);

        if (m_EnemyMaincharacterIcon != null && enemyMainCharcterInstanceData != null)
        {
            m_EnemyMaincharacterIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo( enemyMainCharcterInstanceData.CharacterTemplate.GetString( eCharacterTemplateDataType.CHARACTER_INFO_ID ), eCharacterInfoDataType.ICON );
        }
    }

    private void _Refresh_EnemySubCharacter()
    {
        if (m_Enemy_Grid == null )
        {
            return;
        }

        m_Enemy_Grid.ClearData(true, false);

        if( m_EnemyMasterGridItem == null )
        {
            return;
        }

        // m_EnemyCampInfo is set by RefreshEnemyDeckInfo(UserManagerData) before this runs.
        m_listEnemySubCharacterID				= m_EnemyCampInfo.GetSubSlots();

        if( m_listEnemySubCharacterID == null || m_listEnemySubCharacterID.Length == 0 )
        {
            return;
        }

        for( int n = 0; n < m_listEnemySubCharacterID.Length; ++n )
        {
            if( m_listEnemySubCharacterID[n] == 0 )
            {
                continue;
            }

            // Slot ids are looked up in the user's Character_Instance; ids with no data are
            // skipped.
            CharacterInstanceData enemySubCharacterInstanceData = m_UserManagerData.Character_Instance.GetCharacterData( m_listEnemySubCharacterID[n] );

            if( enemySubCharacterInstanceData == null )
            {
                continue;
            }

            GameObject go                                           = NGUITools.AddChild( m_Enemy_Grid.gameObject, m_EnemyMasterGridItem );

            if( go == null )
            {
                continue;
            }

            DeckSetting_MasterGridItem_EventHandler eventHandler    = go.GetComponent<DeckSetting_MasterGridItem_EventHandler>();

            if( eventHandler == null )
            {
                continue;
            }

            eventHandler.SetEnemyInfoPopup( true );
            // Filled from the full instance data rather than a simple info; USE_LONGPRESS is not
            // set on this path.
            eventHandler.CHARACTER_INSTANCE_DATA = enemySubCharacterInstanceData;

            eventHandler.SetSelect( false );

            m_Enemy_Grid.PushBack( go );
        }

        m_Enemy_Grid.Reposition();
    }
}
