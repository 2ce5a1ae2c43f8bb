/*
 * Builds one row of the ranking reward list for a single arena grade. Refresh looks up that
 * grade's ranking entry and shows its flag, emblem, league name, score threshold and optional rank
 * threshold. It then rebuilds the reward grid from the item package named by that entry, adding
 * grid items for its item-type entries. Finally it widens a background to fit the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_PVP_RankingRewardInfo_EventHandler : BaseScrollItem
{

	#region public Variable

    #endregion

    #region private Variable
    [SerializeField]
    UISprite m_FlagSprite;

    [SerializeField]
    UISprite m_EmblemSprite;

    [SerializeField]
    UILabel m_LegaueName;

    [SerializeField]
    ScrollGridView m_Grid;

    [SerializeField]
    GameObject m_Reward_GridItem;

    [SerializeField]
    UISprite SizeChangeBack;

    [SerializeField]
    UILabel m_ArenaScoreLabel;

    [SerializeField]
    GameObject m_LimitRankObject;

    [SerializeField]
    UILabel m_LimitRankLabel;

    ArenaIconInfo m_IconInfo = null;
    /// <summary>
    /// Replaced on each Refresh by the package list for the current grade.
    /// </summary>
    List<ItemPackageInfo> m_listRewardPakage = new List<ItemPackageInfo>();
    
    #endregion


    #region Function
    // 초기화
    public void Refresh(ArenaIconInfo _IconInfo)
    {
        // Stored before any checks, so the icon info is kept even when the method returns early.
        m_IconInfo = _IconInfo;

        ArenaRankingData arenaRankingData = BaseManager<ContentsTemplateManager>.Instance.GetArenaRankingData();
        // This check and the next two return before anything on screen changes, leaving the row as
        // it was.
        if (arenaRankingData == null)
        {
            return;
        }

        if (m_IconInfo == null)
        {
            return;
        }

        ArenaRankingDataInfo rankingDataInfo = arenaRankingData.GetRankingDataInfo(m_IconInfo.nArenaGrade);

        if (m_Reward_GridItem == null)
        {
            return;
        }

        if (m_FlagSprite != null)
        {
            // Unlike the league name, the flag and emblem sprite names are also passed through the
            // string table before use.
            m_FlagSprite.spriteName = BaseManager<StringTable>.Instance.GetString(m_IconInfo.strFlagImage);
        }

        if (m_EmblemSprite != null)
        {
            m_EmblemSprite.spriteName = BaseManager<StringTable>.Instance.GetString(m_IconInfo.strEmblemImage);
        }

        if (m_LegaueName != null)
        {
            m_LegaueName.text = BaseManager<StringTable>.Instance.GetString(m_IconInfo.strLeague_Name);
        }

        if (m_ArenaScoreLabel != null)
        {
            // The score threshold uses thousands separators; for example, 12500 shows "12,500".
            m_ArenaScoreLabel.text = rankingDataInfo.SCORE_LIMIT.ToString("#,##0");
        }

        int nLimitRank = rankingDataInfo.RANK_LIMIT;

        // A rank limit of 0 hides the rank threshold object entirely.
        if (nLimitRank == 0)
        {
            if (m_LimitRankObject != null)
            {
                m_LimitRankObject.SetActive(false);
            }
        }
        else
        {
            string strLimitRank = string.Empty;

            // The top tier gets the plain specific-rank tooltip and every other grade gets the
            // "over" variant, each appended to the number. A limit of 100, for example, shows
            // "100" followed by that tooltip text.
            if (m_IconInfo.nArenaGrade == arenaRankingData.GetMaxTierLevel())
            {
                // 마스터일때
                strLimitRank = StringUtils.Append(nLimitRank.ToString(), BaseManager<StringTable>.Instance.GetString(BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.SPECIFIC_RANK_TOOLTIP));
            }
            else
            {
                strLimitRank = StringUtils.Append(nLimitRank.ToString(), BaseManager<StringTable>.Instance.GetString(BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.SPECIFIC_RANK_OVER_TOOLTIP));
            }

            if (m_LimitRankObject != null)
            {
                m_LimitRankObject.SetActive(true);
            }
            if (m_LimitRankLabel != null)
            {
                m_LimitRankLabel.text = strLimitRank;
            }
        }

        string strPackageID = rankingDataInfo.PACKAGE_ID;
        m_listRewardPakage = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(strPackageID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
        // A null package list returns before the grid is cleared, so the previous rewards stay
        // visible.
        if (m_listRewardPakage == null)
        {
            return;
        }
        
        // Clears old reward objects before adding new ones, so repeated refreshes do not stack
        // items.
        NGUITools.DestroyChildren(m_Grid.transform);

        for (int i = 0; i < m_listRewardPakage.Count; ++i)
        {
            if (m_listRewardPakage[i] == null)
            {
                continue;
            }

            // Only plain item entries become grid items; entries of other package types are
            // skipped.
            if (m_listRewardPakage[i].TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM)
            {
                // DATA_ID is turned into the numeric template id used for the item lookup.
                int nID = HavanaGlobal.GetInteger(m_listRewardPakage[i].DATA_ID);

                BaseItemTemplate rewardTemplateData = BaseManager<ItemManager>.Instance.GetItemTemplate(nID);
                GameObject RewardGridItem = NGUITools.AddChild(m_Grid.gameObject, m_Reward_GridItem);
                if (rewardTemplateData != null)
                {
                    if (RewardGridItem != null)
                    {
                        UI_PVP_RankingReward_GridItem_EventHandler rewarditem_Handler = RewardGridItem.GetComponent<UI_PVP_RankingReward_GridItem_EventHandler>();
                        if (rewarditem_Handler != null)
                        {
                            rewarditem_Handler.ITEM_TEMPLATE = rewardTemplateData;
                            // The package entry's MAX_COUNT is what the item shows as its count.
                            rewarditem_Handler.SetItemCount(m_listRewardPakage[i].MAX_COUNT);
                            rewarditem_Handler.SetClickInfo();
                        }
                        m_Grid.PushBack(rewarditem_Handler);
                    }
                }
            }
        }

        m_Grid.Reposition();

        if (SizeChangeBack != null)
        {
            // The background width is the truncated cell width times the child count. For example,
            // a cell width of 95.5 with 3 children gives 95 × 3 = 285.
            SizeChangeBack.width = (int)m_Grid.cellWidth * m_Grid.GetChildList().Count;
        }
    }

    #endregion

}
