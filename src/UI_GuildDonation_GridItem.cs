/*
 * Renders one guild donation option and sends the donation request. Refresh clears all six icon
 * and amount widgets, then shows the first reward item, the guild experience reward and the item
 * cost from the bound GuildDonateTemplate. When the first reward is the guild crystal item, its
 * amount is raised by the guild's crystal bonus skill. OnClickDonate asks ClientGuildManager to
 * donate by template code. On success the row shows a popup, redraws itself and then calls the
 * callback passed to SetData.
 */
using System;
using UnityEngine;

public class Ui_GuildDonation_GridItem : BaseScrollItem
{
    [SerializeField] UISprite m_Reward_1_Icon;
    [SerializeField] UILabel m_Reward_1_Amount;
    [SerializeField] UISprite m_Reward_2_Icon;
    [SerializeField] UILabel m_Reward_2_Amount;
    [SerializeField] UISprite m_Cost_Icon;
    [SerializeField] UILabel m_Cost_Amount;
    GuildDonateTemplate m_DonateData;
    Action m_OnResultCB;

    public void SetData(GuildDonateTemplate dataTemplate, Action onReceiveResultCB)
    {
        m_DonateData = dataTemplate;
        m_OnResultCB = onReceiveResultCB;
    }

    void InitUI()
    {
        if (null != m_Reward_1_Icon)
        {
            m_Reward_1_Icon.spriteName = string.Empty;
        }
        if (null != m_Reward_1_Amount)
        {
            m_Reward_1_Amount.text = string.Empty;
        }

        if (null != m_Reward_2_Icon)
        {
            m_Reward_2_Icon.spriteName = string.Empty;
        }
        if (null != m_Reward_2_Amount)
        {
            m_Reward_2_Amount.text = string.Empty;
        }

        if (null != m_Cost_Icon)
        {
            m_Cost_Icon.spriteName = string.Empty;
        }
        if (null != m_Cost_Amount)
        {
            m_Cost_Amount.text = string.Empty;
        }
    }

    public void Refresh()
    {
        InitUI();

        if (null == m_DonateData)
        {
            return;
        }

        // If GetSkillData returns false for the crystal bonus skill, accSkillValue stays 0 and no
        // bonus is applied.
        int accSkillLevel = 0;
        int accSkillVariation = 0;
        float accSkillValue = 0.0f;
        if (BaseManager<ClientGuildManager>.Instance.MyGuildData.GetSkillData(eGuildSkillLineType.TYPE_GUILD_CRYSTAL_BONUS, out accSkillLevel, out accSkillVariation))
        {
            accSkillValue = GuildSettings.GetSkillAccumulateValue(eGuildSkillLineType.TYPE_GUILD_CRYSTAL_BONUS, accSkillLevel, accSkillVariation);
        }

        if ((null != m_DonateData.RewardID) && (0 < m_DonateData.RewardID.Count) && (null != m_Reward_1_Icon))
        {
            m_Reward_1_Icon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_DonateData.RewardID[0], eItemInfoDataType.ICON);
        }
        // Only the first RewardID and RewardAmount entries are shown; the second reward slot
        // always shows guild experience.
        if ((null != m_DonateData.RewardAmount) && (0 < m_DonateData.RewardAmount.Count))
        {
            long rewardAmount = m_DonateData.RewardAmount[0];
            if ((null != m_DonateData.RewardID) && (0 < m_DonateData.RewardID.Count) && (m_DonateData.RewardID[0] == GuildSettings.GuildCrystalTemplateID))
            {
                // The skill value acts as a percentage and the result is rounded up: a base of 101
                // with a value of 5 gives 101 * 1.05 = 106.05, shown as 107.
                rewardAmount = Mathf.CeilToInt(rewardAmount * (1.0f + accSkillValue * 0.01f));
            }

            if (null != m_Reward_1_Amount)
            {
                // The n0 format adds group separators and drops decimals, so 12345 shows as 12,345
                // in an English culture.
                m_Reward_1_Amount.text = string.Format("{0:n0}", rewardAmount);
            }
        }

        if (null != m_Reward_2_Icon)
        {
            m_Reward_2_Icon.spriteName = GuildSettings.GuildExpSpriteString;
        }
        if (null != m_Reward_2_Amount)
        {
            m_Reward_2_Amount.text = m_DonateData.RewardExpAmount.ToString("n0");
        }

        if (null != m_Cost_Icon)
        {
            m_Cost_Icon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_DonateData.DonateItemTemplateID, eItemInfoDataType.ICON);
        }
        if (null != m_Cost_Amount)
        {
            m_Cost_Amount.text = string.Format("{0:n0}", m_DonateData.DonateItemAmount);
        }
    }

    public void OnClickDonate()
    {
        if (null == m_DonateData)
        {
            return;
        }

        BaseManager<ClientGuildManager>.Instance.Action_Donate(m_DonateData.TemplateCode, OnReceiveDonateResult);
    }

    void OnReceiveDonateResult(ePacketResult result)
    {
        if (ePacketResult.PACKET_RESULT_SUCCESSED == result)
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_DONATE_SUCCESSED), null);
            // The row redraws itself before the owner's callback runs; on the donation page that
            // callback refreshes all rows again.
            this.Refresh();
            if (null != m_OnResultCB)
            {
                m_OnResultCB();
            }
        }
        else
        {
            // On failure neither the redraw nor the callback runs, and the result code goes to
            // ClientGuildManager.ShowGuildResultUI instead.
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
        }
    }
}
