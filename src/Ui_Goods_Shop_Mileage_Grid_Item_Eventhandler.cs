/*
 * Mileage shop grid cell that shows one mission level's reward. The caller sets the mission
 * instance and level; Init then looks up the shop template, caches the required and current
 * counts, and calls Refresh. Refresh draws the name, icon, progress and button state: a passed
 * level hides the button, otherwise the button reads as claimable or insufficient. A click
 * forwards the shop data, mission and level to the callback from SetClickFunc, but only at or
 * above the mission's current level.
 */
using UnityEngine;

public class Ui_Goods_Shop_Mileage_Grid_Item_Eventhandler : BaseShopGridItem 
{
	public delegate void ClickFunc (ShopInstanceData _ShopInstanceData, MissionInstanceData _missionInstanceData, int nGridLevel = 0);
    
	[SerializeField] UILabel	m_ItemName;
	[SerializeField] UISprite	m_ItemIcon;
	[SerializeField] UILabel	m_MissionValueLabel;
	[SerializeField] UILabel	m_ButtonLabel;
	[SerializeField] GameObject	m_ButtonObject;

	MissionInstanceData			m_MissionInstanceData = null;
	ShopTemplateData			m_ShopTemplateData;
	ClickFunc 					m_ClickFunc;
	int							m_nLevel = 0;
	int							m_nRequirCount = 0;
	int							m_nCurrentCount = 0;
	stMissionData 				m_MissionData;

	public MissionInstanceData MissionInstanceData
	{
		get{ return m_MissionInstanceData; }
		set{ m_MissionInstanceData = value; }
	}

	public int Mission_Level
	{
		get{ return m_nLevel; }
		set{ m_nLevel = value; }
	}

	public override void Init ()
	{
		// The mission instance must be set before Init; without it, the cell keeps whatever it
		// showed before.
		if (null == m_MissionInstanceData)
			return;

		m_ShopTemplateData = BaseManager<ShopTemplateManager> .Instance.GetShopTemplateData (m_ShopInstanceData.TEMPLATE_ID);

		// 요구수량은 고정이 아니다
		m_nRequirCount = m_MissionInstanceData.GetRequireCountByLevel(m_nLevel);
		m_nCurrentCount = m_MissionInstanceData.COUNT;
		
		Refresh ();
	}

	protected override void Refresh ()
	{
		if (null == m_MissionInstanceData || null == m_ShopTemplateData)
		{
			return;
		}

		stMissionData _MissionData = stMissionData.Empty;
		m_MissionInstanceData.MISSION_DATA.GetMissionData (m_nLevel, ref _MissionData);

		bool bGetReward = false;

		// A level below the mission's current LEVEL counts as rewarded; with LEVEL 3, a cell for
		// level 2 shows as claimed while level 3 does not.
		if (m_MissionInstanceData.LEVEL > m_nLevel)
		{
			bGetReward = true;

			// 업적은 완료상태에서 가장큰 레벨을 못 받은 경우 아직 미달성을 보여준다
			if (m_nLevel == m_MissionInstanceData.MISSION_DATA.MAX_LEVEL)
			{
				if (m_MissionInstanceData.COMPLETE != 1 )
				{
					bGetReward = false;
				}
			}
		}
		
		string strIconName = m_ShopTemplateData.ICON_NAME;
		string strItemName = m_ShopTemplateData.ITEM_NAME;
		

		if (null != m_ItemName )
		{
			m_ItemName.text = BaseManager<StringTable>.Instance.GetString(strItemName) ;
		}

		if (null != m_ItemIcon)
		{
			m_ItemIcon.spriteName = strIconName; 
		}

		if (null != m_MissionValueLabel)
		{

			if (bGetReward)
			{
				if (null != m_ButtonLabel)
				{
					m_ButtonLabel.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_284);
				}
				if (null != m_ButtonObject)
				{
					m_ButtonObject.SetActive ( false );
				}
				m_MissionValueLabel.text = string.Empty;
			}
			else
			{
				if (null != m_ButtonObject)
				{
					m_ButtonObject.SetActive ( true );
				}
				// 현재 미션 레벨이 본인 레벨이면 보상 받을수 있는 조건을 체크한다.
				string strButtonLabel = string.Empty;
				// Only the cell at the mission's current level compares progress with the
				// requirement; higher levels always show the insufficient label.
				if ( m_nLevel == m_MissionInstanceData.LEVEL )
				{
					// This check uses GetRequireCount, not the per-level count cached in Init,
					// while the progress text below uses the cached values.
					int nRequireCount = m_MissionInstanceData.GetRequireCount();
					if(nRequireCount > m_MissionInstanceData.COUNT)
					{
						//부족
						strButtonLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_887);
					}
					else
					{
						//  받기 문자 677
						strButtonLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_677);
					}
				}
				else
				{
					//  부족 페널티 기본처리 887
					strButtonLabel = HavanaString.GetCommonString(eHavanaStringKey.STRING_TEMP_887);
				}
				
				if (null != m_ButtonLabel)
				{
					m_ButtonLabel.text = strButtonLabel;
				}

				// Shows the cached counts with digit grouping, so 1500 of 3000 reads "(1,500 /
				// 3,000)" where the culture groups with commas.
				m_MissionValueLabel.text = string.Format("({0:#,##0} / {1:#,##0})", m_nCurrentCount, m_nRequirCount);
			}
		}
	}

	public void SetClickFunc(ClickFunc _ClickFunc)
	{
		m_ClickFunc = _ClickFunc;
	}

	public void OnClickMissionReward()
	{
		// Levels below the mission's current level do not fire the callback; only the current
		// level or higher passes through.
		if (m_nLevel < m_MissionInstanceData.LEVEL)
			return;


		if (null != m_ClickFunc)
		{
			m_ClickFunc.Invoke (m_ShopInstanceData, m_MissionInstanceData, m_nLevel);
		}
	}
}
