/*
 * Fills a reward row's fixed set of slots from a list of reward packages and sets the row's
 * tooltip text. The row's owner calls RefreshToolTip and RefreshRewardItem once per row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_WorldBoss_RewardPopup_GridItem_EventHandler : BaseScrollItem
{
    [SerializeField]
    private UISprite m_RewardGradeIcon = null;
    [SerializeField]
    private UILabel m_RewardGradeTooltip = null;

    [SerializeField]
    private UI_PVP_RankingReward_GridItem_EventHandler[] m_arrRewardEventHandler = null;

    private string strRewardToolTip = string.Empty;

    public void Refresh()
    {
    }

    /// <summary>
    /// Every slot is hidden first, so a null or short list leaves the unused slots hidden.
    /// </summary>
    public void RefreshRewardItem(List<ItemPackageInfo> _listRewardPackage)
    {
        if(m_arrRewardEventHandler == null)
        {
            return;
        }
        for(int i = 0; i < m_arrRewardEventHandler.Length; i++)
        {
            if(m_arrRewardEventHandler[i] == null)
            {
                continue;
            }
            m_arrRewardEventHandler[i].SelfObject.SetActive(false);
        }

        if(_listRewardPackage == null)
        {
            return;
        }

        // index counts filled slots separately from i, because skipped experience packages and
        // merged duplicates take no slot.
        for(int i = 0, index = 0; i < _listRewardPackage.Count; i++)
        {
            if (_listRewardPackage[i].TYPE == eItemPackageType.E_ITEM_PACKAGE_EXP)
                continue;

            int itemID = Convert.ToInt32(_listRewardPackage[i].DATA_ID);
            BaseItemTemplate rewardItemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(itemID);
            if(rewardItemTemplate != null)
            {
                int itemCount = _listRewardPackage[i].MAX_COUNT;
                // An item equal to the one in the previous slot is merged into it. Packages item A
                // 100, item A 50 and item B 5 give slot 0 item A 150 and slot 1 item B 5. Only the
                // previous slot is checked, so repeats that are not adjacent take separate slots.
                if(index != 0 && m_arrRewardEventHandler[index - 1] != null && m_arrRewardEventHandler[index - 1].ITEM_TEMPLATE != null 
                    && m_arrRewardEventHandler[index - 1].ITEM_TEMPLATE.ItemTemplateID == rewardItemTemplate.ItemTemplateID)
                {
                    itemCount += m_arrRewardEventHandler[index - 1].currentCount;
                    m_arrRewardEventHandler[index - 1].SetItemCount(itemCount);
                    continue;
                }

                // Once all slots are filled, further new items are dropped, though repeats of the
                // last item still merge into its count.
                if(index == m_arrRewardEventHandler.Length)
                {
                    continue;
                }
                if(m_arrRewardEventHandler[index] == null)
                {
                    continue;
                }

                m_arrRewardEventHandler[index].SelfObject.SetActive(true);
                m_arrRewardEventHandler[index].ITEM_TEMPLATE = rewardItemTemplate;
                m_arrRewardEventHandler[index].SetClickInfo();
                m_arrRewardEventHandler[index].SetItemCount(itemCount);
                index++;
                
            }


        }
    }

    public void RefreshToolTip(string _tooltip)
    {
        if(m_RewardGradeTooltip != null)
        {
            m_RewardGradeTooltip.text = _tooltip;
        }
    }
}
