using UnityEngine;

public class Ui_GuildRecommend_GridItem : BaseScrollItem
{
    #region Member Fields

    public delegate void GuildFunc(BaseGuildData guildData);

    public GuildFunc OnClickDetailFunc = null;
    public GuildFunc OnApplyFunc = null;
    public GuildFunc OnCancelFunc = null;

    [SerializeField] protected UISprite m_GuildEmblem;
    [SerializeField] protected UILabel m_GuildLevel;
    [SerializeField] protected UILabel m_GuildName;
    [SerializeField] protected UILabel m_GuildRestriction;
    [SerializeField] protected GameObject m_LabelAuto;
    [SerializeField] protected GameObject m_LabelDeny;
    [SerializeField] protected GameObject m_LabelConfirm;
    [SerializeField] protected GameObject m_LabelApplying;
    [SerializeField] protected UILabel m_MemCount;   
    [SerializeField] protected GameObject m_ButtonApply;
    [SerializeField] protected GameObject m_ButtonApplyDisabled;
    [SerializeField] protected GameObject m_ButtonCancel;

    private BaseGuildData m_GuildData = null;
    private bool m_IsApplyingGuild = false;

    #endregion
    //------------------------------------------------------------------------------
    #region Unity Methods

    #endregion
    //------------------------------------------------------------------------------
    #region Public Methods
    public void SetData(BaseGuildData guildData, bool isApplying = false, GuildFunc onDetailFunc = null, GuildFunc onApplyFunc = null, GuildFunc onCancelFunc = null)
    {
        m_GuildData = guildData;
        m_IsApplyingGuild = isApplying;
        OnClickDetailFunc = onDetailFunc;
        OnApplyFunc = onApplyFunc;
        OnCancelFunc = onCancelFunc;
    }

    public void Refresh()
    {
        if(m_GuildData == null)
        {
#if UNITY_EDITOR
            Debug.LogWarning("Ui_GuildRecommend_GridItem, Refresh : m_GuildData is null!");
#endif
            return;
        }

        if(m_GuildEmblem != null)
        {
            m_GuildEmblem.spriteName = GuildSettings.GetEmblemString(m_GuildData.EmblemIndex);
        }

        if (m_GuildLevel != null)
        {
            m_GuildLevel.text = string.Format("Lv.{0}", m_GuildData.Level);
        }

        if (m_GuildName != null)
        {
            m_GuildName.text = m_GuildData.Name;
        }

        _SwitchJoinRule();

        if (m_MemCount != null)
        {
            m_MemCount.text = string.Format("{0}/{1}", m_GuildData.CurMember, m_GuildData.MaxMember);
        }
    }

    public void OnClickDetail()
    {
        if(OnClickDetailFunc != null)
        {
            OnClickDetailFunc(m_GuildData);
        }
    }
    #endregion
    //------------------------------------------------------------------------------
    #region Private Methods

    private void _SwitchJoinRule()
    {
        if(m_GuildData == null)
        {
#if UNITY_EDITOR
            Debug.LogWarning("Ui_GuildRecommend_GridItem, _SwitchJoinRule : m_GuildData is null!");
#endif
            return;
        }

        if(m_GuildRestriction != null)
        {
            m_GuildRestriction.gameObject.SetActive(false);
        }

        if(m_LabelApplying != null)
        {
            m_LabelApplying.SetActive(false);
        }

        if (m_LabelAuto != null)
        {
            m_LabelAuto.SetActive(false);
        }

        if (m_LabelDeny != null)
        {
            m_LabelDeny.SetActive(false);
        }

        if (m_LabelConfirm != null)
        {
            m_LabelConfirm.SetActive(false);
        }

        if(m_ButtonApply != null)
        {
            m_ButtonApply.SetActive(false);
        }

        if (m_ButtonApplyDisabled != null)
        {
            m_ButtonApplyDisabled.SetActive(false);
        }

        if(m_ButtonCancel != null)
        {
            m_ButtonCancel.SetActive(false);
        }

        if (m_IsApplyingGuild)
        {
            if(m_LabelApplying != null)
            {
                m_LabelApplying.SetActive(true);
            }

            if(m_ButtonCancel != null)
            {
                m_ButtonCancel.SetActive(true);
            }
            return;
        }

        switch(m_GuildData.JoinRule.Type)
        {
            case eGuildMemberJoinRule.Auto:
                {
                    if (m_LabelAuto != null)
                    {
                        m_LabelAuto.SetActive(true);
                    }

                    if(m_GuildRestriction != null)
                    {
                        string restriction = HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_LEVEL_RESTRICTION);
                        restriction = StringUtils.Replace(restriction, '$', m_GuildData.JoinRule.RestrictionLv.ToString());

                        m_GuildRestriction.text = restriction;
                        m_GuildRestriction.gameObject.SetActive(true);
                    }

                    if(m_GuildData.JoinRule.RestrictionLv <= BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel())
                    {
                        if(m_ButtonApply != null)
                        {
                            m_ButtonApply.SetActive(true);
                        }
                    }
                    else
                    {
                        if (m_ButtonApplyDisabled != null)
                        {
                            m_ButtonApplyDisabled.SetActive(true);
                        }
                    }
                }
                break;

            case eGuildMemberJoinRule.Deny:
                {
                    if (m_LabelDeny != null)
                    {
                        m_LabelDeny.SetActive(true);
                    }

                    if (m_ButtonApplyDisabled != null)
                    {
                        m_ButtonApplyDisabled.SetActive(true);
                    }
                }
                break;

            case eGuildMemberJoinRule.Approval:
                {
                    if (m_LabelConfirm != null)
                    {
                        m_LabelConfirm.SetActive(true);
                    }

                    if (m_GuildRestriction != null)
                    {
                        string restriction = HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_LEVEL_RESTRICTION);
                        restriction = StringUtils.Replace(restriction, '$', m_GuildData.JoinRule.RestrictionLv.ToString());

                        m_GuildRestriction.text = restriction;
                        m_GuildRestriction.gameObject.SetActive(true);
                    }

                    if (m_GuildData.JoinRule.RestrictionLv <= BaseManager<UserManager>.Instance.GetSelf().User_Instance.GetAccountLevel())
                    {
                        if (m_ButtonApply != null)
                        {
                            m_ButtonApply.SetActive(true);
                        }
                    }
                    else
                    {
                        if (m_ButtonApplyDisabled != null)
                        {
                            m_ButtonApplyDisabled.SetActive(true);
                        }
                    }
                }
                break;
        }
    }
    #endregion
    //------------------------------------------------------------------------------
    #region Button Event

    public void OnClickApply()
    {
        if(OnApplyFunc != null)
        {
            OnApplyFunc(m_GuildData);
        }
    }

    public void OnClickCancel()
    {
        if(OnCancelFunc != null)
        {
            OnCancelFunc(m_GuildData);
        }
    }
    #endregion
}
