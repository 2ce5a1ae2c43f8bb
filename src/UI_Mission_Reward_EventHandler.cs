/*
 * Shows mission rewards one at a time in a popup that destroys itself when it runs out.
 * SetItemInstanceList merges the immediate rewards, then the post-box rewards, into one list.
 * Assigning that list through LIST_ITEM_INSTANCE_INFO resets the cursor and shows the first entry.
 * Update moves to the next entry once the timer reaches m_fAutoDeleteDelayTime, and a click does
 * the same once the timer passes m_fIgnoreClickDelayTime. When the list is missing or used up, the
 * object is destroyed, and OnDisable runs the stored callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class UI_Mission_Reward_EventHandler : CacheObject
{
    #region [ ### - LIST_ITEM_INSTANCE_INFO - ### ]
    /// <summary>
    /// Setting the list restarts from entry 0 and shows it at once, or closes the popup when the
    /// list is null or empty.
    /// </summary>
    public List<RewardInfo> LIST_ITEM_INSTANCE_INFO
    {
        get
        {
            return m_listItemInstance;
        }
        set
        {
            m_listItemInstance = value;

            Init();
            RefreshList();
        }
    }
    #endregion


    public enum eRewardType
    {
        Immediately,    // 즉시 지급
        SendPostBox,    // 우편 지급
    }

    public class RewardInfo
    {
        public eRewardType rewardType;
        public ItemInstanceInfo itemInstanceInfo;

        public RewardInfo(eRewardType rewardType, ItemInstanceInfo itemInstanceInfo)
        {
            this.rewardType = rewardType;
            this.itemInstanceInfo = itemInstanceInfo;
        }
    }
    [SerializeField]
    private Animator m_Animator;

    [SerializeField]
    private UILabel m_RewardItemName;

    [SerializeField]
    private CommonItemGrid m_ItemGrid;

    /// <summary>
    /// Index of the next entry to show; RefreshList reads it and then increments it, so after entry
    /// 0 is shown it holds 1.
    /// </summary>
    private int m_nIndex = 0;

    private RewardInfo m_MissionItemInstance = null;
    private List<RewardInfo> m_listItemInstance = null;

    [SerializeField]
    private float m_fAutoDeleteDelayTime = 3f;      // 3초 경과 후 자동 삭제

    [SerializeField]
    private float m_fIgnoreClickDelayTime = 1f;     // 클릭 무시 시간

    /// <summary>
    /// Seconds since the current entry was shown; Init and Refresh reset it.
    /// </summary>
    private float m_fElapsedTime;

    private Action m_CallBack = null;

    public void SetItemInstanceList(IEnumerable<ItemInstanceInfo> immediatelyItemInstanceList, //즉시 지급 아이템 리스트
        IEnumerable<ItemInstanceInfo> sendPostBoxItemInstanceList,  // 우편함 발송 리스트
        Action callback)
    {
        List<RewardInfo> MergeItemList = new List<RewardInfo>();
        if (immediatelyItemInstanceList != null)
        {
            foreach (ItemInstanceInfo t in immediatelyItemInstanceList)
            {
                MergeItemList.Add(new RewardInfo(eRewardType.Immediately, t));
            }
        }

        if(sendPostBoxItemInstanceList != null)
        {
            foreach (ItemInstanceInfo t in sendPostBoxItemInstanceList)
            {
                MergeItemList.Add(new RewardInfo(eRewardType.SendPostBox, t));
            }
        }

        // The callback is stored only after the list has been applied.
        LIST_ITEM_INSTANCE_INFO = (MergeItemList);
        m_CallBack = callback;
    }

    void Awake()
    {
        if (m_Animator == null)
        {
            m_Animator = GetComponentInChildren<Animator>(true);
        }
    }

    void OnEnable()
    {
        // Resets the cursor and timer on every enable; if no list is ever set, Update closes the
        // popup once the timer reaches the auto-delete delay.
        Init();

        UIGateKeeper.SuperOpen();
    }

    /// <summary>
    /// Clears the callback right after running it, so it runs once per list, and drops the list and
    /// current entry.
    /// </summary>
    void OnDisable()
    {
        if (m_CallBack != null)
        {
            m_CallBack();
        }

        m_CallBack = null;
        m_MissionItemInstance = null;
        m_listItemInstance = null;
    }

    private void Init()
    {
        m_MissionItemInstance = null;
        m_fElapsedTime = 0.0f;
        m_nIndex = 0;
    }

    /// <summary>
    /// With 2 entries: entry 0 is shown and the index becomes 1; after the delay entry 1 is shown
    /// and the index becomes 2; on the next advance 2 &gt;= Count, so the popup is destroyed.
    /// </summary>
    private void RefreshList()
    {
        if (m_listItemInstance == null || m_listItemInstance.Count <= m_nIndex)
        {
            CloseUI();
            return;
        }

        m_MissionItemInstance = m_listItemInstance[m_nIndex];
        ++m_nIndex;

        Refresh();
    }

    private void Refresh()
    {
        if (m_MissionItemInstance == null)
        {
            CloseUI();
            return;
        }

        // Both reward types fill the grid the same way; they differ only in the string-table key
        // for the label, which is formatted with the item's name and count.
        var itemInstanceInfo = m_MissionItemInstance.itemInstanceInfo;
        BaseItemTemplate itemTemplate = itemInstanceInfo.Template;
        if (itemTemplate != null)
        {
            if (m_MissionItemInstance.rewardType == eRewardType.Immediately)
            {
                if (m_ItemGrid != null)
                {
                    m_ItemGrid.SetData(itemTemplate, false);
                }

                string itemRewardName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.NAME));

                // #{0} 획득 했습니다.
                if (m_RewardItemName != null)
                {
                    m_RewardItemName.text = string.Format(BaseManager<StringTable>.Instance.GetString("MISSION_COMPLETE_REWARD_RESULT_TOOLTIP"), itemRewardName, m_MissionItemInstance.itemInstanceInfo.Count.ToString());
                }
            }
            else
            {
                if (m_ItemGrid != null)
                {
                    m_ItemGrid.SetData(itemTemplate, false);
                }

                string itemRewardName = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.NAME));

                //#{0} 획득 보상이 우편함으로 발송되었습니다.
                if (m_RewardItemName != null)
                {
                    m_RewardItemName.text = string.Format(BaseManager<StringTable>.Instance.GetString("MISSION_COMPLETE_REWARD_RESULT_POST_CHECK_TOOLTIP"), itemRewardName, m_MissionItemInstance.itemInstanceInfo.Count);
                }
            }
        }
            

        // The timer and animator state are reset even when the template is null, so every entry
        // gets a full display period.
        m_fElapsedTime = 0f;

        if (m_Animator != null)
        {
            m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 1);
        }
    }

    void Update()
    {
        // With the default 3 seconds, each entry stays about 3 seconds unless it is clicked.
        m_fElapsedTime += Time.smoothDeltaTime;

        if (m_fElapsedTime >= m_fAutoDeleteDelayTime)
        {
            RefreshList();
        }
    }

    /// <summary>
    /// 알림창 클릭.
    /// </summary>
    public void OnClickBack()
    {
        // With the defaults, clicks in the first second of an entry are ignored, and later clicks
        // skip to the next entry.
        if (m_fElapsedTime < m_fIgnoreClickDelayTime)
        {
            // 너무 이른 클릭은 무시
            return;
        }

        RefreshList();
    }

    private void CloseUI()
    {
        // Destroys the whole popup object through NGUITools.Destroy.
        NGUITools.Destroy(SelfObject);
    }
}
