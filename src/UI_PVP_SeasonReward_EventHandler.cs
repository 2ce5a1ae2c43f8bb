/*
 * Shows the previous season's arena result and its reward items in a popup. Init turns the
 * previous score and ranking into a grade through the ranking data. That grade supplies the league
 * name, tier name and emblem, and also the reward package whose item entries fill the grid. Init
 * also clears SeasonRewardExists, the flag the right view checks before opening this popup.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class UI_PVP_SeasonReward_EventHandler : CacheObject
{
	[SerializeField]
	private ScrollGridView		m_Grid;
	[SerializeField]
	private GameObject          m_Reward_GridItem;
	[SerializeField]
	private UILabel				m_Tooltip_1_Label;
	[SerializeField]
	private UILabel				m_Tooltip_2_Label;
	[SerializeField]
	private UISprite			m_TierSprite;

	private	string				strRewardPakageID = string.Empty;
	/// <summary>
	/// Starts empty, so _Refresh draws an empty grid when no ranking data info is found.
	/// </summary>
	private List<ItemPackageInfo> m_listRewardPakage = new List<ItemPackageInfo>();

	private string				m_strLeagueName = string.Empty;
	private string				m_strTireName = string.Empty;
	private string				m_strTireSpriteName = string.Empty;

	// 이전 시즌 정보
	private float				m_fPrevArenaScore;
	private int					m_nPrevRanking;
	private int					m_nPrevArenaGrade;
	private ArenaRankingData	m_ArenaRankingData;
	private ArenaRankingDataInfo m_ArenaRankingDataInfo;

	// 기본 세팅
	private ArenaScoreDataInfo	m_ArenaDataInfo;
	private ArenaIconInfo		m_SelfArenaIconInfo;

	public void	Init()
	{
		m_fPrevArenaScore			= BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaData.PrevSeasonArenaScore;
		m_nPrevRanking				= BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaData.PrevSeasonRanking;
		m_ArenaRankingData			= BaseManager<ContentsTemplateManager>.Instance.GetArenaRankingData();
		m_ArenaDataInfo				= BaseManager<ArenaTemplateManager>.Instance.ScoreData;

		if(m_ArenaRankingData != null)
		{
			// One grade, derived from both score and rank, keys both the icon lookup and the
			// ranking info that supplies the package ID.
			m_nPrevArenaGrade		= m_ArenaRankingData.GetArenaGrade(m_fPrevArenaScore, m_nPrevRanking);
			m_ArenaRankingDataInfo	= m_ArenaRankingData.GetRankingDataInfo(m_nPrevArenaGrade);

			if(m_ArenaDataInfo != null)
			{
				m_SelfArenaIconInfo		= m_ArenaDataInfo.GetIconInfo(m_nPrevArenaGrade);
			}

			// When no icon info is found, the names and emblem stay empty strings, and the labels
			// and sprite are set to blanks.
			if(m_SelfArenaIconInfo != null)
			{
				string strLeagueName	= BaseManager<StringTable>.Instance.GetString(m_SelfArenaIconInfo.strLeague_Name);
				m_strLeagueName			= strLeagueName;

				string strTireName		= BaseManager<StringTable>.Instance.GetString(m_SelfArenaIconInfo.strLeague_Tier_Name);
				m_strTireName			= strTireName;

				m_strTireSpriteName		= m_SelfArenaIconInfo.strEmblemImage;
			}
		}

		if(m_ArenaRankingDataInfo != null)
		{
			strRewardPakageID = m_ArenaRankingDataInfo.PACKAGE_ID;
			m_listRewardPakage = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(strRewardPakageID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
		}

		BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.ArenaData.SeasonRewardExists = false;
		this._Refresh();
		this._RefreshLabel();
	}

	private void RecvConfirm(System.Object body)
	{
		// On success the grid and labels are redrawn; on failure the popup closes.
		if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess == true)
		{	// 성공하면 일단 1회 새로고침
			this._Refresh();
			this._RefreshLabel();
		}
		else
		{	// 실패하면 일단 창을 닫아 버리자
			this.OnClickOKButton();
		}
	}

	private void	_Refresh()
	{
		if(m_Grid == null) return;

		if(m_listRewardPakage == null)
		{
			return;
		}

		m_Grid.ClearData(true, false);
		// After ClearData, every remaining child is destroyed so no item from an earlier draw
		// survives.
		NGUITools.DestroyChildren(this.m_Grid.transform);
		
		for(int i = 0; i < this.m_listRewardPakage.Count; ++i)
		{
			if(this.m_listRewardPakage[i] == null) continue;
			if(this.m_listRewardPakage[i].TYPE != eItemPackageType.E_ITEM_PACKAGE_ITEM) continue;	// 아이템이 아닌 경우

			int ItemID									= HavanaGlobal.GetInteger(this.m_listRewardPakage[i].DATA_ID);
			BaseItemTemplate ItemTemplate				= BaseManager<ItemManager>.Instance.GetItemTemplate(ItemID);

			GameObject NewObject = NGUITools.AddChild(this.m_Grid.gameObject, this.m_Reward_GridItem);

			// 아이템 템플릿이 없는 경우
			if(ItemTemplate == null || NewObject == null) continue;

			UI_PVP_RankingReward_GridItem_EventHandler NewItem = NewObject.GetComponent<UI_PVP_RankingReward_GridItem_EventHandler>();
			if(NewItem != null)
			{
				NewItem.ITEM_TEMPLATE = ItemTemplate;
				NewItem.SetItemCount(this.m_listRewardPakage[i].MAX_COUNT);
			}
			
			m_Grid.PushBack(NewItem);
		}

		if(this.m_TierSprite != null)
		{
			this.m_TierSprite.spriteName = this.m_strTireSpriteName;
		}
		
		m_Grid.Reposition();
	}

	private void	_RefreshLabel()
	{
		string tooltip1	= BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.REWARD_POPUP_TOOLTIP_1;
		string tooltip2	= BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.REWARD_POPUP_TOOLTIP_2;

		// Subtracting 0.49 before rounding drops the fraction in most cases: 1234.6 becomes
		// 1234.11 and shows 1234. Only a fraction of about 0.99 or more rounds up.
		string score	= Mathf.RoundToInt(m_fPrevArenaScore - 0.490f).ToString();

		if(m_Tooltip_1_Label != null)
			m_Tooltip_1_Label.text = string.Format(BaseManager<StringTable>.Instance.GetString(tooltip1), score, m_strLeagueName, m_strTireName);
		if(m_Tooltip_2_Label != null)
			m_Tooltip_2_Label.text = BaseManager<StringTable>.Instance.GetString(tooltip2);
	}

	// 해당 윈도우를 닫자.
	public void OnClickOKButton()
	{
		// Destroys this object's parent, which removes the whole popup.
		GameObject.Destroy(this.SelfTransform.parent.gameObject);
	}
}
