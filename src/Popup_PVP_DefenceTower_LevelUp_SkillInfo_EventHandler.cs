/*
 * Drives one panel of the defence tower level-up popup, where each "+" click raises the tower's
 * skill level and reserves its gold cost in a table shared with the parent popup, without spending
 * it. Init clears that shared table and the top menu's virtual count. It then reads the
 * character's first skill, its current SKILL_1 level and the next level's cost from the enhance
 * table. OnClickLevelUp checks gold minus what is already reserved, adds the next cost to the
 * shared table, points the top menu at it, and steps the level and cost forward. _Refresh must run
 * before RefreshSkillInfo, because the latter reads the bMaxLevel flag the former sets;
 * SkillLevelChange and VirtualLevelUpValue expose the outcome.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_PVP_DefenceTower_LevelUp_SkillInfo_EventHandler : CacheObject
{
	[SerializeField]private UILabel						m_CurrentLevel_Label			= null;
	[SerializeField]private UILabel						m_NextLevel_Label				= null;

	[SerializeField]private UILabel						m_CurrentLevel_ToolTip_Label	= null;
	[SerializeField]private UILabel						m_NextLevel_ToolTip_Label		= null;

	[SerializeField]private UILabel						m_TowerLevelLabel               = null;
	[SerializeField]private UILabel						m_TowerPropertyLabel            = null;
	[SerializeField]private UILabel						m_RequireGold                   = null;

	[SerializeField]private UIToggle					m_ToggleButton					= null;
	[SerializeField]private UIButton					m_LevelUpButton					= null;

	[SerializeField] private UI_WealthColorEnable		m_CostEnable					= null;

	CharacterInstanceData								m_characterInstanceData		    = null;
	CharacterSkillData									m_skillData					    = null;
	List<SkillInstanceData>								m_listSkillInstData			    = null;
	
	SkillInstanceData									m_skillInstanceData			    = null;
	SkillEnhanceSkillData								m_skillEnhanceData			    = null;
	SkillDataSet?										m_SkillDataSet					= null;

	/// <summary>
	/// Enhance row for the level after the current one. OnClickLevelUp reads its nRequireID and
	/// nRequireCount to reserve the cost, so it is reloaded after every level step.
	/// </summary>
	SkillEnhanceSkillData.stEnhanceSkillData			m_stSkillEnhanceData			= new SkillEnhanceSkillData.stEnhanceSkillData();

	string												m_strSkillToolTip				= string.Empty;
	string												m_strName						= string.Empty;

	/// <summary>
	/// Skill table index parsed from the first entry of the character's skill list; stays 0 when
	/// that entry is empty.
	/// </summary>
	int													m_nskillIndex					= 0;
	int													m_nMaxLevel						= 0;
	int													m_nRequireGold					= 0;
	int													m_nRequireID					= 0;
	int													m_nCurrentSkillLevel			= 0;
	
	private														bool	bChange					= false;
	private														bool	bMaxLevel				= false;
	/// <summary>
	/// Level reached by the latest virtual level-up; stays 0 until the first successful click, even
	/// when the real level is above 0.
	/// </summary>
	int													m_nvirtualLevelUpValue			= 0;

	private Popup_PVP_DefenceTower_LevelUp_EventHandler m_parentHandler			        = null;

	UI_TopMenu_EventHandler								m_topMenu_EventHandler			= null;

	public CharacterInstanceData SelectedInstanceData { get { return m_characterInstanceData; } }

	/// <summary>
	/// Resets counters and strings each time the panel is enabled, but keeps the character, skill
	/// data and parent references; Init must run again to reload them.
	/// </summary>
	void OnEnable()
	{
		bChange					= false;
		m_nvirtualLevelUpValue	= 0;

		m_nskillIndex			= 0;
		m_nMaxLevel				= 0;
		m_nRequireGold			= 0;
		m_nRequireID			= 0;
		m_nCurrentSkillLevel	= 0;
		m_strSkillToolTip		= string.Empty;
		m_strName				= string.Empty;
	}

	public bool				 SkillLevelChange { get { return bChange; } }
	public int				 VirtualLevelUpValue { get { return m_nvirtualLevelUpValue; } }
	public Popup_PVP_DefenceTower_LevelUp_EventHandler ParentHandler { get { return m_parentHandler; } set { m_parentHandler = value; } }
	

	/// <summary>
	/// Callback handed to the top menu: returns the amount reserved for the sub type in the
	/// parent's table, or 0 when the sub type has no entry, since TryGetValue leaves the out value
	/// at its default.
	/// </summary>
	private int _GetVirtualRequireItemCount(eItemSubTypeData itemSubType)
	{
		int nCount = 0;
		ParentHandler.DIC_REQUIRE_ITEM.TryGetValue(itemSubType, out nCount);

		return nCount;
	}

	public void Init( CharacterInstanceData _characterInstanceData )
	{
		// Drops reservations from any earlier selection before the top menu is reset, so its
		// counts start from real holdings. ParentHandler must be assigned before Init is called.
		ParentHandler.DIC_REQUIRE_ITEM.Clear();
		m_topMenu_EventHandler = UI_TopMenu_EventHandler.TOP_MENU_EVENT;

		if (m_topMenu_EventHandler != null)
		{
			m_topMenu_EventHandler.VIRTUAL_REQUIRE_ITEM_COUNT = null;
			m_topMenu_EventHandler.Refresh();
		}

		// A null character stops here after the reset, leaving the skill fields from the previous
		// character in place.
		m_characterInstanceData = _characterInstanceData;
		if ( m_characterInstanceData == null )
		{
			return;
		}

		// 캐릭터 이름
		m_strName		 = BaseManager<CharacterManager>.Instance.GetCharacterInfo( m_characterInstanceData.CharacterTemplate, eCharacterInfoDataType.NAME );

		string strCharacterSkillID = m_characterInstanceData.CharacterTemplate.GetString( eCharacterTemplateDataType.CHARACTER_SKILL );

		m_skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList( strCharacterSkillID );
		
		List<string> listSkillValue = m_skillData.GetListString( eCharacterSkillProperty.SKILL );
		// Only the first skill entry is used; an empty first entry leaves m_nskillIndex at 0.
		if( listSkillValue != null && listSkillValue[0] != null && !string.IsNullOrEmpty( listSkillValue[0] ) )
			m_nskillIndex = System.Convert.ToInt32( listSkillValue[0] );

		// Cleared first so a failed lookup keeps no data set from a previous character; in that
		// case Init returns without calling _Refresh.
		m_SkillDataSet = null;

		SkillDataSet skillDataSet;
		if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(m_nskillIndex, out skillDataSet))
			return;

		m_SkillDataSet = skillDataSet;

		if (m_SkillDataSet == null)
			return;

		// 최대 스킬 레벨 구하기
		m_listSkillInstData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList( m_characterInstanceData.UUID );
		// If more than one instance has the SKILL_1 tag, the last one wins. When none match, the
		// level stays 0 and m_skillInstanceData stays null.
		m_skillInstanceData				= null;
		m_nCurrentSkillLevel			= 0;
		foreach( SkillInstanceData skillInstData in m_listSkillInstData )
		{
			if( skillInstData.SKILL_TAG == eSkillTag.SKILL_1.ToString() )
			{
				m_skillInstanceData				=  skillInstData;
				m_skillInstanceData.SKILL_LEVEL =  skillInstData.SKILL_LEVEL;
				// The matched instance is stamped with the skill index read above.
				m_skillInstanceData.SKILL_DATA_INDEX = m_nskillIndex;
			}
		}

		if( m_skillInstanceData != null )
		{
			m_nCurrentSkillLevel		= m_skillInstanceData.SKILL_LEVEL;
		}

		m_skillEnhanceData				= BaseManager<SkillEnhanceManager>.Instance.GetEnhanceData( m_nskillIndex );

		if( m_skillEnhanceData != null )
		{
			m_nMaxLevel					= m_skillEnhanceData.MaxLevel();
			
			// Cost of going from the current level to the next. Example: at level 3 the row for
			// level 4 supplies nRequireCount and nRequireID. If no row exists, the cost fields
			// keep their earlier values.
			if( m_skillEnhanceData.GetEnhance( m_nCurrentSkillLevel + 1, out m_stSkillEnhanceData ) == true )
			{
				m_nRequireGold			= m_stSkillEnhanceData.nRequireCount;
				m_nRequireID			= m_stSkillEnhanceData.nRequireID;
			}
		}
		_Refresh();
	}

	/// <summary>
	/// Sets bMaxLevel and fills the level and cost labels. Example: with no enhance data
	/// m_nMaxLevel stays 0, so a level of 0 counts as max and both labels show the ITEM_ENHANCE_MAX
	/// string.
	/// </summary>
	void _Refresh()
	{
		bMaxLevel = false;
		if( m_nCurrentSkillLevel == m_nMaxLevel )
		{	
			bMaxLevel = true;
		}

		if( m_TowerLevelLabel != null )
		{
			if( bMaxLevel == true )
			{
				m_TowerLevelLabel.text = BaseManager<StringTable>.Instance.GetString( "ITEM_ENHANCE_MAX" );
			}
			else
			{
				m_TowerLevelLabel.text = m_nCurrentSkillLevel.ToString();
			}
		}

		if( m_RequireGold != null )
		{
			if( bMaxLevel == true )
			{
				m_RequireGold.text = BaseManager<StringTable>.Instance.GetString( "ITEM_ENHANCE_MAX" );
			}
			else
				m_RequireGold.text = m_nRequireGold.ToString("#,##0");
		}
		if (m_CostEnable != null)
		{
			// The cost display here compares against all gold held, without subtracting
			// reservations; RefreshButton does subtract them.
			int currentGold = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);
			m_CostEnable.SetWealthItem(1, m_nRequireGold, true);
			m_CostEnable.Refresh(currentGold);
		}
	}

	/// <summary>
	/// Enables the level-up button only when gold minus what is already reserved covers the next
	/// cost. Example: 10,000 held, 3,000 reserved and a next cost of 8,000 give 7,000 &lt; 8,000,
	/// so the button is disabled. At max level it disables the button and sets bMaxLevel without
	/// touching any label.
	/// </summary>
	public void RefreshButton()
	{
		if( m_LevelUpButton != null )
		{
			if( m_nCurrentSkillLevel == m_nMaxLevel )
			{	
				bMaxLevel = true;
				if( m_LevelUpButton != null )
				{
					m_LevelUpButton.SetState( UIButtonColor.State.Disabled, true );
				}
				return;
			}
			
			int      nCurrentGold  = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);

			if( ParentHandler.DIC_REQUIRE_ITEM.ContainsKey( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY ) == true )
			{
				int nRequireCount = ParentHandler.DIC_REQUIRE_ITEM[eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY];

				nCurrentGold -= nRequireCount;
			}
			if (m_CostEnable != null)
			{
				m_CostEnable.SetWealthItem(1, m_nRequireGold, true);
				m_CostEnable.Refresh(nCurrentGold);
			}
			
			if( nCurrentGold < m_nRequireGold )
			{
				if( m_LevelUpButton != null )
				{
					m_LevelUpButton.SetState( UIButtonColor.State.Disabled, true );
				}
			}
			else
			{
				if( m_LevelUpButton != null )
					m_LevelUpButton.SetState( UIButtonColor.State.Normal, true );
			}
		}
	}
	
	/// <summary>
	/// Fills the name, level and tooltip labels. It relies on bMaxLevel from the latest _Refresh or
	/// RefreshButton call, so call it after one of them.
	/// </summary>
	public void 								RefreshSkillInfo()
	{
		if( m_TowerPropertyLabel != null )
		{
			m_TowerPropertyLabel.text = BaseManager<StringTable>.Instance.GetString( m_strName );
		}

		if( m_CurrentLevel_Label != null )
		{
			m_CurrentLevel_Label.text = m_nCurrentSkillLevel.ToString();
		}
		
		if( m_TowerLevelLabel != null )
		{
			if( bMaxLevel == true )
			{
				m_TowerLevelLabel.text = BaseManager<StringTable>.Instance.GetString( "ITEM_ENHANCE_MAX" );
			}
			else
			{
				m_TowerLevelLabel.text = m_nCurrentSkillLevel.ToString();
			}
		}

		if( m_NextLevel_Label != null )
		{
			if( bMaxLevel == true )
			{
				m_NextLevel_Label.text = BaseManager<StringTable>.Instance.GetString( "ITEM_ENHANCE_MAX" );
			}
			else
				m_NextLevel_Label.text = (m_nCurrentSkillLevel+1).ToString();
		}
		
		if( m_CurrentLevel_ToolTip_Label != null )
		{
            if (m_SkillDataSet != null)
            {
                string strSkillToolTip = m_SkillDataSet.Value.TOOLTIP;
                // The tooltip template is filled with this skill index's stat values at the
                // current level, and the result is then looked up again as a string key.
                m_strSkillToolTip = BaseManager<StringTable>.Instance.GetStatApply(strSkillToolTip, m_nskillIndex, m_nCurrentSkillLevel );

                m_CurrentLevel_ToolTip_Label.text = BaseManager<StringTable>.Instance.GetString(m_strSkillToolTip);
            }
		}
		if( m_NextLevel_ToolTip_Label != null )
		{
			if( bMaxLevel == true )
			{
				m_NextLevel_ToolTip_Label.text = BaseManager<StringTable>.Instance.GetString( "ITEM_ENHANCE_MAX" );
			}
			else
			{
                if (m_SkillDataSet != null)
                {
                    string strSkillToolTip = m_SkillDataSet.Value.TOOLTIP;
                    m_strSkillToolTip = BaseManager<StringTable>.Instance.GetStatApply(strSkillToolTip, m_nskillIndex, m_nCurrentSkillLevel + 1 );

                    m_NextLevel_ToolTip_Label.text = BaseManager<StringTable>.Instance.GetString(m_strSkillToolTip);
                }
			}
		}
	}
	
	public void OnClickLevelUp()  // 스킬 레벨업 팝업창의 "+" 버튼 클릭
	{
		// Available gold is the amount held minus the gold already reserved by earlier clicks in
		// this popup.
		int nCurrentGold  = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY);

		if( ParentHandler.DIC_REQUIRE_ITEM.ContainsKey( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY ) == true )
		{
			int nRequireCount = ParentHandler.DIC_REQUIRE_ITEM[eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY];
			nCurrentGold -= nRequireCount;
		}


		// At max level nothing is reserved; the parent's gold button and this panel are only
		// redrawn.
		if( m_nCurrentSkillLevel == m_nMaxLevel )
		{
			ParentHandler.RefreshGoldButton();
			_Refresh();
			RefreshSkillInfo();

			return;
		}

		if( nCurrentGold < m_nRequireGold )
		{
			string strContent = BaseManager<StringTable>.Instance.GetString( "STRING_NOT_ENOUGH_GOLD_TOOLTIP" );
			BaseManager<UIManager>.Instance.ShowVolatilePopup(strContent, null);

			ParentHandler.RefreshGoldButton();
			_Refresh();
			RefreshSkillInfo();
			return;
		}
			
		if( m_ToggleButton != null )
		{
			m_ToggleButton.value = true;
		}

		if( m_topMenu_EventHandler != null )
		{
			// Reserves the cost of the level being bought under the required item's sub type,
			// adding to any earlier reservation of the same sub type. This happens only when the
			// top menu exists, while the level step below happens either way.
			BaseItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate( m_stSkillEnhanceData.nRequireID );

			if( itemTemplate != null )
			{
				eItemSubTypeData itemSubType = itemTemplate.ItemSubType;

				if( ParentHandler.DIC_REQUIRE_ITEM.ContainsKey( itemSubType ) == true )
				{
					ParentHandler.DIC_REQUIRE_ITEM[itemSubType] += m_stSkillEnhanceData.nRequireCount;
				}
				else
				{
					ParentHandler.DIC_REQUIRE_ITEM.Add( itemSubType, m_stSkillEnhanceData.nRequireCount );
				}
			}
			
			// The top menu is given this panel's callback so the counts it shows can take the
			// reserved amounts into account.
			m_topMenu_EventHandler.VIRTUAL_REQUIRE_ITEM_COUNT = new VirtualRequireItemCount( _GetVirtualRequireItemCount );
			m_topMenu_EventHandler.Refresh();	
		}

		// Example: from level 4 the level becomes 5, VirtualLevelUpValue becomes 5, and the
		// enhance row for level 6 supplies the next cost.
		m_nCurrentSkillLevel++;
		m_nvirtualLevelUpValue = m_nCurrentSkillLevel;


		if( m_skillEnhanceData != null )
		{
			m_nMaxLevel					  = m_skillEnhanceData.MaxLevel();
			
			if( m_skillEnhanceData.GetEnhance( m_nCurrentSkillLevel + 1, out m_stSkillEnhanceData ) == true )
			{
				m_nRequireGold			  = m_stSkillEnhanceData.nRequireCount;
				m_nRequireID			  = m_stSkillEnhanceData.nRequireID;
			}
		}
		ParentHandler.RefreshGoldButton();
		_Refresh();
		RefreshSkillInfo();
		
		// Set last, so only a successful step marks a change; the early returns above leave it
		// unchanged.
		bChange = true;
	}	
}
