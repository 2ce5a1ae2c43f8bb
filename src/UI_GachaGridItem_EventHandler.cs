/*
 * Runs one gacha shop grid cell: it shows an entry, picks whether the free or the paid buy button
 * is visible, and carries out a purchase. Refresh reads the bonus item and its recovery info to
 * set m_bFreeBuy and the free draws left, then redraws the tooltip and the buy button. Update
 * keeps a countdown label running and calls Refresh again once a bonus item is held. OnCkickBuy
 * opens a confirm popup whose OK calls BuyItem, which validates slots and costs, sends the
 * request, and on success OnReciveBuy loads the gacha scene and starts its effect. CheckValidBuy
 * fills the shortfall list and crystal total that MakePopup and AutoBuyWealth later read, so it
 * must run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Collections;

public class UI_GachaGridItem_EventHandler : BaseGachaGridItem
{
	struct stEnoughWealthInfo
	{
		public int 		m_nItemID;
		public string 	m_strItemName;
		public int		m_nReqCount;
	}

	[SerializeField]
	private UISprite m_ItemIcon;
	[SerializeField]
	private UILabel m_ItemNameLabel;
	[SerializeField]
	private UILabel m_ItemTooltip;
	[SerializeField]
	private UILabel m_CostLabel;
	[SerializeField]
	private UISprite m_CostIcon;
	[SerializeField]
	private UI_WealthColorEnable m_WealthColorEnable;
	[SerializeField]
	private GameObject m_FreeBuyObject;
	[SerializeField]
	private GameObject m_PaidBuyObject;
	[SerializeField]
	private GameObject m_BalloonTooltip;
	[SerializeField]
	private GameObject m_BuyPopup;
	[SerializeField]
	private TimeChecker m_TimeChecker;
	[SerializeField]
	private UILabel m_RestTimeLabel;

	private bool							m_bFreeBuy							= false;	//무료 뽑기 여버
	/// <summary>
	/// Free draws left: RECOVERY_LIMIT minus RECOVERY_COUNT, set to 0 when no bonus item is held
	/// and only one remains. E.g. limit 3, count 2 gives 1, and with no item held it becomes 0, so
	/// no countdown starts.
	/// </summary>
	private int								m_nRestFreeCount					= 0;
	/// <summary>
	/// Localized prefix for the countdown label, set by Refresh and read every frame by
	/// UpdateRestTimeLabel.
	/// </summary>
	private string							m_strRestTimeTooltip				= string.Empty;
	/// <summary>
	/// Costs the player lacks, rebuilt by each paid-path CheckValidBuy; MakePopup reads entries 0
	/// and 1 from it.
	/// </summary>
	private List<stEnoughWealthInfo>		m_listNotEnoughItemInfo				= new List<stEnoughWealthInfo>();
	/// <summary>
	/// Sum of every shortfall converted to crystals, compared against the player's cash item count.
	/// </summary>
	private int								m_nTotalReqCrystal					= 0;

	public override void Refresh()
	{
		if( m_GachaShopData == null )
			return;

		GachaShopTemplate shopTemplate = m_GachaShopData.GetGachaShopTemplate();
		if( shopTemplate == null )
			return;

		if( m_ItemIcon != null )
		{
			m_ItemIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo( shopTemplate.ITEM_ID, eItemInfoDataType.ICON );
		}

		if( m_ItemNameLabel != null )
		{
			m_ItemNameLabel.text = BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( shopTemplate.ITEM_ID, eItemInfoDataType.NAME ) );
		}

		//무료 뽑기에 대한 정보 세팅
		m_bFreeBuy = false;

		if(m_GachaShopData.HasBonusDailyTemplate() == true)		//무료 뽑기가 있다면
		{
			GachaShopBonusTemplate BonusTemplate = m_GachaShopData.GetGachaShopBounsTemplate();

			ItemInstanceInfo RecoveryInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(BonusTemplate.ITEM_ID);

			//만약 리커버리 정보들 마저 없다면 무료 뽑기를 제공하지 않는다.
			if(RecoveryInfo == null)
			{
				m_bFreeBuy = false;
				m_nRestFreeCount = 0;
				_RefreshTooltip();
				_RefreshBuyButton();
				return;
			}

			m_nRestFreeCount = BonusTemplate.RECOVERY_LIMIT - RecoveryInfo.RECOVERY_COUNT;			//남은 횟수

			int nBonusItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( BonusTemplate.ITEM_ID );

			// Holding at least one bonus item means a free draw is available now, so the countdown
			// label is hidden.
			if(nBonusItemCount > 0)
			{
				m_bFreeBuy = true;
				
				if(m_RestTimeLabel != null)
				{
					if(m_RestTimeLabel.gameObject.activeSelf != false)
						m_RestTimeLabel.gameObject.SetActive(false);
				}
			}
			else
			{
				// 아이템 미보유인데 무료가 1회남았을 경우 미리 차감해 놓는다
				if(!m_bFreeBuy && m_nRestFreeCount == 1)
				{
					m_nRestFreeCount = 0;
				}

				// Only with draws left does the countdown start, from the last recovery time over
				// the recovery period in ticks; e.g. RECOVERY_MIN 30 gives
				// TimeSpan.FromMinutes(30).Ticks = 18,000,000,000.
				if(m_nRestFreeCount > 0)
				{
					if(m_RestTimeLabel != null)
					{
						m_strRestTimeTooltip = BaseManager<StringTable>.Instance.GetString( m_GachaShopData.TOOLTIP_3 ); 
					}

					m_TimeChecker.SetTimeChecker( RecoveryInfo.RECOVERY_TIME, TimeSpan.FromMinutes( BonusTemplate.RECOVERY_MIN ).Ticks );
				}

				m_bFreeBuy = false;
			}
		}

		_RefreshTooltip();
		_RefreshBuyButton();
	}

	void Update()
	{
		if( m_GachaShopData == null )
			return;

		// Runs every frame, so the countdown text is rebuilt each frame while it is shown.
		UpdateRestTimeLabel();
	}

	void UpdateRestTimeLabel()
	{
		if( m_RestTimeLabel == null )
			return;

		// bUnActive gathers every reason to hide the label, and the block at the end hides it
		// once.
		bool bUnActive = false;
		if( m_GachaShopData == null || m_GachaShopData.HasBonusDailyTemplate() == false )
			bUnActive = true;
		if( m_TimeChecker == null )
			bUnActive = true;

		if( m_bFreeBuy == false && bUnActive == false )
		{
			int nBonusItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( m_GachaShopData.GetBonusItemID() );
			// A bonus item is now held, so Refresh switches to the free button; returning skips
			// drawing a countdown that no longer applies.
			if( nBonusItemCount > 0 )
			{
				Refresh();
				return;
			}

			if( m_nRestFreeCount > 0 )
			{
				if(m_RestTimeLabel != null)
				{
					string strRestTimeTooltip = string.Empty;

					TimeSpan SpanTime = m_TimeChecker.GetTimeSpan();
					// Negative seconds are clamped to 0, and only the Minutes and Seconds parts
					// are shown, e.g. 12 min 5 s gives "(12:05)" after the TOOLTIP_3 prefix.
					int nsecond = SpanTime.Seconds;
					if(nsecond < 0)
						nsecond = 0;

					strRestTimeTooltip = string.Format("({0}:{1:D2})", SpanTime.Minutes, nsecond);
					strRestTimeTooltip = StringUtils.Append(m_strRestTimeTooltip,strRestTimeTooltip);

					m_RestTimeLabel.text = strRestTimeTooltip;

					if(m_RestTimeLabel.gameObject.activeSelf != true)
						m_RestTimeLabel.gameObject.SetActive(true);
				}
			}
			else		//정보가 조작 당했거나, 데드타임으로 못 읽어 왔기에 무시
			{
				bUnActive = true;
			}
		}
		else
			bUnActive = true;

		if(bUnActive == true && m_RestTimeLabel != null)
		{
			if(m_RestTimeLabel.gameObject.activeSelf != false)
				m_RestTimeLabel.gameObject.SetActive(false);
		}
	}

	void _RefreshTooltip()
	{
		string tooltipStr = string.Empty;
		// Refresh calls this only after confirming the shop template exists; the bonus template
		// may still be null.
		GachaShopTemplate shopTemplate = m_GachaShopData.GetGachaShopTemplate();
		GachaShopBonusTemplate bonusTemplate = m_GachaShopData.GetGachaShopBounsTemplate();

		// Three cases: without a mission and without TOOLTIP_3 the plain TOOLTIP_1 is used;
		// without a mission but with a recovering bonus, TOOLTIP_1 gets the draws left and the
		// limit, e.g. 2 and 3; with a mission the text depends on its progress.
		if(string.IsNullOrEmpty(shopTemplate.MISSION_ID))
		{
			// 무료 뽑기 1일마다 1회
			if(string.IsNullOrEmpty(m_GachaShopData.TOOLTIP_3))
			{
				tooltipStr = BaseManager<StringTable>.Instance.GetString( m_GachaShopData.TOOLTIP_1 );
			}
			// 무료 뽑기 시간마다 1회
			else if(bonusTemplate != null && bonusTemplate.HasRecovery() == true)
			{
				tooltipStr = string.Format( BaseManager<StringTable>.Instance.GetString( m_GachaShopData.TOOLTIP_1 ), m_nRestFreeCount, bonusTemplate.RECOVERY_LIMIT );
			}
		}

		// 무료 뽑기 특정 미션 완료 시마다 1회
		else
		{
			MissionInstanceData missionData = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId( shopTemplate.MISSION_ID );
			if( missionData != null && missionData.MISSION_DATA != null )
			{
				// 미션 완료 시 툴팁 변경
				if(missionData.IsCurrentComplete() == true)
				{
					tooltipStr = BaseManager<StringTable>.Instance.GetString( m_GachaShopData.TOOLTIP_2 );
				}
				// 미션 진행 중
				else
				{
					// Count still needed, e.g. a requirement of 10 with COUNT 7 formats 3 into
					// TOOLTIP_1.
					int nReqCount = missionData.GetRequireCount() - missionData.COUNT;
					tooltipStr = string.Format( BaseManager<StringTable>.Instance.GetString( m_GachaShopData.TOOLTIP_1 ), nReqCount );
				}
			}
		}

		// 툴팁이 비어 있다면 풍선 숨기기
		if(string.IsNullOrEmpty(tooltipStr) == true)
		{
			if( m_BalloonTooltip != null )
				m_BalloonTooltip.SetActive( false );
		}
		else
		{
			if( m_BalloonTooltip != null )
				m_BalloonTooltip.SetActive( true );
			if( m_ItemTooltip != null )
			{
				// When the bonus recovers over time the text is cleared and the balloon hidden
				// again, so only entries without recovery show the built string here.
				if(bonusTemplate == null || bonusTemplate.HasRecovery() == false)
				{
					m_ItemTooltip.text = tooltipStr;
				}
				else
				{
					m_ItemTooltip.text = string.Empty;

					if( m_BalloonTooltip != null )
						m_BalloonTooltip.SetActive( false );
				}
			}
		}
	}

	void _RefreshBuyButton()
	{
		if( m_bFreeBuy == false )
		{
			if( m_FreeBuyObject != null )
				m_FreeBuyObject.SetActive( false );

			if( m_PaidBuyObject != null )
				m_PaidBuyObject.SetActive( true );

			// The paid button shows only the first cost entry (index 0), while CheckValidBuy
			// checks every entry.
			GachaShopTemplate shopTemplate = m_GachaShopData.GetGachaShopTemplate();
			if( shopTemplate != null )
			{
				if( m_CostIcon != null )
				{
					m_CostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo( shopTemplate.LIST_COST_ID[0], eItemInfoDataType.ICON );
				}

				if( m_CostLabel != null )
				{
					string color = string.Empty;

					int nCost = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( shopTemplate.LIST_COST_ID[0] );

					// "#,##0" groups thousands, e.g. 1500 becomes "X1,500" with the current
					// culture's separator.
					m_CostLabel.text = string.Format( "X{0}", shopTemplate.LIST_COST_COUNT[0].ToString( "#,##0" ) );

					if( string.IsNullOrEmpty( color ) == false )
					{
						Vector3 vColor = HavanaGlobal.GetVector3( color );
						m_CostLabel.color = new Color( vColor.x / 255, vColor.y / 255, vColor.z / 255 );
					}
				}

				if(m_WealthColorEnable != null)
				{
					m_WealthColorEnable.SetWealthItem( shopTemplate.LIST_COST_ID[0], shopTemplate.LIST_COST_COUNT[0], true );
					m_WealthColorEnable.Refresh();
				}
			}
		}
		else
		{
			if( m_FreeBuyObject != null )
				m_FreeBuyObject.SetActive( true );

			if( m_PaidBuyObject != null )
				m_PaidBuyObject.SetActive( false );
		}
	}

	#region Unity 버튼
	public override void OnCkickBuy()
	{
		if( m_GachaShopData == null )
			return;

		// The confirm popup gets the shop data and BuyItem as its OK callback, with the auto-buy
		// option as the parameter BuyItem reads back as arrParams[0].
		GameObject popupObj = BaseManager<PopupManager>.Instance.MakePopupObject( m_BuyPopup );
		if( popupObj == null )
			return;

		UI_GachaBuy_Popup_EventHandler popupHandler = popupObj.GetComponent<UI_GachaBuy_Popup_EventHandler>();
		if( popupHandler == null )
			return;

		popupHandler.GACHA_SHOP_DATA = m_GachaShopData;
		popupHandler.SetOkCallBack( BuyItem, BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY );
	}

	bool CheckValidBuy()
	{
		if( m_GachaShopData == null )
			return false;

		// The template is looked up by GACHA_TEMPLATE_ID through the template manager here, not
		// through GetGachaShopTemplate.
		GachaShopTemplate template = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate( m_GachaShopData.GACHA_TEMPLATE_ID );
		if( template == null )
			return false;

		// 슬롯 체크
		if( m_GachaShopData.CheckEnoughSlot( BaseManager<UserManager>.Instance.GetSelf().Item_Instance, BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex ) == false )
		{
			BaseManager<UIManager>.Instance.ShowItemSlotPopup();
			return false;
		}

		// A free draw skips the cost check entirely.
		if( m_bFreeBuy == false )
		{
			m_listNotEnoughItemInfo.Clear();
			m_nTotalReqCrystal = 0;
			// 재화가 충분한지 체크
			for( int i = 0; i < template.LIST_COST_ID.Count; i++ )
			{
				int nItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( template.LIST_COST_ID[i] );
				// E.g. a cost of 100 with 60 held records a shortfall of 40 and adds its crystal
				// conversion, with no rounding, to the total.
				if( nItemCount < template.LIST_COST_COUNT[i] )
				{
					stEnoughWealthInfo info;
					info					= new stEnoughWealthInfo();
					info.m_nItemID			= template.LIST_COST_ID[i];
					info.m_nReqCount		= template.LIST_COST_COUNT[i] - nItemCount;
					info.m_strItemName		= BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( template.LIST_COST_ID[i], eItemInfoDataType.NAME ) );
					m_listNotEnoughItemInfo.Add( info );

					m_nTotalReqCrystal		+= BaseManager<ItemManager>.Instance.GetConversionRatioCrystal( template.LIST_COST_ID[i], info.m_nReqCount, eRoundingType.OFF );
				}
			}

			// With any shortfall the buy passes only if auto-buy is on and the held crystals cover
			// the total.
			if( m_listNotEnoughItemInfo.Count > 0 )
			{
				if( BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY == true )
				{
					BaseItemTemplate cash = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH );
					if( m_nTotalReqCrystal > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( cash ) )
						return false;
				}
				else
					return false;
			}
		}

		return true;
	}

	void BuyCancel( GameObject UIObject, object[] arrParams = null )
	{
		if( PARENT.TouchDisableArea != null )
			PARENT.TouchDisableArea.SetActive( false );
	}

	void BuyItem( GameObject UIObject, object[] arrParams = null )
	{
		// On failure MakePopup explains why; the confirm popup is deleted in both outcomes.
		if( CheckValidBuy() == false )
		{
			MakePopup();
			BaseManager<PopupManager>.Instance.DeletePopupPrefab( UIObject );
			return;
		}

		BaseManager<PopupManager>.Instance.DeletePopupPrefab( UIObject );

		bool bUseWealth = false;
		if( arrParams != null && arrParams.Length > 0 )
		{
			// The first parameter must be a bool, as OnCkickBuy passes the auto-buy option there.
			bUseWealth = ( bool )arrParams[0];
		}

		// The reply is handled by OnReciveBuy, which is named here as a string, so renaming that
		// method breaks the reply.
		BaseManager<NetworkManager>.Instance.SendBuyShopUsebleItem( m_GachaShopData.m_strKey, bUseWealth, this, "OnReciveBuy" );
	}

	void AutoBuyWealth()
	{
		// Target of the shortfall message box's OK: it checks the crystals again and sends the
		// purchase with currency use forced on.
		BaseItemTemplate cash = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH );
		if( m_nTotalReqCrystal > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( cash ) )
		{
			BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject( cash.ItemTemplateID );
			return;
		}

		BaseManager<NetworkManager>.Instance.SendBuyShopUsebleItem( m_GachaShopData.m_strKey, true, this, "OnReciveBuy" );
	}
	#endregion

	void MakePopup()
	{
		// 크리스탈 부족
		BaseItemTemplate cash = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH );
		// With auto-buy on, a crystal shortfall takes priority and shows the not-enough popup for
		// the cash item instead of the message box.
		if( BaseManager<OptionManager>.Instance.GACHA_SHOP_WEALTH_AUTO_BUY == true && m_nTotalReqCrystal > BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( cash ) )
		{
			BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject( cash.ItemTemplateID );
			return;
		}

		if( m_listNotEnoughItemInfo.Count > 0 )
		{
			string strMessage = string.Empty;
			string strIconName = BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( cash, eItemInfoDataType.NAME ) );

			// The two-item format shows only the first two shortfalls; any further entries count
			// only in m_nTotalReqCrystal.
			if( m_listNotEnoughItemInfo.Count > 1 )
			{
				strMessage = string.Format( 
					BaseManager<StringTable>.Instance.GetString( BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strPopupTooltip_2 ),
					new object[] {
						m_listNotEnoughItemInfo[0].m_strItemName,
						m_listNotEnoughItemInfo[0].m_nReqCount,
						m_listNotEnoughItemInfo[1].m_strItemName,
						m_listNotEnoughItemInfo[1].m_nReqCount,
						strIconName,
						m_nTotalReqCrystal
					});
			}
			else
			{
				strMessage = string.Format( 
					BaseManager<StringTable>.Instance.GetString( BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strPopupTooltip_1 ),
					new object[] {
						m_listNotEnoughItemInfo[0].m_strItemName,
						m_listNotEnoughItemInfo[0].m_nReqCount,
						strIconName,
						m_nTotalReqCrystal,
						
					});
			}

			BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel
					(
						BaseManager<StringTable>.Instance.GetString( BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strPopupTitle ),
						strMessage,
						this,
						"AutoBuyWealth"
					);
		}
	}

	bool IsTutorial()
	{
		return UITutorialManager.IS_PLAYTING_TUTORIAL;
	}

	void OnReciveBuy( System.Object recvBody )
	{
		// On a failed result the touch blocker is released and nothing is refreshed.
		if( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult != ePacketResult.PACKET_RESULT_SUCCESSED )
		{
			if( PARENT != null && PARENT.TouchDisableArea != null )
				PARENT.TouchDisableArea.SetActive( false );

			return;
		}

		if( PARENT != null )
			PARENT.Refresh();

		// The touch blocker stays active while the gacha scene loads.
		if( PARENT != null && PARENT.TouchDisableArea != null )
			PARENT.TouchDisableArea.SetActive( true );

		BaseManager<GachaShopManager>.Instance.LastBuyGachaShopID = m_GachaShopData;

		//뽑기때 나오는 스카이 박스를 넣는다.
		BaseManager<UIManager>.Instance.GachaPrevSkyBoxMaterial = RenderSettings.skybox;

		AssetBundleLoadOperation sceneOperation = AssetBundleManager.LoadLevelAsync( "gacha", "Gacha", true );
		StartCoroutine( _SceneLoad( sceneOperation ) );

		Refresh();
	}

	IEnumerator _SceneLoad( AssetBundleLoadOperation sceneOperation )
	{
		if( sceneOperation == null )
			yield break;

		// The UI gate is closed for the duration of the scene load and reopened once it finishes.
		UIGateKeeper.Close( this );
		yield return sceneOperation;

		Gacha_EventHandler eventHandler = GameObject.FindObjectOfType<Gacha_EventHandler>();

		UIGateKeeper.Open( this );

		if( eventHandler != null )
		{
			eventHandler.EVENT_TYPE = eGachaEventType.GACHA;
			eventHandler.IsGachaShop = true;
			eventHandler.GachaEffectOn();

			if( eventHandler.ParticleStateChecker != null )
			{
				// Waits one frame at a time until the particle checker reports TimeCheck, then
				// starts the gacha; without a checker it starts at once.
				while( eventHandler.ParticleStateChecker.TimeCheck == false )
				{
					yield return null;
				}
			}

			eventHandler.GachaStart();
		}
		yield break;
	}
}
