/*
 * Runs the friend-list page. Refresh asks the server for data only when the static refresh gate
 * allows it; otherwise it redraws from current data at once. Either way the caller's completion
 * callback runs. RefreshView redraws through the base class and then syncs the sort-selector
 * buttons and the send-all button. SortType and IsAscending drive _SortComparer, which picks one
 * of three comparers and falls back to the others on ties. The sort dropdown's reverse tween arms
 * onTweenEnd so that OnEndTween hides the dropdown after folding. Send-all replies are dispatched
 * on the stored packet result.
 */
using System;
using UnityEngine;

public class Ui_FriendList_EventHandler : Ui_Friend_BasePageHandler
{
    private delegate int SortFunction(FriendInstanceData Data1, FriendInstanceData Data2);
    private delegate void TweenFinishFunc();

    /// <summary>
    /// Static, so every instance of this page shares one refresh gate.
    /// </summary>
    private static st_UI_refreshInfo friendListRefresh;
    
    [SerializeField]
    private TweenScale          m_SortSpreadTween;
    [SerializeField]
    private GameObject          m_SortSpreadObject;
    [SerializeField]
    private GameObject          m_NicknameSortButton;
    [SerializeField]
    private GameObject          m_ConnectSortButton;
    [SerializeField]
    private GameObject          m_LevelSortButton;
    [SerializeField]
    protected bool            IsAscending;
    [SerializeField]
    protected eFriendSortType   SortType;

    [SerializeField]
    private GameObject          m_AscendingSortButton;
    [SerializeField]
    private GameObject          m_DiscendingSortButton;

    // 날림
    [SerializeField]
    private GameObject m_ActiveAllSendButton;
    [SerializeField]
    private GameObject m_DisableAllSendButton;

    private TweenFinishFunc onTweenEnd;

    protected enum eFriendSortType
    {
        NAME,
        CONNECT,
        LEVEL,
        MAX_COUNT
    }

    /// <summary>
    /// Array order must match the enum values (NAME 0, CONNECT 1, LEVEL 2), because _SortComparer
    /// indexes it by casting SortType.
    /// </summary>
    private SortFunction[] m_SortFunction = new SortFunction[] { _SortNickname, _SortConnect, _SortLevel };

    public override void Refresh(System.Action onRefreshEndMethod = null)
    {
        // 갱신 시작 할 때 미리 초기화를 진행
        InitView();

        // 끝났을 때를 알려줄 함수
        m_OnRefreshEnd = onRefreshEndMethod;

        // When the gate is closed, _OnReceiveRefresh runs synchronously with null. m_OnRefreshEnd
        // is set beforehand because that method reads it.
        if (friendListRefresh.IsAbleRefresh())
        {
            BaseManager<NetworkManager>.Instance.SendGameFriend_Refresh(_OnReceiveRefresh);
            friendListRefresh.Refresh();
        }
        else
            _OnReceiveRefresh(null);
    }

    private void _OnReceiveRefresh(object recvBody)
    {
        // 서버에서 친구 갲신 데이터를 가지고 온 후 화면에 뿌리기
        RefreshView();

        // 갲신이 끝난 데이터를 송신자에게 알려줌
        if (m_OnRefreshEnd != null)
            m_OnRefreshEnd();
    }

    protected override void SetDataSetting()
    {
        // TimeSpan.TicksPerSecond is 10,000,000 ticks, so the interval is one second.
        friendListRefresh.Interval = TimeSpan.TicksPerSecond;
    }

    public override void Awake()
    {
        base.Awake();

        m_SortFunction[(int)eFriendSortType.NAME]       = _SortNickname;
        m_SortFunction[(int)eFriendSortType.CONNECT]    = _SortConnect;
        m_SortFunction[(int)eFriendSortType.LEVEL]      = _SortLevel;
    }

    protected override void SetFriendList()
    {
        m_FriendList = Parent_Handler.GetFriendList();
    }

    public override void RefreshView()
    {
        base.RefreshView();
        _RefreshSortButtons();

        _RefreshAllSendButton();
    }

    /// <summary>
    /// With no dropdown object this always opens; otherwise it toggles on the object's activeSelf.
    /// </summary>
    public void OnSpreadSortType()
    {
        if (m_SortSpreadObject == null)
        {
            Spread_SelectSort(true);
            return;
        }

        if (m_SortSpreadObject.activeSelf)
            Spread_SelectSort(false);
        else
            Spread_SelectSort(true);
    }

    private void OnFoldSortTypes()
    {
        if (m_SortSpreadObject != null)
            m_SortSpreadObject.SetActive(false);
    }

    private void _RefreshSortButtons()
    {
        if (m_NicknameSortButton != null)   m_NicknameSortButton.SetActive(SortType == eFriendSortType.NAME);
        if (m_ConnectSortButton != null)    m_ConnectSortButton.SetActive(SortType == eFriendSortType.CONNECT);
        if (m_LevelSortButton != null)      m_LevelSortButton.SetActive(SortType == eFriendSortType.LEVEL);

        if (m_AscendingSortButton != null)  m_AscendingSortButton.SetActive(IsAscending);
        if (m_DiscendingSortButton != null) m_DiscendingSortButton.SetActive(IsAscending == false);
    }

    /// <summary>
    /// true activates and plays forward. false plays in reverse and arms OnFoldSortTypes, unless
    /// the dropdown is already inactive. Nothing happens when the tween reference is missing.
    /// </summary>
    private void Spread_SelectSort(bool direction)
    {
        if (m_SortSpreadTween != null)
        {
            if (direction)
            {
                if (m_SortSpreadObject != null)
                    m_SortSpreadObject.SetActive(true);
                
                m_SortSpreadTween.enabled = true;
                m_SortSpreadTween.PlayForward();
                // Clearing the callback stops a fold armed earlier from hiding the dropdown when
                // this open tween ends.
                onTweenEnd = null;                
            }
            else
            {
                if (m_SortSpreadObject != null && m_SortSpreadObject.activeSelf == false)
                    return;

                m_SortSpreadTween.enabled = true;
                m_SortSpreadTween.PlayReverse();
                // The object stays active until OnEndTween runs this callback, so the reverse
                // animation is visible.
                onTweenEnd = OnFoldSortTypes;
            }
        }
    }

    /// <summary>
    /// A null list returns early and leaves both buttons as they were. An empty list, or one where
    /// no VALID_TIME is earlier than now, shows the disabled button.
    /// </summary>
    private void _RefreshAllSendButton()
    {
        // 선물 보낼 수 있는 친구가 한명이라도 있는지 찾기
        if (m_FriendList == null)
            return;

        bool isActiveButton = false;
        foreach (FriendInstanceData instance in m_FriendList)
        {
            // Both sides are in DateTime ticks. A friend whose VALID_TIME lies in the past counts
            // as sendable, and one match is enough.
            if (instance.VALID_TIME < DateTime.Now.Ticks)
            {
                isActiveButton = true;
                break;
            }
        }

        // 기능 비활성화라면 무조건 끄기
        if (BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.ValidGiftSend() == false)
            isActiveButton = false;

        if (m_ActiveAllSendButton != null)      m_ActiveAllSendButton.SetActive(isActiveButton);
        if (m_DisableAllSendButton != null)     m_DisableAllSendButton.SetActive(isActiveButton == false);
    }

    /// <summary>
    /// This only acts after a reverse fold has set onTweenEnd; after an open it does nothing.
    /// </summary>
    public void OnEndTween()
    {
        if (onTweenEnd != null)
            onTweenEnd();
    }

    /// <summary>
    /// Picking the type already selected only folds the dropdown. Otherwise the type changes first,
    /// so RefreshView sorts with the new type.
    /// </summary>
    public void OnClick_Sort_NickName()
    {
        if (SortType == eFriendSortType.NAME)
        {
            Spread_SelectSort(false);
            return;
        }

        SortType = eFriendSortType.NAME;
        Spread_SelectSort(false);
        RefreshView();
    }

    public void OnClick_Sort_ConnectTime()
    {
        if (SortType == eFriendSortType.CONNECT)
        {
            Spread_SelectSort(false);
            return;
        }

        SortType = eFriendSortType.CONNECT;
        Spread_SelectSort(false);
        RefreshView();
    }

    public void OnClick_Sort_Level()
    {
        if (SortType == eFriendSortType.LEVEL)
        {
            Spread_SelectSort(false);
            return;
        }

        SortType = eFriendSortType.LEVEL;
        Spread_SelectSort(false);
        RefreshView();
    }

    public void ToggleSortOrder()
    {
        IsAscending = !IsAscending;
        RefreshView();
    }

    /// <summary>
    /// Nulls always sort last, ahead of any direction flip. With IsAscending false, toggleValue is
    /// 1 and the comparers' own order holds: nicknames A to Z, latest login first, highest level
    /// first. Example: levels 10 and 5 make _SortLevel return -1 (10 first). With IsAscending true
    /// that becomes 1, so 5 comes first.
    /// </summary>
    protected override int _SortComparer(FriendInstanceData Data1, FriendInstanceData Data2)
    {
        if (Data1 == null) return 1;
        if (Data2 == null) return -1;

        if (ReferenceEquals(Data1, Data2))
            return 0;

        int toggleValue = IsAscending ? -1 : 1;

        int funcResult = m_SortFunction[(int)SortType].Invoke(Data1, Data2);
        if (funcResult != 0)
            return funcResult * toggleValue;

        // 일단 상태 값이 동일하니, 다른 요소에 따라서 정렬시켜봅니다.
        for (int i = 0; i < (int)eFriendSortType.MAX_COUNT; ++i)
        {
            // Tie-breaks try the remaining comparers in enum order, skipping the primary one.
            // Their results are also flipped by toggleValue.
            if (i == (int)SortType)
                continue;

            // This guards against an array shorter than MAX_COUNT or an empty slot.
            if (m_SortFunction.Length > i && m_SortFunction[i] != null)
            {
                funcResult = m_SortFunction[i].Invoke(Data1, Data2);
                if (funcResult != 0)
                    return funcResult * toggleValue;
            }
        }

        // Only reached when all three comparers tie. The base result is not multiplied by
        // toggleValue.
        return base._SortComparer(Data1, Data2);
    }

    private static int _SortNickname(FriendInstanceData Data1, FriendInstanceData Data2)
    {
        if (ReferenceEquals(Data1, Data2)) return 0;
        if (Data1 == null) return 1;
        if (Data2 == null) return -1;

        string strName1 = Data1.FRIEND_NICK_NAME;
        string strName2 = Data2.FRIEND_NICK_NAME;

        // CompareTo's sign is normalized to -1, 0 or 1.
        int comparer = strName1.CompareTo(strName2);
        if (comparer > 0)       return 1;
        else if(comparer < 0)   return -1;
        else                    return 0;
    }

    private static int _SortConnect(FriendInstanceData Data1, FriendInstanceData Data2)
    {
        if (ReferenceEquals(Data1, Data2)) return 0;
        if (Data1 == null) return 1;
        if (Data2 == null) return -1;

        // A larger LastLoginTicks means a later login and returns -1, so recent logins come first
        // by default.
        long strName1 = Data1.REPRESENT_INSTANCE.LastLoginTicks;
        long strName2 = Data2.REPRESENT_INSTANCE.LastLoginTicks;

        if (strName1 > strName2) return -1;
        else if (strName1 < strName2) return 1;
        else return 0;
    }

    private static int _SortLevel(FriendInstanceData Data1, FriendInstanceData Data2)
    {
        if (ReferenceEquals(Data1, Data2)) return 0;
        if (Data1 == null) return 1;
        if (Data2 == null) return -1;

        int strName1 = Data1.REPRESENT_INSTANCE.GetAccountLevel();
        int strName2 = Data2.REPRESENT_INSTANCE.GetAccountLevel();

        if (strName1 > strName2)
            return -1;
        else if (strName1 < strName2)
            return 1;
        else
            return 0;
    }



    /// <summary>
    /// The outcome is handled in OnReceiveManyGift, which reads the stored packet result rather
    /// than the reply body.
    /// </summary>
    public void OnClickSendEnergyAll()
    {
        BaseManager<NetworkManager>.Instance.SendGameFriend_SendGift_All(OnReceiveManyGift);
    }

    private void OnReceiveManyGift(object recvBody)
    {
        ePacketResult Result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;

        switch (Result)
        {
            case ePacketResult.PACKET_RESULT_SUCCESSED:
                BaseManager<UIManager>.Instance.ShowVolatilePopup(
                    FriendSettings.FriendGiftAllString(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendSendUserCount,
                    BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendRewardCount));
                // Both counters are zeroed once they are shown, before the list is redrawn.
                BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendSendUserCount = 0;
                BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendRewardCount = 0;
                RefreshView();
                break;
            // Calls Refresh with no callback. Inside the one-second gate this only redraws from
            // current data. Results not listed in this switch get no UI response.
            case ePacketResult.PACKET_RESULT_FRIEND_NOT_EXISTS_SENDABLE:
                // 전제조건(보낼 수 있는 친구가 있어야 버튼이 표시됨) 이 달라졌으니
                // 리스트 갱신
                Refresh();
                break;
            // This reports a partial send with its own text, then resets and redraws the same way
            // as the success case.
            case ePacketResult.PACKET_RESULT_FRIEND_SEND_GIFT_DAILY_LIMIT:
                // 하트 일부 발송에 성공함 
                BaseManager<UIManager>.Instance.ShowVolatilePopup(
                    FriendSettings.FriendGiftAll_Partial_String(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendSendUserCount,
                    BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendRewardCount));
                BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendSendUserCount = 0;
                BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_FriendRewardCount = 0;
                RefreshView();
                break;
        }
    }

    protected override string GetEmptyFriendString()
    {
        return BaseManager<StringTable>.Instance.GetString("STRING_FRIEND_NONEXISTENCE_MESSAGE");
    }
}
