/*
 * Displays one reward cell: tooltip text chosen from the reward type and grade, an icon and count
 * from the first item of the post's package, and a tap that opens an item info popup. The reward
 * grid sets POST_ID, RewardType and RewardGrade and then calls Init. Cells without POST_ID are
 * pushed without Init and keep their prefab state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Emergence_Raid_Info_Reward_GridItem_EventHandler : BaseScrollItem
{
    [SerializeField]private UISprite m_RewardIcon;
    [SerializeField]private UISprite m_SoulStoneIcon;
    [SerializeField]private UILabel m_RewardCount;
    [SerializeField]private UILabel m_ToolTipLabel;
    private int nRewardItemID;
    private BaseItemTemplate RewardItemTemplate;
    /// <summary>
    /// A value of -1 means no grade was assigned. Init then skips the tooltip entirely.
    /// </summary>
    private int m_RewardGrade = -1;
    public eEmergenceRaid_RewardType RewardType { get; set; }
    public int RewardGrade
    {
        get { return m_RewardGrade; }
        set { m_RewardGrade = value; }
    }
    public string POST_ID { get; set; }
    private List<ItemPackageInfo> m_listRewardPakage = new List<ItemPackageInfo>();
    private UIMessage m_uiMessage = new UIMessage();
    private stUIItem m_stUIItem = new stUIItem();
    /// <summary>
    /// The tooltip and icon refreshes are independent, so a cell can get a tooltip even when its
    /// post lookup later fails.
    /// </summary>
    public override void Init()
    {
        if(m_RewardGrade != -1)
        {
            RefreshRewardTooltip();
        }

        if(!string.IsNullOrEmpty(POST_ID))
        {
            RefreshRewardIcon();
        }
    }

    private void RefreshRewardIcon()
    {
        PostTemplateData postTemplateData = BaseManager<PostTemplateManager>.Instance.GetEmergencePostTemplate(POST_ID);
        if (postTemplateData == null)
        {
            return;
        }

        // Only the first package entry is displayed, with what the post's draws of it give: the
        // post template's draw count times the entry's count.
        m_listRewardPakage = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(postTemplateData.DATA_ID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);

        if (m_listRewardPakage == null || m_listRewardPakage.Count <= 0)
        {
            return;
        }

        if (m_listRewardPakage[0] == null)
            return;

        // DATA_ID is converted to an int to look up the item template.
        nRewardItemID = Convert.ToInt32(m_listRewardPakage[0].DATA_ID);

        RewardItemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(nRewardItemID);
        if(RewardItemTemplate != null)
        {
            string strIconName = BaseManager<ItemManager>.Instance.GetItemInfo(RewardItemTemplate.ItemTemplateID, eItemInfoDataType.ICON);
            // Soul items use the soul stone sprite and hide the regular icon, and other items do
            // the reverse. Neither branch re-enables the sprite it does not use.
            if(RewardItemTemplate.ItemType == eItemTypeData.E_ITEM_TYPE_SOUL)
            {
                if(m_RewardIcon != null)
                {
                    m_RewardIcon.enabled = false;
                }

                if(m_SoulStoneIcon != null)
                {
                    m_SoulStoneIcon.spriteName = strIconName;
                }
            }
            else
            {
                if(m_RewardIcon != null)
                {
                    m_RewardIcon.spriteName = strIconName;
                }

                if(m_SoulStoneIcon != null)
                {
                    m_SoulStoneIcon.enabled = false;
                }
            }

            if(m_RewardCount != null)
            {
                // For example, a DATA_ID_COUNT of 2 and a MIN_COUNT of 5 display "x10".
                m_RewardCount.text = string.Format("x{0}", postTemplateData.DATA_ID_COUNT * m_listRewardPakage[0].MIN_COUNT);
            }
        }
    }

    private void RefreshRewardTooltip()
    {
        string strKey = string.Empty;
        // A discoverer reward only gets its tooltip when its grade is 0, which is what the info
        // popup assigns.
        if(RewardType == eEmergenceRaid_RewardType.DiscovererReward)
        {
            if(RewardGrade != 0)
            {
                return;
            }
            // Like the rank keys, this key is resolved once through GetString below.
            strKey = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.DISCOVERER_REWARD_TOOLTIP;
        }
        else
        {
            
            // Rank grades 1 to 3 map to their own keys. Grade 4 uses the RANK_LIMIT_10 key.
            switch(RewardGrade)
            {
                case 1:
                    strKey = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.RANK_LIMIT_1_REWARD_TOOLTIP;
                    break;
                case 2:
                    strKey = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.RANK_LIMIT_2_REWARD_TOOLTIP;
                    break;
                case 3:
                    strKey = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.RANK_LIMIT_3_REWARD_TOOLTIP;
                    break;
                case 4:
                    strKey = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.RANK_LIMIT_10_REWARD_TOOLTIP;
                    break;
            }
        }

        if(m_ToolTipLabel != null)
        {
             m_ToolTipLabel.text = BaseManager<StringTable>.Instance.GetString(strKey);
        }
    }

    public void OnClickRewardItemInfo()
    {
        // With no item template resolved, because the post, package or template was missing, a tap
        // does nothing.
        if(RewardItemTemplate == null)
        {
            return;
        }

        // The same message and item struct objects are reused across taps, refilled each time with
        // the current template.
        m_stUIItem.m_itemTemplate = RewardItemTemplate;
        m_uiMessage.SetUpItem(m_stUIItem);
        BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Popup_Goods_Item_Info, m_uiMessage);
    }

}
