/*
 * Step-by-step online reward page. Each reward slot shows the reward of one GameEventTemplate for
 * the mapped event type. The user's GameEventInstance list, sorted by event id, decides which
 * steps are checked, which step is tracked and whether the receive button shows. When nothing can
 * be claimed, SetRemainTime sets a TimeChecker and Update draws a countdown, refreshing once the
 * tracked step reports progress. Claiming sends a network request whose callback reloads the
 * instances and repeats Refresh and SetRemainTime, with the countdown start shared through
 * GameEventManager.OnLineRewardRemainTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Total_Attendance_Online_Reward_EventHandler : UI_Total_Attendance_Base
{
    [System.Serializable]
    private class OnLineRewardInfo
    {
        public UISprite RewardIcon;
        public GameObject GetCheckObject;
        public UILabel RewardCountLabel;
    }
    
    [SerializeField] private UILabel m_ToolTip_Label;
    [SerializeField] private List<OnLineRewardInfo> m_listRewardInfo;

    [SerializeField] private GameObject m_GetButtonObject;
    [SerializeField] private TimeChecker m_TimeChecker;
    [SerializeField] private UILabel m_Remain_Label;

    private int m_nCurrentIndex;
    /// <summary>
    /// The step the page tracks. It is kept across Refresh calls, which compare against it before
    /// replacing it, and is read by SetRemainTime and OnClickRecv.
    /// </summary>
    private GameEventInstance m_CurrentGameEventInstance = null;
    
    /// <summary>
    /// Set only when the last step is reached and received; OnClickRecv refuses to send while it is
    /// true.
    /// </summary>
    private bool m_bIsGetAllReward = false;
    /// <summary>
    /// True while the tracked step can be claimed; it also stops SetRemainTime from starting a
    /// countdown.
    /// </summary>
    private bool m_bCanGetReward = false;
    /// <summary>
    /// Gates Update: only while true does it redraw the countdown and watch for expiry.
    /// </summary>
    private bool bStartRemainTime = false;

    private bool bCheckNewGameEvent;

    private List<GameEventTemplate> listGameEventTemplate = new List<GameEventTemplate>();
    private List<GameEventInstance> listGameEventInstance = new List<GameEventInstance>();
    
    /// <summary>
    /// With -1, _sortEventID orders instances by ascending GAME_EVENT_ID.
    /// </summary>
    private int OrderValue = -1;
    public override void Init(eLogInRewardType _LoginRewardType)
    {
        base.Init(_LoginRewardType);

        _SetButtonObject(false);
        if (m_ToolTip_Label != null)
        {
            m_ToolTip_Label.text = string.Empty;
        }

        if (m_Remain_Label != null)
        {
            m_Remain_Label.text = string.Empty;
        }

        // Every slot is reset first, so slots with no matching template or instance stay blank and
        // unchecked.
        for (int i = 0; i < m_listRewardInfo.Count; i++)
        {
            if (m_listRewardInfo[i] == null)
            {
                continue;
            }
            if (m_listRewardInfo[i].GetCheckObject == null
                || m_listRewardInfo[i].RewardIcon == null
                || m_listRewardInfo[i].RewardCountLabel == null)
            {
                continue;
            }
            m_listRewardInfo[i].GetCheckObject.SetActive(false);
            m_listRewardInfo[i].RewardIcon.spriteName = string.Empty;
            m_listRewardInfo[i].RewardCountLabel.text = string.Empty;
        }

        if (m_gameEventType == GameEventType.EVENT_TYPE_NONE)
        {
            return;
        }
        
        // Order matters: RefreshList fills the instances that Refresh reads, and Refresh sets the
        // tracked step and claim flag that SetRemainTime uses.
        listGameEventTemplate = GameEventTemplate.GetTemplateList(m_gameEventType);
        RefreshList();
        Refresh();
        SetRemainTime();
    }

    private void SetRemainTime()
    {
        // A countdown runs only for a tracked step that cannot be claimed yet.
        if (m_CurrentGameEventInstance != null && m_bCanGetReward == false)
        {
            GameEventTemplate eventTemplate = GameEventTemplate.GetTemplate(m_CurrentGameEventInstance.GAME_EVENT_ID);

            if (eventTemplate != null)
            {
                // Template start and end are treated as minutes, and EVENT_APPLY_DURATION is in
                // ticks converted to minutes. Example: start 0, end 30 and an applied duration of
                // 10 minutes give RewardTimeMinute 30 and nSubtract 20.
                double RewardTimeMinute = eventTemplate.m_endTime - eventTemplate.m_startTime;

                double nSubtract = eventTemplate.m_endTime - eventTemplate.m_startTime - TimeSpan.FromTicks(m_CurrentGameEventInstance.EVENT_APPLY_DURATION).TotalMinutes;

                long nRemain = TimeSpan.FromMinutes(nSubtract).Ticks;

                long nRewardTimeTicks = TimeSpan.FromMinutes(RewardTimeMinute).Ticks;
                
                // The shared stamp is set to now only while it is zero, so later calls keep the
                // same start until RecvReward zeroes it after a claim.
                if (BaseManager<GameEventManager>.Instance.OnLineRewardRemainTime == 0)
                {
                    BaseManager<GameEventManager>.Instance.OnLineRewardRemainTime = DateTime.Now.Ticks;
                }
                
                // 시간이 남아있을 때 
                if (nRemain > 0)
                {
                    // Target equals stamp plus full step duration minus time already applied; with
                    // the numbers above and a stamp T, the countdown ends at T plus 20 minutes.
                    m_TimeChecker.SetTimeChecker(BaseManager<GameEventManager>.Instance.OnLineRewardRemainTime
                                                 + nRewardTimeTicks - m_CurrentGameEventInstance.EVENT_APPLY_DURATION, 0);

                    if (m_TimeChecker.IsTimeChecking())
                    {
                        bStartRemainTime = true;
                    }
                }
                else
                {
                    bStartRemainTime = false;
                    if (m_Remain_Label != null)
                    {
                        m_Remain_Label.text = string.Empty;
                    }
                }
            }
        }
    }

    int _sortEventID(GameEventInstance Data1, GameEventInstance Data2)
    {
        // The same reference compares equal; otherwise the order depends only on GAME_EVENT_ID.
        if( Data1 == Data2 )
            return 0;

        int orderValue = this.OrderValue;

        // With OrderValue -1, a larger Data1 id returns 1 and sorts after Data2, so ids 3 and 1
        // sort as 1, 3.
        if( Data1.GAME_EVENT_ID > Data2.GAME_EVENT_ID )
            return -orderValue;
        else if( Data1.GAME_EVENT_ID < Data2.GAME_EVENT_ID )
            return orderValue;
        return 0;
    }

    private void Refresh()
    {
        if (m_gameEventType == GameEventType.EVENT_TYPE_NONE)
        {
            return;
            
        }

        
        if (m_ToolTip_Label != null)
        {
            m_ToolTip_Label.text = BaseManager<StringTable>.Instance.GetString(GameEventTemplate.SettingData.ONLINE_REWARD_TOOLTIP);
        }
        
        for (int i = 0; i < m_listRewardInfo.Count; i++)
        {
            // Slot i shows template i; slots beyond the template count keep the blank state Init
            // gave them.
            if (i+1 > listGameEventTemplate.Count)
            {
                break;
            }
            if (m_listRewardInfo[i] == null)
            {
                continue;
            }

            if (listGameEventTemplate[i] == null)
            {
                continue;
            }

            if (m_listRewardInfo[i].GetCheckObject == null
                || m_listRewardInfo[i].RewardIcon == null
                || m_listRewardInfo[i].RewardCountLabel == null)
            {
                continue;
            }
            GameEventTemplate gameEventTemplate = listGameEventTemplate[i];

            if (gameEventTemplate == null)
            {
                continue;
            }
            // The post template is found by the template's key and its m_index as a string.
            PostTemplateData postTemplateData = BaseManager<PostTemplateManager>.Instance.GetLoginRewardPostTemplate(gameEventTemplate.m_postTemplateKey, gameEventTemplate.m_index.ToString());

            if (postTemplateData == null)
            {
                continue;
            }

            string strRewardIconName = GetRewardItemName(postTemplateData);
            
            // The count has an x prefix and grouped thousands, so 1500 becomes x1,500.
            m_listRewardInfo[i].RewardCountLabel.text = StringUtils.Append("x", postTemplateData.DATA_ID_COUNT.ToString("#,##0"));
            m_listRewardInfo[i].RewardIcon.spriteName = strRewardIconName;
        }

        // The loop walks steps in ascending id order and stops at the first step with no progress,
        // meaning DO_TIME zero.
        m_bIsGetAllReward = false;
   
        if (listGameEventInstance != null)
        {
            for (int i = 0; i < listGameEventInstance.Count; i++)
            {
                if (m_listRewardInfo.Count <= i)
                {
                    continue;
                }

                if (m_listRewardInfo[i] == null)
                {
                    continue;
                }
                if(listGameEventInstance[i] == null)
                {
                    continue;
                }
                // A nonzero DO_TIME marks the step as claimable; the check mark shows whether it
                // was already received.
                m_bCanGetReward = listGameEventInstance[i].DO_TIME == 0 ? false : true;
                m_listRewardInfo[i].GetCheckObject.SetActive(listGameEventInstance[i].GET_REWARD);
                _SetButtonObject(m_bCanGetReward);
                if (m_bCanGetReward == false)
                {
                    // Keeps an earlier step that has progress but is unreceived as the tracked
                    // one. Example: step 1 has DO_TIME nonzero and GET_REWARD false, and step 2
                    // has DO_TIME zero and GET_REWARD false. At step 2 the tracked step stays step
                    // 1 and the button shows. Had step 1 been received, step 2 would become
                    // tracked with the button hidden.
                    if (listGameEventInstance[i].GET_REWARD == false 
                    && m_CurrentGameEventInstance != null 
                    && m_CurrentGameEventInstance.DO_TIME != 0 
                    && m_CurrentGameEventInstance.GET_REWARD == false)
                    {
                        m_bCanGetReward = true;
                        _SetButtonObject(m_bCanGetReward);
                        Debug.ForceLogError("m_CurrentGameEventInstance ID  : " + m_CurrentGameEventInstance.GAME_EVENT_ID );
                        
                        break;

                    }
                    m_CurrentGameEventInstance = listGameEventInstance[i];
                    Debug.ForceLogError("m_CurrentGameEventInstance ID  : " + m_CurrentGameEventInstance.GAME_EVENT_ID );
                    break;
                }
                else if (m_bCanGetReward)
                {
                    m_CurrentGameEventInstance = listGameEventInstance[i];
                    // Only the last step, index OnLineRewardCount - 1, can finish the page: once
                    // it is received the button hides and all rewards count as received.
                    if (i == HavanaGlobal.OnLineRewardCount - 1)
                    {
                        if (m_CurrentGameEventInstance.GET_REWARD == true)
                        {
                            _SetButtonObject(false);
                            m_bIsGetAllReward = true;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
        else
        {
            _SetButtonObject(false);
        }
        
    }
    private void Update()
    {
        if (bStartRemainTime == false) return;
        
        if (m_TimeChecker != null && m_Remain_Label != null)
        {
              // Redrawn every frame from the checker's remaining hours, minutes and seconds,
              // prefixed with the localized tooltip and " : ".
              var restHours = m_TimeChecker.GetRestHours();
                var restMinutes = m_TimeChecker.GetRestMinutes();
                var restSeconds = m_TimeChecker.GetRestSeconds();
                
                string timeRemainString = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_TIME_REMAIN_OVER_HOUR_MIN_SEC),
                    restHours, restMinutes, restSeconds);

                string rewardTimeToolTip = BaseManager<StringTable>.Instance.GetString(GameEventTemplate.SettingData.STRING_ONLINE_REWARD_TIME_TOOLTIP);

                m_Remain_Label.text = StringUtils.Append(rewardTimeToolTip , " : " , timeRemainString);
                
                if (m_TimeChecker.IsTimeChecking() == false)
                {
                    m_Remain_Label.text = string.Empty;
                    // 보상이 해소 되었다면 
                    if (m_CurrentGameEventInstance != null)
                    {
                        // 게임 이벤트의 타임이 0 이라면 다음 단계로 넘어 가지 않았다는 말과 동일 함 
                        bCheckNewGameEvent = m_CurrentGameEventInstance.DO_TIME == 0 ? false : true;

                        // While DO_TIME stays zero, bStartRemainTime remains true, so this check
                        // and the label clear repeat each frame until the tracked step reports
                        // progress.
                        if (bCheckNewGameEvent)
                        {
                            // Cleared before SetRemainTime, which starts it again when the next
                            // step still has time left.
                            bStartRemainTime = false;
                            // Refresh picks the next tracked step before SetRemainTime reads it.
                            Refresh();
                            SetRemainTime();
                            bCheckNewGameEvent = false;
                        }
                    }

                }
        }
    }

    private void _SetButtonObject(bool bActive)
    {
        if (m_GetButtonObject != null)
        {
            m_GetButtonObject.SetActive(bActive);
        }
    }

    private string GetRewardItemName(PostTemplateData _postTemplate)
    {
        string itemName = string.Empty;
        
        // Item-template rewards parse DATA_ID as an int and use that item's icon.
        if (_postTemplate.DATA_ID_TYPE == ePostDataIDType.ITEM_TEMPLATE_ID)
        {
            int DataID = HavanaGlobal.GetInteger(_postTemplate.DATA_ID);
            return BaseManager<ItemManager>.Instance.GetItemInfo( DataID, eItemInfoDataType.ICON );
        }

        else if (_postTemplate.DATA_ID_TYPE == ePostDataIDType.ITEM_PACKAGE_ID)
        {
            // A package reward uses the icon of the package's first item; an empty list or a null
            // first entry gives an empty name.
            List<ItemPackageInfo> list = BaseManager<ItemPackageManager>.Instance.GetPackageItemList( _postTemplate.DATA_ID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM );

            if (list == null || list.Count == 0)
            {
                return itemName;
            }

            if (list[0] == null)
            {
                return itemName;
            }

            return BaseManager<ItemManager>.Instance.GetItemInfo( list[0].DATA_ID_INT, eItemInfoDataType.ICON );
        }
        
        // Any other data id type has no icon and returns an empty name.
        return itemName;
    }
    
    private void SetCheckReward(int nGetRewardIndex)
    {
        for (int i = 0; i < m_listRewardInfo.Count; i++)
        {
            if (m_listRewardInfo[i] == null)
            {
                continue;
            }
            if (m_listRewardInfo[i].GetCheckObject == null)
            {
                continue;
            }
            // Slots up to and including nGetRewardIndex are checked, so index 1 checks slots 0 and
            // 1 and -1 checks none.
            if (i <= nGetRewardIndex)
            {
                m_listRewardInfo[i].GetCheckObject.SetActive(true);
            }
            else
            {
                m_listRewardInfo[i].GetCheckObject.SetActive(false);
            }
        }
    }
    
    
    public void OnClickRecv()
    {
        if (m_CurrentGameEventInstance == null)
        {
            return;
        }

        if (m_bCanGetReward == false)
        {
            return;
        }

        if (m_bIsGetAllReward == true)
        {
            return;
        }

        // Claims the tracked step by its event id; RecvReward runs with the reply.
        BaseManager<NetworkManager>.Instance.SendGetOnLineEventReward( m_CurrentGameEventInstance.GAME_EVENT_ID, RecvReward );
        
    }

    void RecvReward(object recvBody)
    {
        var user_self = BaseManager<UserManager>.Instance.GetSelf();

        // Success is read from the user's last packet result, not from recvBody; on failure the
        // page is left unchanged.
        if (user_self.DATA_SET.LastPacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            return;
        }
        
        RefreshList();
        // The shared stamp is zeroed before SetRemainTime, so the next step's countdown starts
        // from now.
        BaseManager<GameEventManager>.Instance.OnLineRewardRemainTime = 0;
        Refresh();
        SetRemainTime();
    }

    void RefreshList()
    {
        // Cleared first so a null list from the user leaves no steps rather than stale ones.
        listGameEventInstance.Clear();
        List<GameEventInstance> listEventInstance = BaseManager<UserManager>.Instance.GetSelf().GameEvent_Instance_manager.GetGameEventList(m_gameEventType);
        if (listEventInstance != null)
        {
            listGameEventInstance.AddRange(listEventInstance);
            listGameEventInstance.Sort(_sortEventID);
        }
    }
}
