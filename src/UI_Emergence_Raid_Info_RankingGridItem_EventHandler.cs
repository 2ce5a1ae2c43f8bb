/*
 * Displays one ranking row: the rank text, the attribution percentage, and an emblem, nickname and
 * guild name. These come either from the local user through SetRepresetInstanceSelf or from a
 * RepresentInstance assigned through the property. The info popup calls one of the two, then sets
 * the rank and attribution labels.
 */
using UnityEngine;

public class UI_Emergence_Raid_Info_RankingGridItem_EventHandler : BaseScrollItem
{
    [SerializeField]private UILabel m_RankingLabel;
    [SerializeField]protected Ui_Represent_GridItem m_EmblemGrid;
    [SerializeField]private UILabel m_RepresentGuildName_Label;
    [SerializeField]private UILabel m_RepresentUserName_Label;
    [SerializeField]private UILabel m_AttributionValueLabel;
    private RepresentInstance m_RepresentInstance;
    /// <summary>
    /// Only a non-null value triggers a redraw. Assigning null keeps whatever the labels already
    /// show.
    /// </summary>
    public RepresentInstance RepresentInstance
    {
        get { return m_RepresentInstance; }
        set
        {
            m_RepresentInstance = value;
            if (m_RepresentInstance != null)
                SetRepresentInfo();
        }
    }
    /// <summary>
    /// Fills the row from the local user's own data instead of a represent instance. Unlike
    /// SetRepresentInfo, it does not call UIInit on the emblem first.
    /// </summary>
    public void SetRepresetInstanceSelf()
    {
        if (m_EmblemGrid != null)
        {
            m_EmblemGrid.Icon = BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemIconIndex;
            m_EmblemGrid.Outline = BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemOutlineIndex;
        }

        if (m_RepresentUserName_Label != null)
        {
            m_RepresentUserName_Label.text = BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME;
        }

        if (m_RepresentGuildName_Label != null)
        {
            UserInfoInstance data = BaseManager<UserManager>.Instance.GetSelf().User_Instance;
            string strGuildName = string.Empty;
            if (data == null)
            {
                strGuildName = string.Empty;
            }
            // Guild name is read only for the user's own info (BASE_USER), and an empty result falls
            // back to the no-guild text.
            if (data.GetUserInfoType() == eUserInstanceType.BASE_USER)
                strGuildName = BaseManager<ClientGuildManager>.Instance.MyGuildData.Name;
            if (string.IsNullOrEmpty(strGuildName))
            {
                m_RepresentGuildName_Label.text = BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_NO_GUILD_TOOLTIP.ToString());
            }
            else
            {
                m_RepresentGuildName_Label.text = strGuildName;
            }
        }
    }
    private void SetRepresentInfo()
    {
        if (m_EmblemGrid != null)
        {
            // The emblem is reset before it is filled, so a stale icon from reuse does not remain.
            m_EmblemGrid.UIInit();
        }

        if (m_RepresentInstance == null)
        {
            return;
        }

        if (m_EmblemGrid != null)
        {
            m_EmblemGrid.Icon = m_RepresentInstance.EmblemIconIndex;
            m_EmblemGrid.Outline = m_RepresentInstance.EmblemOutlineIndex;
        }

        if (m_RepresentUserName_Label != null)
        {
            m_RepresentUserName_Label.text = m_RepresentInstance.VIEW_NICKNAME;
        }

        if (m_RepresentGuildName_Label != null)
        {
            // An empty guild name falls back to the no-guild tooltip text instead of leaving the
            // label blank.
            if (!string.IsNullOrEmpty(m_RepresentInstance.GuildName))
            {
                m_RepresentGuildName_Label.text = m_RepresentInstance.GuildName;
            }
            else
            {
                m_RepresentGuildName_Label.text = BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_NO_GUILD_TOOLTIP.ToString());
            }
        }
    }

    public void SetRankingLabel(int nRank)
    {
        if(m_RankingLabel != null)
        {
            // The RANK_TOOLTIP string is used as a format with {0} for the rank, for example rank
            // 3 filled into that pattern.
            m_RankingLabel.text = string.Format(BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.RANK_TOOLTIP), nRank);
        }
    }

    public void SetAttributionLabel(float fAttribution)
    {
        if(m_AttributionValueLabel != null)
        {
            // Shows one decimal place, so 25.04 becomes "25.0%" and the -1 sentinel becomes
            // "-1.0%".
            m_AttributionValueLabel.text = string.Format("{0:f1}%", fAttribution);
        }
    }
}
