/*
 * Displays one raid stage card: boss name and level, image, stage colour, HP bar and percentage, a
 * countdown, and the discoverer's emblem, nickname and guild. Assigning RaidInfo runs Init, which
 * sets up the timer and calls Refresh, and Update then rewrites the countdown each frame while the
 * timer runs. The deck setting and ranking buttons open stacked UIs, and their callbacks hand
 * m_RaidInfo and a stage template to the opened handler. Two packet-result handlers either reopen
 * a UI on success or ask ParentHandler to ForceInit when the raid is reported closed or invalid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uLink;
public class UI_Emergence_Raid_StageGridItem_EventHandler : BaseScrollItem
{
    [SerializeField]private UILabel m_BossNameLabel;
    [SerializeField]private UISprite m_HpBarSprite;
    [SerializeField]private UILabel m_RemainHP_Label;
    [SerializeField]private UISprite m_BossSprite;
    [SerializeField]private List<UISprite> m_listGridBackColorSprite;
    [SerializeField]private List<Color> m_listStageColor;
    [SerializeField]private UILabel m_RemainTimeLabel;
    [SerializeField]private UILabel m_DecksettingButtonLabel;
    [SerializeField]protected Ui_Represent_GridItem m_EmblemGrid;
    [SerializeField]private UILabel m_RepresentGuildName_Label;
    [SerializeField]private UILabel m_RepresentUserName_Label;
    [SerializeField]private TimeChecker m_RemainTimechecker;
    /// <summary>
    /// Set only when the checker is running at Init. Update clears it once the countdown ends,
    /// which stops further label writes.
    /// </summary>
    private bool m_bTimeCheck;

    private EmergenceRaidInfo m_RaidInfo;
    private EmergenceRaidRankingInfo m_RaidRankingInfo;
    private StageBaseTemplateData m_RaidTemplateData;
    /// <summary>
    /// Holds the raid's EpisodeID and is shown as the level number in the boss name label.
    /// </summary>
    private int m_nBossLevel;
    private int m_nStageID;
    private float m_fRemainHpRatio;
    private long m_lRestTimeTick;
    private FriendInstanceData DiscoverFriendInstanceData;
    public UI_Emergence_Raid_EventHandler ParentHandler { get; set; }
    public EmergenceRaidInfo RaidInfo
    {
        get { return m_RaidInfo; }
        set
        {
            m_RaidInfo = value;
            Init();
        }
    }
    public EmergenceRaidRankingInfo RaidRankingInfo
    {
        get { return m_RaidRankingInfo; }
        set { m_RaidRankingInfo = value; }
    }
    private string m_strBossName = string.Empty;
    public override void Init()
    {
        if (m_RaidInfo == null)
        {
            return;
        }

        m_nBossLevel = m_RaidInfo.EpisodeID;
        m_nStageID = m_RaidInfo.StageID;
        m_RaidTemplateData = m_RaidInfo.GetStageTemplate();
        if (m_RemainTimechecker != null && m_RemainTimeLabel != null)
        {
            // TimeSpan ticks are 100 ns, so a 30 minute window becomes 18,000,000,000 ticks. The
            // checker receives the point that far before EndTimeTicks, plus the window length.
            long entranceLimitTick = TimeSpan.FromMinutes(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_TemplateData.DISCOVERER_ENTRANCE_TIME).Ticks;
            m_RemainTimechecker.SetTimeChecker(m_RaidInfo.EndTimeTicks - entranceLimitTick, entranceLimitTick);
            if (m_RemainTimechecker.IsTimeChecking())
            {
                m_bTimeCheck = true;
            }
            else
            {
                // If the window is not running, the label gets a fixed zero reading once and
                // Update never ticks it.
                m_RemainTimeLabel.text = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_REMAIN_TIME_UNDER_1_HOUR_TOOLTIP), 0, 0);
            }
        }

        Refresh();
    }

    /// <summary>
    /// Runs every frame but does work only while m_bTimeCheck is set. When the checker stops, it
    /// writes the zero reading once and turns itself off.
    /// </summary>
    private void Update()
    {
        if(m_bTimeCheck && m_RemainTimechecker != null && m_RemainTimeLabel !=null)
        {
            m_RemainTimeLabel.text = m_RemainTimechecker.CustomTimeLabel(eCustomLabelType.CustomLabel_HH_MM_SS_REST);
            if(!m_RemainTimechecker.IsTimeChecking())
            {
                m_RemainTimeLabel.text = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_REMAIN_TIME_UNDER_1_HOUR_TOOLTIP), 0, 0);
                m_bTimeCheck = false;
            }
        }
    }

    private void Refresh()
    {
        if(m_RaidInfo == null)
        {
            return;
        }
        SetRaidInfo();
        SetDiscovererInfo(m_RaidInfo.Discoverer_UUID);
    }
    private void SetRaidInfo()
    {
        if(m_RaidTemplateData == null)
        {
            return;
        }

        Color color = Color.white;
        color = BaseManager<EmergenceRaid_Manager>.Instance.GetBossStageColor(m_nStageID);

        string strImageName = m_RaidTemplateData.BOSS_STAGE_IMAGE;

        if(m_BossNameLabel != null)
        {
            string strBossNameAndLevel = BaseManager<EmergenceRaid_Manager>.Instance.GetBossLevelAndName(m_nStageID);
            // The string-table entry is a format pattern whose {0} receives the boss level taken
            // from EpisodeID.
            m_BossNameLabel.text = string.Format(BaseManager<StringTable>.Instance.GetString(strBossNameAndLevel), m_nBossLevel);
        }

        if (m_BossSprite != null)
        {
            m_BossSprite.spriteName = strImageName;
        }

        if (m_listGridBackColorSprite != null)
        {
            // Every listed background sprite gets the stage colour, and null entries are skipped.
            for (int i = 0; i < m_listGridBackColorSprite.Count; i++)
            {
                if(m_listGridBackColorSprite[i] == null)
                {
                    continue;
                }
                m_listGridBackColorSprite[i].color = color;
            }
        }

        if(m_HpBarSprite != null && m_RemainHP_Label != null)
        {
            // GetBossHPRatio is treated as a percentage, so 42.5 gives a fill of 0.425 and the
            // text "42.5 %".
            m_fRemainHpRatio = m_RaidInfo.GetBossHPRatio();
            m_HpBarSprite.fillAmount = m_fRemainHpRatio * 0.01f;
            m_RemainHP_Label.text = string.Format("{0:f1} %", m_fRemainHpRatio);
        }

        if(m_DecksettingButtonLabel != null)
        {
            m_DecksettingButtonLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.TEAM_SETTING_BUTTON_NAME);
        }
    }

    private void SetDiscovererInfo(string strDiscovererUUID)
    {
        if(m_EmblemGrid != null)
        {
            // The emblem is always reset first. With an empty discoverer UUID nothing else
            // changes, so the name and guild labels keep their earlier text.
            m_EmblemGrid.UIInit();
        }

        if (!string.IsNullOrEmpty(strDiscovererUUID))
        {
            // When the local player found the raid, the local user data is shown. Otherwise the
            // represent data on the raid is shown, and nothing is set if that is null.
            if(BaseManager<UserManager>.Instance.GetSelf().User_Instance.PLAYER_ID.Equals(strDiscovererUUID))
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
                    // Only a BASE_USER reads the guild name from the client guild data. Any other
                    // type keeps the empty name and shows the no-guild text.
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
            else
            {
                if(RaidInfo.m_representDiscoverer != null)
                {
                    if (m_EmblemGrid != null)
                    {
                        m_EmblemGrid.Icon = RaidInfo.m_representDiscoverer.EmblemIconIndex;
                        m_EmblemGrid.Outline = RaidInfo.m_representDiscoverer.EmblemOutlineIndex;
                    }
                    if (m_RepresentUserName_Label != null)
                    {
                        m_RepresentUserName_Label.text = RaidInfo.m_representDiscoverer.VIEW_NICKNAME;
                    }
                    if (m_RepresentGuildName_Label != null)
                    {
                        if (string.IsNullOrEmpty(RaidInfo.m_representDiscoverer.GuildName))
                        {
                            m_RepresentGuildName_Label.text = BaseManager<StringTable>.Instance.GetString(eHavanaStringKey.STRING_NO_GUILD_TOOLTIP.ToString());
                        }
                        else
                        {
                            m_RepresentGuildName_Label.text = RaidInfo.m_representDiscoverer.GuildName;
                        }
                    }
                }
            }
        }
    }
    public void OnClickDeckSetting()
    {
        if(m_RaidInfo == null)
        {
            return;
        }

        // A locked raid shows the locked packet-result popup instead of opening deck setting.
        if(m_RaidInfo.IsLocked)
        {
            BaseManager<PacketResultDataManager>.Instance.ShowPopup(ePacketResult.PACKET_RESULT_LOCKED_EMERGENCE_RAID, null, null, null);
            return;
        }

        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Emergence_Raid_DeckSetting,eUIPriority.Pf_Ui_Priority_1, _OpenEmergenceRaidDeckSetting);
    }

    /// <summary>
    /// Reads the outcome from the user's LastPacketResult, not from the body, and only checks the
    /// body for null. Success opens deck setting, a locked result does nothing, and a closed or
    /// invalid result asks the parent list to rebuild.
    /// </summary>
    private void _RecvRaidOpenCheck(object recvbody)
    {
        if(recvbody == null)
        {
            return;
        }

        if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Emergence_Raid_DeckSetting, eUIPriority.Pf_Ui_Priority_1, _OpenEmergenceRaidDeckSetting);
        }
        else if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_LOCKED_EMERGENCE_RAID)
        {
        }
        else if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_CLOSED_EMERGENCE_RAID
            ||BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_INVALID_PACKET)
        {
            if (ParentHandler != null)
            {
                ParentHandler.ForceInit();
            }
        }
    }

    private void _OpenEmergenceRaidDeckSetting(GameObject uiObject, object[] paramData)
    {
        if(uiObject == null)
        {
            return;
        }

        if(m_RaidTemplateData == null)
        {
            // Without a raid template, a fixed GetStage(500, 1, 1) template is used so the deck
            // setting screen always receives one.
            m_RaidTemplateData = BaseManager<StageTemplateManager>.Instance.GetStage(500, 1, 1);
        }

        EmergenceRaid_Decksetting_EventHandler eventHandler = uiObject.GetComponent<EmergenceRaid_Decksetting_EventHandler>();
        if (eventHandler != null)
        {
            if(m_RaidInfo != null)
            {
                // RaidInfo is passed only when present, but STAGE_TEMPLATE is always assigned.
                eventHandler.RaidInfo = m_RaidInfo;
            }
            eventHandler.STAGE_TEMPLATE = m_RaidTemplateData;
        }

    }
    public void OnClickRaid_AttributionRankingInfo()
    {
        OpenRaidInfoPopup();
    }

    /// <summary>
    /// Success opens the ranking popup. An invalid or closed raid asks the parent to rebuild, and
    /// any other result is ignored.
    /// </summary>
    private void _RecvRankingUpdate(object recvbody)
    {
        if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            OpenRaidInfoPopup();
        }
        else if(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID
            || BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_CLOSED_EMERGENCE_RAID)
        {
            if(ParentHandler != null)
            {
                ParentHandler.ForceInit();
            }
        }
    }

    private void OpenRaidInfoPopup()
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Emergence_Raid_Info_Popup, eUIPriority.Pf_Ui_Priority_2, _OpenRaidInfoPopup);
    }

    private void _OpenRaidInfoPopup(GameObject _uiObject, object[] paramData)
    {
        if(_uiObject == null)
        {
            return;
        }

        // Without raid data the popup stays open but is never filled.
        if(m_RaidInfo == null)
        {
            return;
        }

        UI_Emergence_Raid_Info_EventHandler eventHandler = _uiObject.GetComponent<UI_Emergence_Raid_Info_EventHandler>();
        if(eventHandler != null)
        {
            if(m_RaidTemplateData == null)
            {
                m_RaidTemplateData = BaseManager<StageTemplateManager>.Instance.GetStage(500, 1, 1);
            }
            // EpisodeID must come before RaidInfo, because the RaidInfo setter immediately builds
            // the reward grid from EpisodeID.
            eventHandler.EpisodeID = m_RaidTemplateData.EPISODE_ID;
            eventHandler.RaidInfo = m_RaidInfo;
        }
    }

}
