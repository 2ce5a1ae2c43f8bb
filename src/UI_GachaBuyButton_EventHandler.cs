/*
 * Drives a gacha shop buy button. Refresh works out whether the daily bonus item makes the draw
 * free, then redraws the tooltip balloon, the paid or free button and the crystal top-up hint.
 * Update ticks a recovery countdown and calls Refresh again once a bonus item is owned. A click
 * opens a confirm popup whose OK runs BuyItem. CheckValidBuy fills a shortfall list and a crystal
 * total that MakePopup and AutoBuyWealth read afterwards, so it must run before them. A successful
 * server reply refreshes the parent, blocks touch and loads the gacha scene, and a coroutine
 * starts the draw effect once loading ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Relies on m_GachaShopData and PARENT from BaseGachaGridItem. _RefreshTooltip and
/// _RefreshBuyButton are reached only through Refresh, which has already checked that the shop data
/// and its template are non-null.
/// </summary>
public class UI_GachaBuyButton_EventHandler : BaseGachaGridItem
{
	[SerializeField]	UISprite	m_CostIcon;
	[SerializeField]	UILabel		m_CostLabel;
	[SerializeField]  	UILabel		m_GachaName;

	/// <summary>
	/// After _RefreshBuyButton exactly one of these is active, chosen by m_bFreeBuy.
	/// </summary>
	[SerializeField] 	GameObject	m_PaidBuyObject;
	[SerializeField] 	GameObject	m_FreeBuyObject;

	[Header("[ToolTip]")]
	[SerializeField] 	GameObject	m_BalloonTooltip;
	[SerializeField] 	UILabel		m_ItemTooltip;
	/// <summary>
	/// Counts down the bonus item's recovery. Refresh sets it from the item's RECOVERY_TIME and the
	/// template's RECOVERY_MIN, and UpdateRestTimeLabel reads it every frame.
	/// </summary>
	[SerializeField] 	TimeChecker	m_TimeChecker;
	[SerializeField] 	UILabel		m_RestTimeLabel;

	[Header("[MainCost WealthColorEnable]")]
	[SerializeField]	UI_WealthColorEnable	[] m_arrWealthColorEnable;

	/// <summary>
	/// Prefab that OnCkickBuy instantiates through PopupManager as the confirm dialog.
	/// </summary>
	[SerializeField]	GameObject		m_BuyPopup;

	//크리스탈 구매
	[Header("[CrystalInfo]")]
	[SerializeField] 	GameObject		m_AddCrystalObject;
	[SerializeField]	UISprite		m_CrystalIcon;
	[SerializeField]	UILabel			m_CrystalCostCount;
	[SerializeField]	UI_WealthColorEnable[] m_arrCrystalCostWealthColorEnable;

	//보너스 일일 버튼이 무료인가?
	bool 		m_bFreeBuy = false;
	//무료 버튼일때 텍스트 때문에
	string		m_strRestTimeTooltip = string.Empty;

	/// <summary>
	/// One missing cost entry: its item ID, display name and how many more are needed.
	/// CheckValidBuy builds these, and MakePopup formats the first one or two into its message.
	/// </summary>
	private struct stEnoughWealthInfo
	{
		public int 		m_nItemID;
		public string 	m_strItemName;
		public int 		m_nReqCount;
	}
	//크리스탈 충전 팝업시 사용될 정보
	private List<stEnoughWealthInfo> 	m_listNotEnoughItemInfo = new List<stEnoughWealthInfo>();
	//크리스탈 충전에 필요한 양
	int									m_nTotalReqCrystal = 0;

	/// <summary>
	/// Lighter refresh: after the base refresh it redraws only the crystal hint, reusing the
	/// m_bFreeBuy value left by the last Refresh.
	/// </summary>
	public override void SimpleRefresh ()
	{
		base.SimpleRefresh ();

		_RefreshCrystalObject ();
	}

	/// <summary>
	/// m_bFreeBuy is reset and recomputed here before the helpers run, because the buy button and
	/// crystal hint both read it.
	/// </summary>
	public override void Refresh ()
	{
		if( m_GachaShopData == null )
		{
			return;
		}

		GachaShopTemplate GachaShopTemplate = m_GachaShopData.GetGachaShopTemplate();
		if( GachaShopTemplate == null )
		{
			return;
		}
		if ( m_GachaName != null )
		{
			m_GachaName.text = BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( GachaShopTemplate.ITEM_ID, eItemInfoDataType.NAME ) );
		}

		// Without a bonus daily template the draw stays paid, since m_bFreeBuy becomes true only
		// inside this branch.
		m_bFreeBuy = false;
		if( m_GachaShopData.HasBonusDailyTemplate() == true )
		{
			GachaShopBonusTemplate GachaShopBounsTemplate = m_GachaShopData.GetGachaShopBounsTemplate();
			//아이템으로 가지고 있는점
			int nBonusItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( GachaShopBounsTemplate.ITEM_ID );
			// Owning one or more bonus items makes the draw free. The countdown label is hidden
			// because nothing is recovering.
			if( nBonusItemCount > 0 )
			{
				//이것이 있으면 구매로 처리한다.
				m_bFreeBuy = true;

				if ( m_RestTimeLabel != null
					&& m_RestTimeLabel.gameObject.activeSelf )
				{
					m_RestTimeLabel.gameObject.SetActive( false );
				}
			}
			else
			{
				//없으면 남은 시간 표시
				m_strRestTimeTooltip = BaseManager<StringTable>.Instance.GetString( m_GachaShopData.TOOLTIP_3 );

				// RECOVERY_TIME stays 0 when the player has no instance of the bonus item. The
				// period is passed in ticks: RECOVERY_MIN 60 gives TimeSpan.FromMinutes(60).Ticks
				// = 36,000,000,000.
				long RECOVERY_TIME = 0;
				ItemInstanceInfo ItemInstanceInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem( GachaShopBounsTemplate.ITEM_ID );
				if( ItemInstanceInfo != null )
				{
					RECOVERY_TIME = ItemInstanceInfo.RECOVERY_TIME;
				}

				if ( m_TimeChecker != null )
				{
					m_TimeChecker.SetTimeChecker( RECOVERY_TIME, System.TimeSpan.FromMinutes( GachaShopBounsTemplate.RECOVERY_MIN ).Ticks );
				}
				m_bFreeBuy = false;
			}
		}
		else
		{
			// No bonus template means there is no countdown to show.
			if ( m_RestTimeLabel != null )
			{
				m_RestTimeLabel.gameObject.SetActive( false );
			}
		}

		// These run after the free-draw branch because _RefreshBuyButton and _RefreshCrystalObject
		// depend on the m_bFreeBuy just set.
		_RefreshTooltip();
		_RefreshBuyButton();
		_RefreshCrystalObject();
	}

	/// <summary>
	/// Picks the balloon text from the template's mission. A completed mission shows TOOLTIP_2, an
	/// unfinished one shows TOOLTIP_1 with the remaining count, and a template without a mission
	/// shows TOOLTIP_1 as it is. If the mission ID is set but the player has no matching mission
	/// data, the text stays empty and the balloon is hidden.
	/// </summary>
	void _RefreshTooltip()
	{
		string strToolTip = string.Empty;

		GachaShopTemplate	_GachaShopTemplate		= m_GachaShopData.GetGachaShopTemplate();
		GachaShopBonusTemplate  _GachaShopBounsTemplate 	= m_GachaShopData.GetGachaShopBounsTemplate();
		//가지고 있는 미션 툴팁
		if( string.IsNullOrEmpty( _GachaShopTemplate.MISSION_ID ) == false )
		{
			MissionInstanceData _MissionInstanceData = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId( _GachaShopTemplate.MISSION_ID );
			if( _MissionInstanceData != null && _MissionInstanceData.MISSION_DATA != null )
			{
				//미션 완료라면?
				if( _MissionInstanceData.IsCurrentComplete() )
				{
					//뽑기 대사
					strToolTip = BaseManager<StringTable>.Instance.GetString( m_GachaShopData.TOOLTIP_2 );
				}
				else
				{
					//뽑기 대사
					int nRequireCount = _MissionInstanceData.GetRequireCount() - _MissionInstanceData.COUNT;
					// Example: GetRequireCount 10 with COUNT 7 puts 3 into the {0} slot of
					// TOOLTIP_1.
					strToolTip = string.Format( BaseManager<StringTable>.Instance.GetString( m_GachaShopData.TOOLTIP_1 ), nRequireCount );
				}
			}
		}
		else
		{
            //다른 툴 팁을 보여준다
            strToolTip  = BaseManager<StringTable>.Instance.GetString(m_GachaShopData.TOOLTIP_1);
        }

		//툴팁이 없다면 버튼을 비활성화 해준다.
		if( string.IsNullOrEmpty( strToolTip ) == true )
		{
			if ( m_BalloonTooltip != null )
			{
				m_BalloonTooltip.SetActive( false );
			}
		}
		else
		{
			if ( m_ItemTooltip != null )
			{
				m_ItemTooltip.text = strToolTip;
			}

			if ( m_BalloonTooltip != null )
			{
				m_BalloonTooltip.SetActive( true );
			}
		}
	}

	/// <summary>
	/// Only index 0 of LIST_COST_ID and LIST_COST_COUNT is shown, so a paid draw needs a template
	/// with at least one cost entry.
	/// </summary>
	void _RefreshBuyButton()
	{
		//코스트 셋팅
		if( m_bFreeBuy == false )
		{
			if ( m_FreeBuyObject != null )
			{
				m_FreeBuyObject.SetActive( false );
			}
			if ( m_PaidBuyObject != null )
			{
				m_PaidBuyObject.SetActive( true );
			}

			//뽑기 코스트 버튼
			GachaShopTemplate GachaShopTemplate = m_GachaShopData.GetGachaShopTemplate();
			// The count is formatted with "#,##0", so a cost of 1500 reads "X1,500".
			if ( GachaShopTemplate != null )
			{
				//코스트 아이콘 셋팅
				if ( m_CostIcon != null )
				{	//일단 메인트케인 하나만 있다고 가정하자.
					m_CostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo( GachaShopTemplate.LIST_COST_ID[0], eItemInfoDataType.ICON );
				}
				//코스트 비용 셋팅
				if ( m_CostLabel != null )
				{
					//뽑기 비용은 색 변경 안함.
					m_CostLabel.text = string.Format("X{0}",GachaShopTemplate.LIST_COST_COUNT[0].ToString( "#,##0" ));
				}

				if( m_arrWealthColorEnable != null )
				{
					for( int i = 0; i < m_arrWealthColorEnable.Length; i++ )
					{
						//갯수를 체크하는거라서 1
						m_arrWealthColorEnable[i].SetWealthItem(GachaShopTemplate.LIST_COST_ID[0], GachaShopTemplate.LIST_COST_COUNT[0],true );
						m_arrWealthColorEnable[i].Refresh();
					}
				}
			}
		}
		else
		{
			if ( m_FreeBuyObject != null )
			{
				m_FreeBuyObject.SetActive( true );
			}
			if ( m_PaidBuyObject != null )
			{
				m_PaidBuyObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Setting bNeedAutoBuy hides the hint. That happens when auto-buy is off, when the draw is
	/// free, when there is no shortfall (a converted total of 0) or when no cash item template is
	/// found. Otherwise the crystal icon and total are shown, and the color helpers check the
	/// player's cash against that total.
	/// </summary>
	void _RefreshCrystalObject()
	{
		bool bNeedAutoBuy = false;

		if( BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY == false )
		{
			//자동 구매 비활성화라면 스킵
			bNeedAutoBuy = true;
		}
		else if( m_bFreeBuy == true )
		{
			//해당 아이템이 하나라도 무료라면 스킵한다.
			bNeedAutoBuy = true;
		}
		else
		{
			// Sum of crystals needed to cover every short cost entry. It is 0 when all costs are
			// already held.
			int nManiCost = GetConversionRatioCrystalInMainCost();
			if( nManiCost > 0 )
			{
				BaseItemTemplate CashItemTemplate = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
				if( CashItemTemplate != null )
				{
					if ( m_CrystalIcon != null )
					{
						m_CrystalIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo( CashItemTemplate, eItemInfoDataType.ICON );
					}

					if ( m_CrystalCostCount != null )
					{
						m_CrystalCostCount.text = string.Format("X{0}",nManiCost.ToString( "#,##0" ));
					}

					if( m_arrCrystalCostWealthColorEnable != null )
					{
						for( int i = 0; i < m_arrCrystalCostWealthColorEnable.Length; i++ )
						{
							if( m_arrCrystalCostWealthColorEnable[i] != null )
							{
								//갯수를 체크하는거라서 1
								m_arrCrystalCostWealthColorEnable[i].SetWealthItem(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH, nManiCost,true );
								m_arrCrystalCostWealthColorEnable[i].Refresh();
							}
						}
					}
				}
				else
				{
					bNeedAutoBuy = true;
				}
			}
			else
			{
				bNeedAutoBuy = true;
			}
		}

		if( bNeedAutoBuy == true )
		{
			if ( m_AddCrystalObject != null )
			{
				m_AddCrystalObject.SetActive( false );
			}
		}
		else
		{
			if ( m_AddCrystalObject != null )
			{
				m_AddCrystalObject.SetActive( true );
			}
		}
	}

	/// <summary>
	/// Runs every frame while a bonus template exists, so the countdown and the switch to free
	/// happen without an outside refresh.
	/// </summary>
	void Update()
	{
		if( m_GachaShopData == null )
		{
			return ;
		}

		//보너스 데이터가 있고
		if( m_GachaShopData.HasBonusDailyTemplate() == true )
		{
			//카드 한장 뽑기 활성화
			UpdateRestTimeLabel();
		}
	}

	/// <summary>
	/// Hides the label when there is no bonus template, no timer or the draw is already free. While
	/// the draw is paid it polls the bonus item count. One or more means the item has recovered:
	/// Refresh turns the draw free and hides the label, and the method returns. Zero writes the
	/// countdown.
	/// </summary>
	void UpdateRestTimeLabel()
	{
		if ( m_RestTimeLabel == null )
		{
			return;
		}

		bool bDisableLabel = false;
		if( m_GachaShopData == null
		   || m_GachaShopData.HasBonusDailyTemplate() == false )
		{
			bDisableLabel = true;
		}
		else if ( m_TimeChecker == null )
		{
			bDisableLabel = true;
		}
		else
		{
			if( m_bFreeBuy == false )
			{
				//아이템으로 가지고 있지 않다면
				int nBonusItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( m_GachaShopData.GetBonusItemID() );
				if( nBonusItemCount > 0 )
				{
					Refresh();
					return ;
				}
				//충전 타이머가 가동해도 되는 경우일때,
				else if( nBonusItemCount == 0 )
				{
					if ( m_RestTimeLabel != null )
					{
						string RestTimeLabelText = string.Empty;

						TimeSpan	TimeSpan	= m_TimeChecker.GetTimeSpan();

						// The hour form uses the Hours component, so 1 h 5 min gives "(1:05)".
						// Under an hour it shows minutes and seconds, so 4 min 7 s gives "(4:07)",
						// with negative seconds clamped to 0.
						if( TimeSpan.Hours > 0 )
						{
							RestTimeLabelText = string.Format("({0}:{1:D2})", TimeSpan.Hours, TimeSpan.Minutes);
						}
						else
						{
							int nCheckSec = TimeSpan.Seconds;
							if( nCheckSec < 0 )
							{
								nCheckSec = 0;
							}
							RestTimeLabelText = string.Format("({0}:{1:D2})", TimeSpan.Minutes, nCheckSec);
						}

						// The TOOLTIP_3 text stored by Refresh is joined in front of the time.
						RestTimeLabelText = StringUtils.Append( m_strRestTimeTooltip, RestTimeLabelText );

						m_RestTimeLabel.text = RestTimeLabelText;
						// activeSelf is checked first so SetActive is called only when the state
						// changes.
						if ( m_RestTimeLabel.gameObject.activeSelf == false )
						{
							m_RestTimeLabel.gameObject.SetActive( true );
						}
					}
				}
				else
				{
					//뭔가 잘못됨
					bDisableLabel = true;
				}
			}
			else
			{
				//무료 아이템이 있을 경우
				bDisableLabel = true;
			}
		}

		//비활성화 해줘야할 경우
		if( bDisableLabel == true
		   && m_RestTimeLabel != null
		   && m_RestTimeLabel.gameObject.activeSelf == true )
		{
			m_RestTimeLabel.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Fetches the template by GACHA_TEMPLATE_ID. For each cost entry the player lacks, it adds
	/// ItemManager's crystal equivalent of the missing amount, with rounding OFF. Example: a cost
	/// of 100 with 40 held converts a shortfall of 60. Returns 0 when there is no data, no template
	/// or no shortfall.
	/// </summary>
	int GetConversionRatioCrystalInMainCost()
	{
		int nTotalCrystal = 0;

		if ( m_GachaShopData == null )
		{
			return 0;
		}

		GachaShopTemplate GachaShopTemplate = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate( m_GachaShopData.GACHA_TEMPLATE_ID );
		if( GachaShopTemplate == null )
		{
			return 0;
		}

		// LIST_COST_COUNT is read with the same index as LIST_COST_ID, so it needs at least as
		// many entries.
		for( int i = 0; i < GachaShopTemplate.LIST_COST_ID.Count; i++ )
		{
			//보유량 체크
			int nItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( GachaShopTemplate.LIST_COST_ID[ i ] );
			if( nItemCount < GachaShopTemplate.LIST_COST_COUNT[ i ] )
			{
				int nReqCount = GachaShopTemplate.LIST_COST_COUNT[ i ] - nItemCount;
				nTotalCrystal += BaseManager<ItemManager>.Instance.GetConversionRatioCrystal( GachaShopTemplate.LIST_COST_ID[ i ], nReqCount, eRoundingType.OFF );
			}
		}

		return nTotalCrystal;
	}

	/// <summary>
	/// Opens the confirm popup. Its OK runs BuyItem with arrParams[0] holding the auto-buy option
	/// as it stood at click time.
	/// </summary>
	public override void OnCkickBuy()
	{
		if ( m_GachaShopData == null)
			return;

		//구매 팝업을 띄워줍니다.
		GameObject kUIObj = BaseManager<PopupManager>.Instance.MakePopupObject( m_BuyPopup );
		if ( kUIObj == null )
		{
			return;
		}
		UI_GachaBuy_Popup_EventHandler kHandler = kUIObj.GetComponent<UI_GachaBuy_Popup_EventHandler>();
		if ( kHandler == null )
		{
			return;
		}
		kHandler.GACHA_SHOP_DATA = m_GachaShopData;
		kHandler.SetOkCallBack( BuyItem, new object[] { BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY } );
	}

	/// <summary>
	/// Returns false when data or template is missing or slots are short. For a paid draw with a
	/// shortfall it also returns false, unless auto-buy is on and the cash item count covers
	/// m_nTotalReqCrystal. A paid check rebuilds m_listNotEnoughItemInfo and m_nTotalReqCrystal,
	/// which MakePopup and AutoBuyWealth read afterwards.
	/// </summary>
	bool CheckValidBuy()
	{
		if ( m_GachaShopData == null)
		{
			return false;
		}

		GachaShopTemplate GachaShopTemplate = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate( m_GachaShopData.GACHA_TEMPLATE_ID );
		if( GachaShopTemplate == null )
		{
			return false;
		}

		if ( m_GachaShopData.CheckEnoughSlot( BaseManager<UserManager>.Instance.GetSelf().Item_Instance, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex ) == false )
		{
			return false;
		}

		if( m_bFreeBuy == false )
		{
			// Cleared on each check so entries from an earlier check are not added twice.
			m_listNotEnoughItemInfo.Clear();
			m_nTotalReqCrystal = 0;
			//재화가 충분한지?
			for( int i = 0; i < GachaShopTemplate.LIST_COST_ID.Count; i++ )
			{
				//보유량 체크
				int nItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(GachaShopTemplate.LIST_COST_ID[ i ]);
				if( nItemCount < GachaShopTemplate.LIST_COST_COUNT[ i ] )
				{
					stEnoughWealthInfo stInfo;
					stInfo = new stEnoughWealthInfo();
					stInfo.m_nItemID 		= GachaShopTemplate.LIST_COST_ID[ i ];
					stInfo.m_nReqCount 		= GachaShopTemplate.LIST_COST_COUNT[ i ] - nItemCount;
					stInfo.m_strItemName     = BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( GachaShopTemplate.LIST_COST_ID[ i ], eItemInfoDataType.NAME ) );

					m_listNotEnoughItemInfo.Add( stInfo );
					m_nTotalReqCrystal += BaseManager<ItemManager>.Instance.GetConversionRatioCrystal( GachaShopTemplate.LIST_COST_ID[ i ], stInfo.m_nReqCount, eRoundingType.OFF );
				}
			}
		
			if( m_listNotEnoughItemInfo.Count > 0 )
			{
				//자동 구매가 활성화라면
				if( BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY == true )
				{
					// With auto-buy on, a shortfall passes if the cash held is at least the
					// crystal need: a need of 30 with 30 held passes, and 31 fails.
					BaseItemTemplate CashItemTemplate 	= BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
					//크리스탈이 부족하다면,
					if( m_nTotalReqCrystal > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( CashItemTemplate ) )
					{
						return false;
					}
				}
				//아닐경우 팝업을 띄운다.
				else
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Hides the parent's touch-disable area so input works again.
	/// </summary>
	void BuyCancel( GameObject UIObject, object[] arrParams = null)
	{
		if ( PARENT.TouchDisableArea != null )
		{
			PARENT.TouchDisableArea.SetActive( false );
		}
	}

	/// <summary>
	/// OK callback of the confirm popup. If the check fails, MakePopup explains why, using the
	/// shortfall data the check just built, and then the popup is deleted. Otherwise the popup is
	/// deleted and the buy is sent with the flag from arrParams (false when absent). The reply
	/// reaches OnReciveBuy by name.
	/// </summary>
	void BuyItem( GameObject UIObject, object[] arrParams = null)
	{
		if( CheckValidBuy() == false )
		{
			MakePopup();

			BaseManager<PopupManager>.Instance.DeletePopupPrefab( UIObject );
			return;
		}
		BaseManager<PopupManager>.Instance.DeletePopupPrefab( UIObject );

		bool bWealthAutoBuy = false;
		
		if( arrParams != null
		   && arrParams.Length > 0 )
		{
			bWealthAutoBuy = (bool)arrParams[0];
		}

		//아이템 구매
		BaseManager<NetworkManager>.Instance.SendBuyShopUsebleItem( m_GachaShopData.m_strKey, bWealthAutoBuy, this, "OnReciveBuy" );
	}

	/// <summary>
	/// OK target of MakePopup's message box. It re-checks cash against m_nTotalReqCrystal from the
	/// last CheckValidBuy and shows the not-enough popup for the cash item if short. Otherwise it
	/// sends the buy with auto-buy forced on.
	/// </summary>
	void AutoBuyWealth()
	{
		//충분한지 한번 더 체크
		BaseItemTemplate CashItemTemplate 	= BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
		//크리스탈이 부족하다면,
		if( m_nTotalReqCrystal > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( CashItemTemplate ) )
		{
			//상점으로 이동 시켜준다.
			BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject( CashItemTemplate.ItemTemplateID );
			return;
		}

		//아이템 구매
		BaseManager<NetworkManager>.Instance.SendBuyShopUsebleItem( m_GachaShopData.m_strKey, true, this, "OnReciveBuy" );
	}

	/// <summary>
	/// Explains a failed CheckValidBuy in this order: slot shortage, then a crystal shortage while
	/// auto-buy is on, then an OK/Cancel box listing the missing costs and their crystal total. The
	/// message names at most the first two shortfall entries: two or more use m_strPopupTooltip_2
	/// with six arguments, and one uses m_strPopupTooltip_1 with four.
	/// </summary>
	void MakePopup()
	{
		//실제 구매시 아이템 슬롯을 체크했기 때문에 이정도만 체크합니다.
		if( m_GachaShopData.CheckEnoughSlot( BaseManager<UserManager>.Instance.GetSelf().Item_Instance, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex ) == false )
		{
			BaseManager<UIManager>.Instance.ShowItemSlotPopup();
			return;
		}

		//재화가 부족한지
		BaseItemTemplate CashItemTemplate 	= BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
		//크리스탈이 부족하다면,
		if( BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY == true
		   && m_nTotalReqCrystal > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( CashItemTemplate ) )
		{
			//상점으로 이동 시켜준다.
			BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject( CashItemTemplate.ItemTemplateID );
			return;
		}

		//그 외의 재화
		if( m_listNotEnoughItemInfo.Count > 0 )
		{
			string strAddMsg = string.Empty;
			string	strCashName	= BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( CashItemTemplate, eItemInfoDataType.NAME ) );
			if( m_listNotEnoughItemInfo.Count > 1 )
			{
				strAddMsg = string.Format( BaseManager<StringTable>.Instance.GetString( BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strPopupTooltip_2 )
					, m_listNotEnoughItemInfo[0].m_strItemName, m_listNotEnoughItemInfo[0].m_nReqCount
					, m_listNotEnoughItemInfo[1].m_strItemName, m_listNotEnoughItemInfo[1].m_nReqCount
					, strCashName, m_nTotalReqCrystal );
			}
			else
			{
				strAddMsg = string.Format( BaseManager<StringTable>.Instance.GetString( BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strPopupTooltip_1 )
					, m_listNotEnoughItemInfo[0].m_strItemName, m_listNotEnoughItemInfo[0].m_nReqCount
					, strCashName, m_nTotalReqCrystal );
			}

			BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel( BaseManager<StringTable>.Instance.GetString( BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strPopupTitle )
				, strAddMsg, this, "AutoBuyWealth", string.Empty, false );
		}
	}

	bool IsTutorial()
	{
		return UITutorialManager.IS_PLAYTING_TUTORIAL;
	}

	/// <summary>
	/// Server reply to the buy request. On failure it lifts the touch block and changes nothing
	/// else. On success the parent refreshes and touch is blocked. The bought shop data and current
	/// skybox are stored for the gacha scene, and that scene is loaded from an asset bundle.
	/// </summary>
	void OnReciveBuy (object recvBody)
	{
		if ( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult != ePacketResult.PACKET_RESULT_SUCCESSED )
		{
			//TouchDisable 끄기
			if ( PARENT != null && PARENT.TouchDisableArea != null )
			{
				PARENT.TouchDisableArea.SetActive( false );
			}
			return ;
        }

		//리프레시
		if ( PARENT != null )
		{
			PARENT.Refresh();
		}

		//TouchDisable 켜기
		if ( PARENT != null && PARENT.TouchDisableArea != null )
		{
			PARENT.TouchDisableArea.SetActive( true );
		}

		//해당 정보 저장
		//Scene전환과 이펙트작용을 위한 것
		BaseManager<GachaShopManager>.Instance.LastBuyGachaShopID = m_GachaShopData;

		//SkyBox 정보
		BaseManager<UIManager>.Instance.GachaPrevSkyBoxMaterial	= RenderSettings.skybox;

		//Scene전환
		AssetBundleLoadOperation sceneOperation = AssetBundleManager.LoadLevelAsync ("gacha", "Gacha", true);

		StartCoroutine( _SceneLoad(sceneOperation) );

		Refresh();
	}

	/// <summary>
	/// Locks UI input through UIGateKeeper during loading and unlocks it once loading ends. If the
	/// loaded scene has a Gacha_EventHandler, it sets it up for a shop draw and turns its effect
	/// on. It then waits frame by frame until ParticleStateChecker.TimeCheck is true and calls
	/// GachaStart. Without a ParticleStateChecker, GachaStart runs at once.
	/// </summary>
	IEnumerator _SceneLoad(AssetBundleLoadOperation sceneOperation)
	{
		if ( sceneOperation == null )
		{
			yield break;
		}

		UIGateKeeper.Close( this );

		yield return sceneOperation;

		//씬 로딩이 끝나면 가챠 이펙트 작동 시킨다.
		Gacha_EventHandler kGachaEventHandler = FindObjectOfType<Gacha_EventHandler>();

		//UIInput Lock 을 푼다.
		UIGateKeeper.Open( this );

		//Null 체크
		if( kGachaEventHandler != null )
		{
			kGachaEventHandler.EVENT_TYPE = eGachaEventType.GACHA;
			kGachaEventHandler.IsGachaShop = true;

			//이펙트 초기화
			kGachaEventHandler.GachaEffectOn();

			//이펙트 대기 완료시 다음 프로세스 진행
			if( kGachaEventHandler.ParticleStateChecker != null )
			{
				while( kGachaEventHandler.ParticleStateChecker.TimeCheck == false )
				{
					yield return null;
				}
			}

			kGachaEventHandler.GachaStart ();
		}
	}
}
