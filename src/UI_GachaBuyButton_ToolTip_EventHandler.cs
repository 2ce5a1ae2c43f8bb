/*
 * Shows a gacha draw's cost and tooltip, with no buy logic. Init stores the shop data, clears the
 * balloon and labels, and calls Refresh when the data is non-null. Refresh decides from the daily
 * bonus item whether the draw is free and sets up the recovery timer, then redraws the tooltip and
 * the cost label, which reads "Free" for a free draw. Update keeps the countdown label current
 * every frame and calls Refresh again once a bonus item is owned.
 */
using UnityEngine;
using System;

public class UI_GachaBuyButton_ToolTip_EventHandler : CacheObject
{
	[SerializeField]	UILabel		m_CostLabel;
	[SerializeField]	UISprite	m_CostSprite;

	[Header("[ToolTip]")]
	[SerializeField] 	GameObject	m_BalloonTooltip;
	[SerializeField] 	UILabel		m_ItemTooltip;

	[SerializeField] 	TimeChecker	m_TimeChecker;

	[SerializeField] 	UILabel		m_RestTimeLabel;

	[Header("[MainCost WealthColorEnable]")]
	[SerializeField]	UI_WealthColorEnable	[] m_arrWealthColorEnable;

	/// <summary>
	/// Set only through Init. Every refresh path returns early while it is null.
	/// </summary>
	private GachaShopData	m_GachaShopData = null;
	//보너스 일일 버튼이 무료인가?
	bool 		m_bFreeBuy = false;
	//무료 버튼일때 텍스트 때문에
	string		m_strRestTimeTooltip = string.Empty;

	/// <summary>
	/// _Init runs before the null check, so a null argument still leaves the labels cleared and the
	/// balloon hidden.
	/// </summary>
	public void Init( GachaShopData _GachaShopData )
	{
		m_GachaShopData = _GachaShopData;

		_Init();

		if( m_GachaShopData == null )
		{
			return ;
		}

		Refresh();
	}

	void _Init()
	{
		if ( m_BalloonTooltip != null )
		{
			m_BalloonTooltip.SetActive( false );
		}
		//툴팁
		if ( m_ItemTooltip != null )
		{
			m_ItemTooltip.text = string.Empty;
		}
		if ( m_RestTimeLabel != null )
		{
			m_RestTimeLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Has an empty body, so calling it redraws nothing.
	/// </summary>
	public void SimpleRefresh()
	{
	}
	
	/// <summary>
	/// Owning one or more bonus items makes the draw free. With none, the TOOLTIP_3 text and the
	/// timer are prepared for UpdateRestTimeLabel. The helpers run last because _RefreshBuyButton
	/// reads m_bFreeBuy.
	/// </summary>
	void Refresh()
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

		m_bFreeBuy = false;
		if( m_GachaShopData.HasBonusDailyTemplate() == true )
		{
			GachaShopBonusTemplate GachaShopBounsTemplate = m_GachaShopData.GetGachaShopBounsTemplate();
			//아이템으로 가지고 있는점
			int nBonusItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount( GachaShopBounsTemplate.ITEM_ID );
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

				long RECOVERY_TIME = 0;
				ItemInstanceInfo ItemInstanceInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem( GachaShopBounsTemplate.ITEM_ID );
				if( ItemInstanceInfo != null )
				{
					RECOVERY_TIME = ItemInstanceInfo.RECOVERY_TIME;
				}

				if ( m_TimeChecker != null )
				{
					// Recovery period in ticks: 30 minutes gives 18,000,000,000.
					m_TimeChecker.SetTimeChecker( RECOVERY_TIME, System.TimeSpan.FromMinutes( GachaShopBounsTemplate.RECOVERY_MIN ).Ticks );
				}
				m_bFreeBuy = false;
			}
		}
		else
		{
			if ( m_RestTimeLabel != null )
			{
				m_RestTimeLabel.gameObject.SetActive( false );
			}
		}

		_RefreshTooltip();
		_RefreshBuyButton();
	}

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
	/// Formats the countdown as "(h:mm)" from the Hours component, or as "(m:ss)" under an hour, so
	/// 2 min 9 s gives "(2:09)". The TOOLTIP_3 text goes in front. If a bonus item appears, it
	/// calls Refresh and returns.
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

						RestTimeLabelText = StringUtils.Append( m_strRestTimeTooltip, RestTimeLabelText );

						m_RestTimeLabel.text = RestTimeLabelText;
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
	/// When the mission ID is set but the player has no matching mission, the text stays empty and
	/// the balloon is hidden. Otherwise a completed mission shows TOOLTIP_2, and an unfinished one
	/// shows TOOLTIP_1 with the remaining count.
	/// </summary>
	void _RefreshTooltip()
	{
		string strToolTip = string.Empty;

		GachaShopTemplate	_GachaShopTemplate		= m_GachaShopData.GetGachaShopTemplate();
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
					strToolTip = string.Format( BaseManager<StringTable>.Instance.GetString( m_GachaShopData.TOOLTIP_1 ), nRequireCount );
				}
			}
		}
		else
		{
			//다른 툴 팁을 보여준다
			strToolTip	= BaseManager<StringTable>.Instance.GetString( m_GachaShopData.TOOLTIP_1 );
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
	/// The first cost entry's icon is set for free and paid draws alike. The label then shows "x
	/// 1,500" for a paid cost of 1500, formatted with "#,##0", or "Free" for a free draw.
	/// </summary>
	void _RefreshBuyButton()
	{
		//코스트 셋팅
  		GachaShopTemplate GachaShopTemplate = m_GachaShopData.GetGachaShopTemplate();
		if ( GachaShopTemplate != null )
		{
			//코스트 아이콘 셋팅
			if ( m_CostSprite != null )
			{	//일단 메인트케인 하나만 있다고 가정하자.
				m_CostSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo( GachaShopTemplate.LIST_COST_ID[0], eItemInfoDataType.ICON );
			}

			if( m_bFreeBuy == false )
			{
				//코스트 비용 셋팅							
				if ( m_CostLabel != null )
				{
					m_CostLabel.text = StringUtils.Append( "x " + GachaShopTemplate.LIST_COST_COUNT[0].ToString("#,##0") );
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
			else
			{
				if ( m_CostLabel != null )
				{
					//"Free"
					m_CostLabel.text = "Free";
				}
			}
		}
	}
}
