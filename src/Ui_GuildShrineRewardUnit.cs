/*
 * One reward milestone on the shrine track: SetData resets the unit and looks up its template by
 * index. It then shows one of the closed, claimable or rewarded states, places its thumb along the
 * track and prints the required point. A claim sends the template index to the guild manager. On
 * success the stored callback receives the template and the unit's position; otherwise the manager
 * shows the failure result.
 */
using UnityEngine;

public class Ui_GuildShrineRewardUnit : CacheObject
{
    [SerializeField]
    private UISlider m_ThumbSlider;
    [SerializeField]
    private UILabel m_PointLabel;
    [SerializeField]
    private GameObject m_ClosedObj;
    [SerializeField]
    private GameObject m_OpenedObj;
    [SerializeField]
    private GameObject m_RewardedObj;
    public delegate void OnSuccessClaim(GuildShrineRewardTemplate template, int myNumber);
    private int m_MyNumber;
    private int m_MaxPoint;
    private GuildShrineRewardTemplate m_DataTemplate;
    private OnSuccessClaim m_OnSuccessCB;
    public void Init()
    {
        if(m_ThumbSlider != null) { m_ThumbSlider.value = 0f; }
        if(m_PointLabel != null) { m_PointLabel.text = string.Empty; }
        if(m_ClosedObj != null) { m_ClosedObj.SetActive(false); }
        if(m_OpenedObj != null) { m_OpenedObj.SetActive(false); }
        if(m_RewardedObj != null) { m_RewardedObj.SetActive(false); }
        m_OnSuccessCB = null;
        m_MyNumber = 0;
        SelfObject.SetActive(true);
    }
    public void SetData(int rewardTemplateIndex, int curPoint, int maxPoint, bool alreadyOptained, int myNumber, OnSuccessClaim onSuccess)
    {
        // Init runs first, so a failed template lookup leaves every state object hidden and no
        // callback stored.
        Init();
        m_MaxPoint = maxPoint;
        if (!GuildSettings.TryGetShrineData(rewardTemplateIndex, out m_DataTemplate)) { return; }
        m_MyNumber = myNumber;
        // 현재 자신들이 모은 점수로 보상을 받을수 있는가?
        if (curPoint < m_DataTemplate.ReqPoint)
        {
            if(m_ClosedObj != null) { m_ClosedObj.SetActive(true); }
        }
        else
        {
            if (alreadyOptained)
            {
                if(m_RewardedObj != null) { m_RewardedObj.SetActive(true); }
            }
            else
            {
                if(m_OpenedObj != null) { m_OpenedObj.SetActive(true); }
            }
        }
        // slider
        if(m_ThumbSlider != null)
        {
            // Position is the requirement's share of the largest requirement, e.g. 600 of 1200
            // gives 0.5; values above 1 are capped, and a zero maximum puts the thumb at the end.
            float value = (maxPoint == 0) ? 
                1f : 
                ((float)m_DataTemplate.ReqPoint) / ((float)maxPoint);

            m_ThumbSlider.value = (value > 1f) ? 1f : value;
        }
        // point
        if(m_PointLabel != null)
        {
            m_PointLabel.text = m_DataTemplate.ReqPoint.ToString("n0");
        }
        m_OnSuccessCB = onSuccess;
    }
    public void OnClickClaimReward()
    {
        // Ignored while no template is held.
        if (m_DataTemplate == null) { return; }
        BaseManager<ClientGuildManager>.Instance.Action_SendClaimShrineReward(m_DataTemplate.Index, delegate (ePacketResult result)
        {
            // 성공
            if (result == ePacketResult.PACKET_RESULT_SUCCESSED)
            {
                if (m_OnSuccessCB != null) { m_OnSuccessCB(m_DataTemplate, m_MyNumber); }
                return;
            }
            // 실패
            BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
        });
    }
}
