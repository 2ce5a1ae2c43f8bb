/*
 * Guild shrine screen: Refresh ranks the guild's members by shrine point and lays out the reward
 * milestones sorted by required point. It then writes the open or close notice with the time left
 * and fills the point label and progress slider. _SetShrineData must run before the slider step
 * because it sets m_MaxPoint, the highest required point, which the slider divides by. Reward
 * units report a successful claim through _OnSuccessClaimReward, which refreshes the whole page
 * and then shows the reward popup. The sorted member list is kept in m_MemList and handed to the
 * detail ranking on request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Ui_GuildShrinePageHandler : CacheObject
{
    [SerializeField]
    private UISprite m_ShrinePointIcon;
    [SerializeField]
    private UILabel m_ShrinePointAmount;
    [SerializeField]
    private UILabel m_RemainTimeCounter;
    [SerializeField]
    private UILabel m_NoticeTimeLabel_1;
    [SerializeField]
    private UILabel m_NoticeTimeLabel_2;
    [SerializeField]
    private UISlider m_AccumPointSlider;
    /// <summary>
    /// Summary rank rows; row i shows the i-th member by shrine point, or null data when the guild
    /// has fewer members.
    /// </summary>
    [SerializeField]
    private List<stSimpleShrineRank> m_SimpleRank = new List<stSimpleShrineRank>();
    /// <summary>
    /// Milestone units, filled in ascending order of required point.
    /// </summary>
    [SerializeField]
    private List<Ui_GuildShrineRewardUnit> m_ListImgUnit = new List<Ui_GuildShrineRewardUnit>();
    [SerializeField]
    private GameObject m_RewardedPopup;
    [SerializeField]
    private UISprite m_PopupShrineImg;
    [SerializeField]
    private UILabel m_PopupNotice;
    [SerializeField]
    private Ui_GuildShrineDetailRanking m_DetailRanking;
    /// <summary>
    /// Reset to 0 by InitUI and set by _SetShrineData only when reward templates exist.
    /// </summary>
    private int m_MaxPoint;
    public System.Action OnCloseUI;
    private List<GuildMemberData> m_MemList = new List<GuildMemberData>();
    /// <summary>
    /// Refreshes before storing the close callback and closes both popups, so the page opens on its
    /// main view.
    /// </summary>
    public void OpenUI(Action setOnCloseUI)
    {
        BaseManager<UIManager>.Instance.SetBackButtonMode(CloseUI);
        Refresh();
        OnCloseUI = setOnCloseUI;
        CloseRewardPopup();
        CloseDetailRankPopup();
    }
    public void CloseUI()
    {
        // Advances the UI stack first, then runs the caller's close action.
        BaseManager<UIManager>.Instance.Next();
        if(OnCloseUI != null) { OnCloseUI(); }        
    }
    public void InitUI()
    {
        // Clears labels to empty and the slider to zero; rank rows are reset here but the reward
        // units are not.
        if(m_ListImgUnit == null) { m_ListImgUnit = new List<Ui_GuildShrineRewardUnit>(); }
        if(m_MemList == null) { m_MemList = new List<GuildMemberData>(); }
        // 길드 신전
        m_MaxPoint = 0;
        if(m_SimpleRank != null)
        {
            for(int i = 0; i < m_SimpleRank.Count; i++)
            {
                m_SimpleRank[i].Init();
            }
        }
        if(m_ShrinePointIcon != null) { m_ShrinePointIcon.spriteName = GuildSettings.GuildShrinePointSpriteString; }
        if(m_ShrinePointAmount != null) { m_ShrinePointAmount.text = string.Empty; }
        if(m_RemainTimeCounter != null) { m_RemainTimeCounter.text = string.Empty; }
        if(m_NoticeTimeLabel_1 != null) { m_NoticeTimeLabel_1.text = string.Empty; }
        if(m_NoticeTimeLabel_2 != null) { m_NoticeTimeLabel_2.text = string.Empty; }
        if(m_AccumPointSlider != null) { m_AccumPointSlider.value = 0f; }
    }
    public void Refresh()
    {
        _SetSimpleRankData();
        _SetShrineData();
        _SetNoticeTimeLabel();
        if(m_ShrinePointAmount != null) 
        {
            m_ShrinePointAmount.text = BaseManager<ClientGuildManager>.Instance.MyGuildData.ShrineData.AccumulatePoint.ToString("n0");
        }
        if(m_AccumPointSlider != null)
        {
            // With no milestones m_MaxPoint is 0 and the bar shows full; otherwise, e.g., 300 of
            // 1200 gives 0.25, and results are clamped to 0..1.
            float value = (m_MaxPoint == 0) ? 
                1f : ((float)BaseManager<ClientGuildManager>.Instance.MyGuildData.ShrineData.AccumulatePoint) / ((float)m_MaxPoint);
            if(value > 1f) { value = 1f; }
            else if(value < 0f) { value = 0f; }
            m_AccumPointSlider.value = value;
        }
    }
    private void _SetNoticeTimeLabel()
    {
        if (BaseManager<ClientGuildManager>.Instance.MyGuildData.ShrineData.IsOpened == false)
        {
            if (m_NoticeTimeLabel_1 != null) { m_NoticeTimeLabel_1.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SANCTUM_OPEN_TIME_TOOLTIP_1); }
            if (m_NoticeTimeLabel_2 != null) { m_NoticeTimeLabel_2.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SANCTUM_OPEN_TIME_TOOLTIP_2); }
        }
        else
        {
            if (m_NoticeTimeLabel_1 != null) { m_NoticeTimeLabel_1.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SANCTUM_CLOSE_TIME_TOOLTIP_1); }
            if (m_NoticeTimeLabel_2 != null) { m_NoticeTimeLabel_2.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SANCTUM_CLOSE_TIME_TOOLTIP_2); }
        }
        if(m_RemainTimeCounter != null)
        {
            int day = 0;
            int hour = 0;
            int min = 0;
            TimeSpan timespan = BaseManager<ClientGuildManager>.Instance.MyGuildData.ShrineData.UntilNextTime;
            // Only the Days, Hours and Minutes parts are shown, each padded to at least two
            // digits: 1 day 3 h 5 min 40 s gives 01, 03 and 05. Seconds are dropped, and 120 days
            // still prints 120.
            day = timespan.Days;
            hour = timespan.Hours;
            min = timespan.Minutes;
            m_RemainTimeCounter.text = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SANCTUM_NEXT_TIME_REMAINED), day.ToString("d2"), hour.ToString("d2"), min.ToString("d2"));
        }
    }
    private void _SetSimpleRankData()
    {
        if(m_MemList == null) { m_MemList = new List<GuildMemberData>(); }
        // Rebuilt from the guild's member dictionary on every refresh, so members from an earlier
        // refresh do not linger.
        m_MemList.Clear();
        foreach (KeyValuePair<string, GuildMemberData> eachPair in BaseManager<ClientGuildManager>.Instance.MyGuildData.MemberList)
        {
            m_MemList.Add(eachPair.Value);
        }

        // Descending by ShrinePoint; equal points compare as equal, so List.Sort does not fix
        // their relative order.
        m_MemList.Sort(_SortShrinePoint);

        if (m_SimpleRank != null) {
            for (int i = 0; i < m_SimpleRank.Count; i++) {
                if (m_MemList.Count > i) {
                    m_SimpleRank[i].SetData(m_MemList[i], i);
                }
                else {
                    m_SimpleRank[i].SetData(null, i);
                }
            }
        }
    }
    private void _SetShrineData()
    {
        // The pooled list is returned when the using block ends, including on the early return
        // below.
        using (var container = RecycledObjectPool.GetContainer<List<GuildShrineRewardTemplate>>())
        {
            var totalIdx = (List<GuildShrineRewardTemplate>)container;
            for (int i = 0; i < BaseManager<ClientGuildManager>.Instance.MyGuildData.ShrineData.TotalIdx.Count; i++)
            {
                GuildShrineRewardTemplate data = BaseManager<ClientGuildManager>.Instance.MyGuildData.ShrineData.TotalIdx[i];
                totalIdx.Add(data);
            }
            int totalCnt = totalIdx.Count;
            totalIdx.Sort(_SortReqPoint);
            // set max Point
            if (totalCnt == 0) { return; }
            m_MaxPoint = totalIdx[totalCnt - 1].ReqPoint;
            // Units beyond the number of templates are left untouched.
            for (int i = 0; i < m_ListImgUnit.Count; i++)
            {
                if (totalIdx.Count > i)
                {
                    // A unit counts as rewarded only if its template index appears in ObtainedIdx.
                    bool alreadyObtained = (BaseManager<ClientGuildManager>.Instance.MyGuildData.ShrineData.ObtainedIdx.Contains(totalIdx[i].Index));
                    m_ListImgUnit[i].SetData(totalIdx[i].Index, BaseManager<ClientGuildManager>.Instance.MyGuildData.ShrineData.AccumulatePoint, m_MaxPoint, alreadyObtained, i, _OnSuccessClaimReward);
                }
            }
        }
    }
    /// <summary>
    /// Ascending by ReqPoint with null entries sorted to the end, so the last element holds the
    /// largest requirement.
    /// </summary>
    private int _SortReqPoint(GuildShrineRewardTemplate Data1, GuildShrineRewardTemplate Data2)
    {
        if (Data2 == null) { return -1; }
        else if (Data1 == null) { return 1; }
        if (Data1 == Data2) { return 0; }
        if (Data1.ReqPoint == Data2.ReqPoint)
        {
            return 0;
        }
        else if (Data1.ReqPoint <= Data2.ReqPoint)
        {
            return -1;
        }
        return 1; 
    }
    private static int sortI = 1;
    /// <summary>
    /// Same pattern as _SortReqPoint but descending: highest ShrinePoint first, nulls last.
    /// </summary>
    private int _SortShrinePoint(GuildMemberData Data1, GuildMemberData Data2)
    {
        if (Data2 == null) { return -1; }
        else if (Data1 == null) { return 1; }
        if (Data1 == Data2) { return 0; }
        if (Data1.ShrinePoint == Data2.ShrinePoint)
        {
            return 0;
        }
        else if (Data1.ShrinePoint >= Data2.ShrinePoint)
        {
            return -1;
        }
        return 1;
    }
    private void _OnSuccessClaimReward(GuildShrineRewardTemplate rewardTemplate, int myNumber)
    {
        // Refreshes first so the units redraw from the guild's current shrine data before the
        // popup appears; a null template skips the popup.
        Refresh();
        if (rewardTemplate == null) { return; }
        if (m_PopupShrineImg != null)
        {
            m_PopupShrineImg.spriteName = rewardTemplate.RewardPopupSpriteName;
        }
        if (m_PopupNotice != null)
        {
            m_PopupNotice.text = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SANCTUM_REWARD_SUCCESSED), BaseManager<StringTable>.Instance.GetString(rewardTemplate.ShrineNameKey));
        }
        if (m_RewardedPopup != null) { m_RewardedPopup.SetActive(true); }
    }
    public void CloseRewardPopup()
    {
        if(m_RewardedPopup != null) { m_RewardedPopup.SetActive(false); }
    }
    public void OpenDetailRanking()
    {
        if(m_DetailRanking != null)
        {
            // Hands over the list as sorted by the last Refresh; the detail view then redraws from
            // it.
            m_DetailRanking.MemList = m_MemList;
            m_DetailRanking.Refresh();
            m_DetailRanking.SelfObject.SetActive(true);
        }
    }
    public void CloseDetailRankPopup()
    {
        if(m_DetailRanking != null) { m_DetailRanking.SelfObject.SetActive(false); }
    }
}
