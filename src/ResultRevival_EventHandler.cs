/*
 * Fills the defeat revival popup and records whether the player can pay for a revival. Show writes
 * the cost item's icon, the player's holdings and the revival counts into the labels. It stores
 * the held count and a not-enough flag, then activates the object. IsNotEnoughCost and
 * GetCostCount return those stored values, so they reflect only the most recent Show. When
 * repeat-battle data exists for the stage, Show also ends that repeat run as a defeat.
 */
using UnityEngine;
using System;

//===============================================================================================================================
/// <summary>
/// 패배 시 구조 대상 팝업 UI Event Handler
/// </summary>
public class ResultRevival_EventHandler : MonoBehaviour
{
	[SerializeField] private UISprite m_CostIcon;		// 필요 비용 Icon
	[SerializeField] private UILabel m_CostLabel;		// 보유 비용량

	[SerializeField]
	private UILabel m_RestRevivalCountLabel;			// 남은 회수 값 Label
	[SerializeField]
	private UIButton m_RevivalButton;					// 부활 버튼
	[SerializeField] private UILabel m_MessageLabel;	// 부활 메시지

	//-----------------------------------------------------------------------------------------------------------------------------
	private bool m_IsNotEnoughCost;						// 보유량 부족
	/// <summary>
	/// Show fills this from GetItemCount(nCostItemID), so it holds the amount owned, not the amount
	/// a revival needs. m_IsNotEnoughCost is true when it is below nCostItemCount, e.g. 2 owned
	/// against 3 needed.
	/// </summary>
	private int m_CostCount;							// 사용하는 재화 양
	//-----------------------------------------------------------------------------------------------------------------------------

	//-------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Show()
	/// </summary>
	public void Show( int nCostItemID, int nCostItemCount, int nRevivalCount, int nRevivalTotalCount, eStageTemplateTypeData stageType )
	{		
		// 네트워크 설정
		NetworkManager networkMgr = BaseManager<NetworkManager>.Instance;
		networkMgr		.IsOKDisPopup = true;

		// 스킬 쿨타임
		BaseManager<SkillManager>.Instance.m_bSkillCoolTimeUseMode_System ++ ;

		// 보유 재화 정보
		BaseItemTemplate item_temp = BaseManager<ItemManager>.Instance.GetItemTemplate(nCostItemID);
		// An unknown item ID skips this block. The icon and owned-amount label then keep whatever
		// an earlier Show wrote.
		if( item_temp != null )
		{
			m_CostIcon.spriteName			= BaseManager<ItemManager>.Instance.GetItemInfo(item_temp, eItemInfoDataType.ICON);

			int nCost						= BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(item_temp.ItemSubType);
			// Formats with group separators, e.g. 12345 as "12,345" and 0 as "0".
			m_CostLabel.text				= nCost.ToString("#,##0");
		}

		// 부활 횟수
		if(m_RestRevivalCountLabel != null)
		{
			string sRestRevivalCountText	= HavanaString.GetCommonString(eHavanaStringKey.STRING_REVIVAL_POPUP_TOOLTIP_2);
			// The template's {0} receives the current revival count and {1} the total, e.g. 1 and
			// 3.
			m_RestRevivalCountLabel.text	= string.Format(sRestRevivalCountText, nRevivalCount, nRevivalTotalCount);
		}

		// 사용량
		m_CostCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(nCostItemID);

		// 재화가 부족
		if (m_CostCount < nCostItemCount)
			m_IsNotEnoughCost = true;
		else
			m_IsNotEnoughCost = false;

		//-----------------------------------------------------------------------------------------------------
		// Text
		if(m_MessageLabel != null)
		{			
			string sMessageText	= HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_REVIVAL_MESSAGE);
			// The '$' marker in the message is replaced by the required count, not the held
			// amount.
			string sMessageText2 = StringUtils.Replace(sMessageText, '$', nCostItemCount.ToString());
			m_MessageLabel.text	= sMessageText2;
		}
		//-----------------------------------------------------------------------------------------------------
		
		gameObject.SetActive(true);

		if (RepeatBattle.IsRepeatBattle_existInfo(stageType))
		{
			// ShowExitUI runs before FlushRepeatData, so the exit UI is raised while the stage's
			// repeat data still exists.
			RepeatBattle.ShowExitUI(stageType, eRepeatExitReason.BATTLE_DEFEATED);
			RepeatBattle.FlushRepeatData(stageType);
		}
	}

	//-------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Hide()
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	//-------------------------------------------------------------------------------------------------------------
	public bool IsNotEnoughCost()
	{
		// Reflects the comparison made in the latest Show; it is false before any Show has run.
		return m_IsNotEnoughCost;
	}

	//-------------------------------------------------------------------------------------------------------------
	public int GetCostCount()
	{
		return m_CostCount;
	}
}
