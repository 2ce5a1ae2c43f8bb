/*
 * Popup shown after an item rank-up. It waits for the intro Animator to finish, hides the intro
 * and shows the outro. The outro holds before and after item cards, rank labels tinted by each
 * rank's UI color, max level and level labels, and stat rows where the after side is compared
 * against the before side. Item cards are built from ParentHandler.GetEquipDetailObject, so
 * ParentHandler must be set before Init for any cards or stats to appear. Esc is blocked in
 * PopupManager from Awake until OnDestroy. OK and Exit both delete the popup, push the new item
 * from DATA_SET.m_CreateNewItem to the hero detail and troop equipment views, and close the parent
 * window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Hero_RankUp_Result_EventHandler : BasePopup
{
	// 등급 승급 애니메이션 스크립트
	[SerializeField]
	Animator m_IntroAnimator; 

	[SerializeField]
	GameObject m_IntroObject;

	[SerializeField]
	GameObject m_OutroObject;

	[SerializeField]
	GameObject[] m_arrSuccessEffect;

	[SerializeField]
	Transform m_IntroItemPos;

	[SerializeField]
	Hero_Item_GridItem m_introItem;

	[SerializeField]
	Transform m_PrevItemPos;

	[SerializeField]
	Transform m_RankUpItemPos;

	[SerializeField]
	UI_Hero_ItemStat_EventHandler[] m_arrPrevStatEventHandler;

	[SerializeField]
	UI_Hero_ItemStat_EventHandler[] m_arrRankUpStatEventHandler;

	[SerializeField]
	UILabel m_PrevRank_Label;

	[SerializeField]
	UILabel m_AfterRank_Label;

	[SerializeField]
	UILabel m_PrevMaxLV_Label;

	[SerializeField]
	UILabel m_AfterMaxLV_Label;

	[SerializeField]
	UILabel m_PrevLV_Label;
	[SerializeField]
	UILabel m_AfterLV_Label;

	/// <summary>
	/// Supplies the card prefab in MakeObj and the windows that the OK and Exit buttons update and
	/// close.
	/// </summary>
	public UI_Item_UpGrade_Base_EventHandler ParentHandler { get; set; }

	/// <summary>
	/// Set only in StartOutroAni; Refresh reads their ITEM_INSTANCE, so stat rows stay empty if the
	/// outro bailed out early.
	/// </summary>
	Hero_Item_GridItem m_PrevItem;
	Hero_Item_GridItem m_RankUpItem;

	ItemInstanceInfo m_PrevItemInfo;
	ItemInstanceInfo m_RankUpItemInfo;

	protected override void Awake()
	{
		base.Awake();

		// Esc stays ignored for as long as this popup exists; OnDestroy turns it back on.
		BaseManager<PopupManager>.Instance.IgnoreEsc = true;
	}

	/// <summary>
	/// Starts the intro wait and outro sequence, then places the pre-rank-up item card under the
	/// intro position. If MakeObj returns null, for example with no ParentHandler, the intro card
	/// is skipped.
	/// </summary>
	public void Init( ItemInstanceInfo prevItem , ItemInstanceInfo RankUpItem ) 
	{
		StartCoroutine( StartAnimation( prevItem , RankUpItem) ); // 연출 실행

		if(m_IntroItemPos != null)
		{
			NGUITools.DestroyChildren( m_IntroItemPos );

			GameObject itemObject = MakeObj( prevItem , m_IntroItemPos );

			if( itemObject == null )
			{
				return;
			}

			Hero_Item_GridItem itemGrid = itemObject.GetComponent<Hero_Item_GridItem>();
			itemGrid.ITEM_INSTANCE = prevItem;
		}
	}

	IEnumerator StartAnimation( ItemInstanceInfo prevItem , ItemInstanceInfo RankUpItem )
	{
		yield return StartCoroutine( WaitIntroAni() );

		// Hides the intro before the outro content is built.
		m_IntroObject.SetActive(false);
		
		StartOutroAni( prevItem , RankUpItem );
	}

	// 애니가 재생중이면 true, 아니면 false
	bool IsPlayingAnimator()
	{
		// Reads layer 0 only; a normalizedTime below 1 means the current state has not finished
		// its first pass.
		return m_IntroAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f;
	}

	IEnumerator WaitIntroAni()
	{
		while ( IsPlayingAnimator() )
		{
			yield return null;
		}
	}

	void StartOutroAni( ItemInstanceInfo prevItem , ItemInstanceInfo RankUpItem )
	{
		m_OutroObject.SetActive(true);

		// With either card position missing, the outro is shown but no cards, labels, effects or
		// stats are set.
		if( m_PrevItemPos == null || m_RankUpItemPos == null )
		{
			return;
		}

		GameObject prevItemObject = MakeObj( prevItem , m_PrevItemPos );
		GameObject rankUpItemObject = MakeObj( RankUpItem , m_RankUpItemPos );

		if( prevItemObject == null || rankUpItemObject == null)
		{
			return;
		}

		m_PrevItem = prevItemObject.GetComponent<Hero_Item_GridItem>();
		m_PrevItem.ITEM_INSTANCE = prevItem;

		m_RankUpItem = rankUpItemObject.GetComponent<Hero_Item_GridItem>();
		m_RankUpItem.ITEM_INSTANCE = RankUpItem;

		// Kept so the OK and Exit handlers can match the old item's UUID.
		m_PrevItemInfo = prevItem;
		m_RankUpItemInfo = RankUpItem;

		// 정보 텍스트 설정
		if( m_PrevItemInfo != null && m_RankUpItemInfo != null)
		{
			// 아이템 최대레벨
			int prevMaxLevel = m_PrevItemInfo.LEVEL_DATA.GetMaxLevel();
			int rankUpMaxLevel = m_RankUpItemInfo.LEVEL_DATA.GetMaxLevel();

			// 등급
			int preItemRankType = m_PrevItemInfo.Template.ItemRank;
			ItemUIData preUIData = BaseManager<ItemManager>.Instance.GetUIData( m_PrevItemInfo.Template );

			int rankUpItemRankType = m_RankUpItemInfo.Template.ItemRank;
			ItemUIData rankUpUIData = BaseManager<ItemManager>.Instance.GetUIData( m_RankUpItemInfo.Template );

			Color preFontColor = Color.white;

			if( preUIData != null )
			{
				preFontColor = preUIData.FONT_COLOR;
			}

			Color rankUpFontColor = Color.white;

			if( rankUpUIData != null )
			{
				rankUpFontColor = rankUpUIData.FONT_COLOR;
			}
			

			if( m_PrevRank_Label != null )
			{
				// The rank label key is built from the rank number; for example, rank 3 gives
				// "STRING_RANK_3". The color falls back to white when no UI data is found.
				string label = BaseManager<StringTable>.Instance.GetString("STRING_RANK_" + preItemRankType.ToString());
				m_PrevRank_Label.color = preFontColor;
				m_PrevRank_Label.text = label;
		    }

			if( m_AfterRank_Label != null )
			{
				string label = BaseManager<StringTable>.Instance.GetString("STRING_RANK_" + rankUpItemRankType.ToString());
				m_AfterRank_Label.color = rankUpFontColor;
				m_AfterRank_Label.text = label;
			}

			if( m_PrevMaxLV_Label != null)
			{
				m_PrevMaxLV_Label.text = prevMaxLevel.ToString();
			}
			
			if( m_AfterMaxLV_Label != null)
			{
				m_AfterMaxLV_Label.text = rankUpMaxLevel.ToString();
			}

			if( m_PrevLV_Label != null )
			{
				m_PrevLV_Label.text = m_PrevItemInfo.ItemLevel.ToString(); 
			}
			
			if( m_AfterLV_Label != null)
			{
				m_AfterLV_Label.text = m_RankUpItemInfo.ItemLevel.ToString();
			}
		}

		// Effects are switched off here; Refresh switches every non-null one back on, so each is
		// re-enabled once the rows are drawn.
		if( m_arrSuccessEffect != null )
		{
			for( int i = 0 ; i < m_arrSuccessEffect.Length ; i++ )
			{
				if( m_arrSuccessEffect[i] != null )
				{
					m_arrSuccessEffect[i].SetActive( false );
				}
			}
		}

		Refresh();
	}

	GameObject MakeObj( ItemInstanceInfo instance , Transform _parentTransform )
	{
		if( ParentHandler == null )
		{
			return null;
		}

		// Clears the parent's children first, so repeated calls replace the card rather than
		// stacking a second one.
		NGUITools.DestroyChildren( _parentTransform );

		GameObject resultObject = ParentHandler.GetEquipDetailObject(); // 프리팹 오브젝트

		if(resultObject != null)
		{
			return NGUITools.AddChild( _parentTransform.gameObject , resultObject );
		}

		return null;
	}

	protected override void Refresh()
	{
		// Before-rows are drawn plain, and after-rows are compared against the before item.
		_RefreshStat( m_PrevItem , m_arrPrevStatEventHandler );

		_RefreshCurrentStat( m_RankUpItem , m_arrRankUpStatEventHandler );

		if( m_arrSuccessEffect != null)
		{
			for( int i = 0 ; i < m_arrSuccessEffect.Length ; i++ )
			{
				if( m_arrSuccessEffect[i] != null )
				{
					m_arrSuccessEffect[i].SetActive( true );
				}
			}
		}
	}


	// 승급/강화 완료 후 상태치 값
	void _RefreshCurrentStat( Hero_Item_GridItem itemgrid , UI_Hero_ItemStat_EventHandler[] arrItemStat )
	{
		ItemInstanceInfo itemInfo = null;

		if( itemgrid == null )
		{
			return;
		}

		itemInfo = itemgrid.ITEM_INSTANCE;

		if( itemInfo == null )
		{
			return;	
		}

		
		if( arrItemStat == null )
		{
			return;
		}

		// The comparison item is always the pre-rank-up card's instance.
		_RefreshSubStat( itemInfo , m_PrevItem.ITEM_INSTANCE , arrItemStat );
	}

	// 승급/강화 전 상태치 및 승급/강화 완료 후 주옵션
	void _RefreshStat( Hero_Item_GridItem itemgrid , UI_Hero_ItemStat_EventHandler[] arrItemStat  )
	{
		ItemInstanceInfo itemInfo = null;

		if( itemgrid == null )
		{
			return;
		}

		itemInfo = itemgrid.ITEM_INSTANCE;

		if( itemInfo == null )
		{
			return;	
		}

		if( arrItemStat == null )
		{
			return;
		}

		_RefreshSubStat( itemInfo , null , arrItemStat );
	}

	// 장비 주 옵션 스텟
	void _RefreshMainStat( ItemInstanceInfo itemInfo , ItemInstanceInfo compareItemInfo , UI_Hero_ItemStat_EventHandler statEventHandler )
	{
		if( statEventHandler == null || itemInfo == null )
		{
			return;
		}

		switch( itemInfo.Template.ItemSubType )
		{
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:

				float nowPhysicalAtk = BaseManager<FormulaTableManager>.Instance.CalcStat( eStatCalcType.TOTAL_DAMAGE , itemInfo.ITEM_GROWTEMPLATE , null );
				string dpsString = BaseManager<StringTable>.Instance.GetString( "STRING_DPS" );

				statEventHandler.SetStat( dpsString , nowPhysicalAtk , eItemStatStateType.ITEM_STAT_NORMAL , true  );

				if( statEventHandler != null )
				{
					statEventHandler.SelfObject.SetActive(true);

					float compareAtk = nowPhysicalAtk;

					if( compareItemInfo == null )
					{
						statEventHandler.SetStat( dpsString , nowPhysicalAtk , eItemStatStateType.ITEM_STAT_NORMAL , true  );
					}
					else
					{
						compareAtk = BaseManager<FormulaTableManager>.Instance.CalcStat( eStatCalcType.TOTAL_DAMAGE , compareItemInfo.ITEM_GROWTEMPLATE , null );

						int compareResult = HavanaGlobal.CompareFloat( nowPhysicalAtk , compareAtk );

						if( compareResult > 0 )//앞의 값이 크다
						{
							statEventHandler.SetStat( dpsString , nowPhysicalAtk , eItemStatStateType.ITEM_STAT_DOWN , true  );
						}
						else if( compareResult < 0 )//뒤의 값이 크다
						{
							statEventHandler.SetStat( dpsString , nowPhysicalAtk , eItemStatStateType.ITEM_STAT_UP , true  );
						}
						else
						{
							statEventHandler.SetStat( dpsString , 0.0f  , eItemStatStateType.ITEM_STAT_NORMAL , true  );
						}
					}
				}
				else
				{
					statEventHandler.SelfObject.SetActive(false);
				}
 				
				break;
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
			case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:

				float nowDefence = BaseManager<FormulaTableManager>.Instance.CalcStat( eStatCalcType.ITEM_DEFENCE , itemInfo.ITEM_GROWTEMPLATE , null );
				string defenceString = BaseManager<StringTable>.Instance.GetString( "STRING_ITEM_BASE_DEFENSE" );

				statEventHandler.SetStat( defenceString , nowDefence , eItemStatStateType.ITEM_STAT_NORMAL , true  );

				if( statEventHandler != null )
				{
					statEventHandler.SelfObject.SetActive(true);
					float compareDefence = nowDefence;

					if( compareItemInfo == null )
					{
						statEventHandler.SetStat( defenceString , nowDefence  , eItemStatStateType.ITEM_STAT_NORMAL , true  );
					}
					else
					{
						int compareResult = HavanaGlobal.CompareFloat( nowDefence , compareDefence );

						if( compareResult > 0 )//앞의 값이 크다
						{
							statEventHandler.SetStat( defenceString , nowDefence , eItemStatStateType.ITEM_STAT_DOWN , true  );
						}
						else if( compareResult < 0 )//뒤의 값이 크다
						{
							statEventHandler.SetStat( defenceString , nowDefence , eItemStatStateType.ITEM_STAT_UP , true  );
						}
						else
						{
							statEventHandler.SetStat( defenceString , 0.0f  , eItemStatStateType.ITEM_STAT_NORMAL , true  );
						}
					}
				}
				else
				{
					statEventHandler.SelfObject.SetActive(false);
				}
 				
				break;
 		}
	}

	// 장비 철권 서브 스텟
	void _RefreshSubStat( ItemInstanceInfo itemInfo , ItemInstanceInfo compareItemInfo , UI_Hero_ItemStat_EventHandler[] arrSubStat )
	{
		if( arrSubStat == null || itemInfo == null )
		{
			return;
		}

		GrowTemplateData normalGrowTypeData = itemInfo.GetGrowTypeData( eItemGrowType.E_ITEM_GROW_TYPE_NORMAL );
		GrowTemplateData rankGrowTypeData = itemInfo.GetGrowTypeData( eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE );
		GrowTemplateData levelGrowTypeData = itemInfo.GetGrowTypeData( eItemGrowType.E_ITEM_GROW_TYPE_LEVEL );

		GrowTemplateData compareNormalGrowTypeData = null;
		GrowTemplateData compareRankGrowTypeData = null;
		GrowTemplateData compareLevelGrowTypeData = null;

		if( compareItemInfo != null )
		{
			compareNormalGrowTypeData = compareItemInfo.GetGrowTypeData( eItemGrowType.E_ITEM_GROW_TYPE_NORMAL );
			compareRankGrowTypeData = compareItemInfo.GetGrowTypeData( eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE );
			compareLevelGrowTypeData = compareItemInfo.GetGrowTypeData( eItemGrowType.E_ITEM_GROW_TYPE_LEVEL );
		}

		for( int i = 0 , j = 0 ; i < normalGrowTypeData.VALUES.Count && j < arrSubStat.Length ; i++ )
		{
			stGrowValue value = normalGrowTypeData.VALUES[i];

			float rankValue = rankGrowTypeData.GetValue( value.statusType );
			float levelValue = levelGrowTypeData.GetValue( value.statusType );

			// The continue comes before j advances, so later stats move up one row instead of
			// leaving a gap.
			if( value.statusType == eGrowStatusType.ITEM_BASE_MAX_DAMAGE )
			{
				continue;
			}

			float statValue = 0.0f;
			string statString = string.Empty;
			eItemStatStateType statState = eItemStatStateType.ITEM_STAT_NORMAL;

			if(value.statusType == eGrowStatusType.ITEM_BASE_MIN_DAMAGE)
			{
				statValue = BaseManager<FormulaTableManager>.Instance.CalcStat( eStatCalcType.ATTACK_DAMAGE , normalGrowTypeData , rankGrowTypeData );
				statString = StringUtils.Append( "STRING_" , eStatCalcType.ATTACK_DAMAGE.ToString("F") );

				if( compareNormalGrowTypeData != null && compareRankGrowTypeData != null)
				{
					float compareValue = BaseManager<FormulaTableManager>.Instance.CalcStat( eStatCalcType.ATTACK_DAMAGE , compareNormalGrowTypeData , compareRankGrowTypeData );

					if( statValue > compareValue )
					{
						statState = eItemStatStateType.ITEM_STAT_UP;
					}
					else if( statValue < compareValue )
					{
						statState = eItemStatStateType.ITEM_STAT_DOWN;
					}
					else
					{
						statState = eItemStatStateType.ITEM_STAT_NORMAL;
					}
				}
			}
			else
			{
				statValue = (value.fValue + levelValue)*(1 + 0.01f*rankValue);
				statString = StringUtils.Append( "STRING_" , value.statusType.ToString("F") );

				if( compareNormalGrowTypeData != null && compareRankGrowTypeData != null)
				{
					float normalValue = compareNormalGrowTypeData.GetValue( value.statusType );
					float compareRankValue = compareRankGrowTypeData.GetValue( value.statusType );
					float compareLevelValue = compareLevelGrowTypeData.GetValue( value.statusType );

					// The compare item gets the same formula, so both sides include level and
					// reinforce bonuses.
					normalValue = (normalValue + compareLevelValue)*(1 + 0.01f*compareRankValue);

					if( statValue > normalValue )
					{
						statState = eItemStatStateType.ITEM_STAT_UP;
					}
					else if( statValue < normalValue )
					{
						statState = eItemStatStateType.ITEM_STAT_DOWN;
					}
					else
					{
						statState = eItemStatStateType.ITEM_STAT_NORMAL;
					}
				}
			}

			// With no comparison item the row always shows its value in the normal state.
			if( compareItemInfo == null )
			{
				if(arrSubStat[j] != null)
				{
					arrSubStat[j].SetStat( statString, statValue, eItemStatStateType.ITEM_STAT_NORMAL, true  );
				}
			}
			else
			{
				if(arrSubStat[j] != null)
				{
					arrSubStat[j].SetStat( statString , statState==0 ? 0.0f : statValue , statState , true );
				}
			}

			// j advances once per stat that reached this point, even when its row was null, so
			// rows stay aligned with stats.
			++j;
		}
	}

	/// <summary>
	/// The popup is deleted first. In the hero detail view, any left or right slot whose UUID
	/// matches the old item gets m_CreateNewItem; the master equipment slots are checked the same
	/// way, and that view then refreshes. The parent window closes last.
	/// </summary>
	public void OnClickExit()
	{
		DeleteSelfObject();

		if ( ParentHandler != null )
		{
			ParentHandler.LevelUpMain_EventHandler.ParentHandler.ITEM_INSTANCE_INFO = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;

			if(UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
			{
				if( UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SelectedEquipEventHandler != null)
				{
					if( UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SelectedEquipEventHandler.LeftItem != null)
					{
						if( UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SelectedEquipEventHandler.LeftItem.ITEM_INSTANCE.UUID == m_PrevItemInfo.UUID )
						{
							UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SelectedEquipEventHandler.LeftItem.ITEM_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;
						}
					}

					if( UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SelectedEquipEventHandler.RightItem != null)
					{
						if( UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SelectedEquipEventHandler.RightItem.ITEM_INSTANCE.UUID == m_PrevItemInfo.UUID )
						{
							UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SelectedEquipEventHandler.RightItem.ITEM_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;
						}
					}
				}				
			}

			if( UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER != null )
			{
				ParentHandler.LevelUpMain_EventHandler.ParentHandler.ITEM_INSTANCE_INFO = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;

				if( UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.GetCurrentMasterEquipInfo() != null )
				{
					if( UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.GetCurrentMasterEquipInfo().MasterLeftItem != null )
					{
						if( UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.GetCurrentMasterEquipInfo().MasterLeftItem.ITEM_INSTANCE.UUID == m_PrevItemInfo.UUID )
						{
							UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.GetCurrentMasterEquipInfo().MasterLeftItem.ITEM_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;
						}
					}

					if( UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.GetCurrentMasterEquipInfo().MasterRightItem != null )
					{
						if( UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.GetCurrentMasterEquipInfo().MasterRightItem.ITEM_INSTANCE.UUID == m_PrevItemInfo.UUID )
						{
							UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.GetCurrentMasterEquipInfo().MasterRightItem.ITEM_INSTANCE = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;
						}
					}
				}	

				UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.RefreshResult();
			}

			ParentHandler.CloseWindow();
		}
	}

	/// <summary>
	/// Same order as Exit, but here the replacement is handed to RefreshRankupItem and
	/// RefreshMasterRankupItem, which receive the old item to find.
	/// </summary>
	public void OnClickOK()
	{
		DeleteSelfObject();

		if ( ParentHandler != null )
		{
			ParentHandler.LevelUpMain_EventHandler.ParentHandler.ITEM_INSTANCE_INFO = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_CreateNewItem;

			if(UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER != null)
			{
				if( UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SelectedEquipEventHandler != null)
				{
					//! 여기 들어가는 매개변수는 UUID까지 새로 생성되어 있으니 PrevItemInfo를 검색해서 교체해주자
					if( m_PrevItemInfo != null )
						UI_HeroDetail_EventHandler.HERO_DETAIL_EVENTHANDLER.SelectedEquipEventHandler.RefreshRankupItem(m_PrevItemInfo);
				}
			}

			if( UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER != null )
			{
				if( UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.GetCurrentMasterEquipInfo() != null )
				{
					//! 여기 들어가는 매개변수는 UUID까지 새로 생성되어 있으니 PrevItemInfo를 검색해서 교체해주자
					if( m_PrevItemInfo != null )
						UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.GetCurrentMasterEquipInfo().RefreshMasterRankupItem(m_PrevItemInfo);
				}

				UI_Troop_Equipment_EventHandler.MASTER_EQUIP_EVENTHANDLER.RefreshResult();
			}

			ParentHandler.CloseWindow();
		}
	}

	/// <summary>
	/// Pairs with Awake so Esc works again once the popup is gone.
	/// </summary>
	void OnDestroy()
	{
		BaseManager<PopupManager>.Instance.IgnoreEsc = false;
	}
}
