/*
 * Draws one day cell of an attendance reward page: Refresh takes the cell's day number, fills a
 * reward list either from cycling period data or from a post template, then draws the first two
 * rewards and the acquired and today markers. The markers compare the player's attendance instance
 * for the parent page's type with this day number, so the cell shows none of that state until
 * ParentPage is set. PlayCheckAnimation and OnAcquired_Object let outside code play the check
 * animation and show the acquired mark directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Security.Cryptography;

/// <summary>
/// Desription : 출석 체크 Grid Item
/// Date       : 2014-11-18
/// </summary>

public class LoginReward_GridItem_EventHandler : CacheObject
{
	/// <summary>
	/// Supplies the reward type used for every lookup; Refresh and the marker methods stop early
	/// while it is null.
	/// </summary>
	public LoginReward_BasePage ParentPage = null;                      // 소속되어있는 Page

    [SerializeField] UISprite m_RewardItemIcon_Sprite;                  // 보상 아이콘
    [SerializeField] UILabel m_RewardItemCount_Label;                   // 보상 갯수 표시용
    [SerializeField] UISprite m_RewardItemIcon_Sprite_2;                // 보상 아이콘 ( 2번 )
    [SerializeField] UILabel m_RewardItemCount_Label_2;                 // 보상 갯수 표시용 ( 2번 )

    [SerializeField] GameObject m_Acquired_Sprite;                      // 보상수령 체크 표시

    [SerializeField] GameObject m_TodayLine_Sprite;                     // 오늘 위치 표시용 선
    [SerializeField] Animator m_Animator;                               // CheckAni Animator
    /// <summary>
    /// Shared by both reward slots; whichever soul stone item is drawn last is the one it shows.
    /// </summary>
    [SerializeField] CommonItemGrid m_SoulStone;                        // 소울 스톤 Item
    struct stRewardItemData
    {
        public int ItemID;
        public int ItemCount;
    }

    List<stRewardItemData> rewardList = new List<stRewardItemData>();   // 보상 아이템 목록
    /// <summary>
    /// The 1-based day number given to Refresh, compared against the instance's ACQUIRE_COUNT.
    /// </summary>
    int m_nRewardDayCount;                                              // 출석체크 순번

    // DayItem 초기화
    public void InitGrid()
    {
        // Hides the acquired mark, today line and soul stone; runs from Awake and can be called
        // again to reset the cell.
        if (m_Acquired_Sprite != null)
        {
            m_Acquired_Sprite.SetActive(false);
        }

        if (m_TodayLine_Sprite != null)
        {
            m_TodayLine_Sprite.SetActive(false);
        }

        if (rewardList == null)
            rewardList = new List<stRewardItemData>();

        if (m_SoulStone != null)
        {
            m_SoulStone.gameObject.SetActive(false);
        }

    }

    // Awake
    void Awake()
    {
        InitGrid();
    }

    #region LogInRewardList

    // 보상 정보 초기화
    public void Refresh(int nRewardNumber)
    {
        // Stored before the ParentPage check so the day number is kept even when nothing can be
        // drawn yet.
        m_nRewardDayCount = nRewardNumber;

        if (ParentPage == null)
            return;

        // 출석 보상 객체 가져옴
        LogInReward_Instance LogInInstance = BaseManager<UserManager>.Instance.GetSelf().Login_Instance.GetLoginRewardInstance(ParentPage.GetLoginType());
        eLogInRewardType rewardPage = ParentPage.GetLoginType();


        // LogInInstance may be null here; without an instance the post template path is used.
        if (LogInInstance != null && LogInInstance.TEMPLATE.EXPIRE_TYPE == eLoginExpireType.CYCLE)
        {
            // Cycle tracks read per-day rewards from period data for the page type instead of the
            // post template.
            if (rewardList == null)
                rewardList = new List<stRewardItemData>();

            // The list is cleared before the lookups, so an early return below leaves it empty
            // while the icons and markers keep their previous state.
            rewardList.Clear();

            LoginRewardInfo_Period Period = LoginRewardInfoGetter_Client.GetRewardInfo(rewardPage);
            if (Period == null)
                return;

            // Period day data is zero-based while day numbers start at 1, so day 1 reads entry 0.
            LoginRewardInfo_Day dayItem = Period.GetDayData(nRewardNumber - 1);
            if (dayItem == null ||
                dayItem.ItemTID == null ||
                dayItem.ItemCount == null)
                return;

            // ItemTID and ItemCount are read as parallel lists indexed together, with ItemTID's
            // length driving the loop.
            for (int i = 0; i < dayItem.ItemTID.Count; ++i)
            {
                stRewardItemData stReward = new stRewardItemData();
                stReward.ItemID = dayItem.ItemTID[i];
                stReward.ItemCount = dayItem.ItemCount[i];

                rewardList.Add(stReward);
            }
        }
        else
        {
            // The post template is keyed by the reward type's enum name and the day number as
            // text, e.g. day 3 is looked up as "3".
            PostTemplateData rewardItem = BaseManager<PostTemplateManager>.Instance.GetLoginRewardPostTemplate(ParentPage.GetLoginType().ToString(), nRewardNumber.ToString());
            if (rewardItem == null)
                return;

            if (rewardList == null)
                rewardList = new List<stRewardItemData>();

            rewardList.Clear();
            // A single template id yields one reward; other DATA_ID_TYPE values leave the list
            // empty.
            if (rewardItem.DATA_ID_TYPE == ePostDataIDType.ITEM_TEMPLATE_ID)
            {
                stRewardItemData stReward = new stRewardItemData();
                stReward.ItemID = Convert.ToInt32(rewardItem.DATA_ID);
                stReward.ItemCount = rewardItem.DATA_ID_COUNT;

                rewardList.Add(stReward);
            }
            else if (rewardItem.DATA_ID_TYPE == ePostDataIDType.ITEM_PACKAGE_ID)	// Package는 POST정보에는 List개념으로 저장되어있지 않고, Package정보를 가져와서 아이템 정보를 처리해야 된다
            {
                List<ItemPackageInfo> listPackageInfo = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(rewardItem.DATA_ID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
                if (listPackageInfo != null)
                {
                    for (int i = 0; i < listPackageInfo.Count; ++i)
                    {
                        if (listPackageInfo[i] == null)
                            continue;

                        stRewardItemData stReward = new stRewardItemData();
                        stReward.ItemID = Convert.ToInt32(listPackageInfo[i].DATA_ID);
                        // Each package entry contributes its MIN_COUNT as the displayed count;
                        // null entries are skipped.
                        stReward.ItemCount = listPackageInfo[i].MIN_COUNT;
                        rewardList.Add(stReward);
                    }
                }
            }

        }
        // _RefreshTodayItem runs after _RefreshItemAcquired, so the today line ends up shown
        // whenever ACQUIRE_COUNT equals this day, even if the check animation has not finished.
        _RefreshItem();
        _RefreshItemAcquired();
        _RefreshTodayItem();
    }
    //-----------------------------------------------------------------------------

    // 체크 시 CheckAni 플레이
    public void PlayCheckAnimation()
    {
        // Falls back to the first Animator found on this object or its children when none was
        // assigned.
        if (m_Animator == null)
            m_Animator = GetComponentInChildren<Animator>();

        if (m_Animator != null)
        {
            m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("GetIndex"), 1);
        }
    }
    //-----------------------------------------------------------------------------

    // Item 정보 갱신
    void _RefreshItem()
    {
        if (rewardList == null)
            return;

        if (rewardList.Count > 0)
        {
            BaseItemTemplate item_template = BaseManager<ItemManager>.Instance.GetItemTemplate(rewardList[0].ItemID);
            if (item_template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_SOUL_STONE)
            {
                if (m_RewardItemIcon_Sprite != null)
                {
                    string strIconSprite = BaseManager<ItemManager>.Instance.GetItemInfo(item_template, eItemInfoDataType.ICON);
                    m_RewardItemIcon_Sprite.spriteName = strIconSprite;
                }

                if (m_RewardItemCount_Label != null)
                {
                    int nRewardCount = rewardList[0].ItemCount;

                    // Without a second count label, all reward counts are summed into the first;
                    // e.g. counts 100, 50 and 25 show as 175, while with the second label the
                    // first shows 100 and the second 50.
                    if (rewardList.Count > 1 && m_RewardItemCount_Label_2 == null)
                    {
                        for (int i = 1; i < rewardList.Count; ++i)
                        {
                            nRewardCount += rewardList[i].ItemCount;
                        }
                    }

                    // The #,##0 format adds group separators and no decimals, e.g. 1500 as 1,500
                    // under a comma-grouping culture.
                    m_RewardItemCount_Label.text = nRewardCount.ToString("#,##0");
                }
            }
            else
            {
                // Soul stones are drawn by the CommonItemGrid instead of the plain icon, and the
                // count shown is this entry's own, with no summing.
                if (m_RewardItemIcon_Sprite != null)
                    m_RewardItemIcon_Sprite.enabled = false;

                if (m_SoulStone != null)
                {
                    m_SoulStone.gameObject.SetActive(true);
                    m_SoulStone.SetData(item_template, false);
                }

                if (m_RewardItemCount_Label != null)
                {
                    int nRewardCount = rewardList[0].ItemCount;
                    m_RewardItemCount_Label.text = nRewardCount.ToString("#,##0");
                }
            }
        }

        // Only the first two rewards are drawn; a third or later entry appears only through the
        // summed count above.
        if (rewardList.Count > 1)
        {
            BaseItemTemplate item_template = BaseManager<ItemManager>.Instance.GetItemTemplate(rewardList[1].ItemID);
            if (item_template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_SOUL_STONE)
            {
                if (m_RewardItemIcon_Sprite_2 != null)
                {
                    string strIconSprite = BaseManager<ItemManager>.Instance.GetItemInfo(item_template, eItemInfoDataType.ICON);
                    m_RewardItemIcon_Sprite_2.spriteName = strIconSprite;
                }

                if (m_RewardItemCount_Label_2 != null)
                {
                    m_RewardItemCount_Label_2.text = rewardList[1].ItemCount.ToString("#,##0");
                }
            }
            else
            {
                if (m_RewardItemIcon_Sprite_2 != null)
                    m_RewardItemIcon_Sprite_2.enabled = false;

                if (m_SoulStone != null)
                {
                    m_SoulStone.gameObject.SetActive(true);
                    m_SoulStone.SetData(item_template, false);
                }

                if (m_RewardItemCount_Label_2 != null)
                {
                    int nRewardCount = rewardList[1].ItemCount;
                    m_RewardItemCount_Label_2.text = nRewardCount.ToString("#,##0");
                }
            }
        }
    }
    //-----------------------------------------------------------------------------

    // 보상수령 체크 표시 갱신
    void _RefreshItemAcquired()
    {
        // 초기화
        if (m_Acquired_Sprite != null)
            m_Acquired_Sprite.SetActive(false);
        if (m_TodayLine_Sprite != null)
            m_TodayLine_Sprite.SetActive(false);

        if (ParentPage == null)
            return;

        // 출석 보상 객체 가져옴
        LogInReward_Instance LogInInstance = BaseManager<UserManager>.Instance.GetSelf().Login_Instance.GetLoginRewardInstance(ParentPage.GetLoginType());
        if (LogInInstance == null)
            return;

        // 지난 날 : 수령 표시
        if (LogInInstance.ACQUIRE_COUNT > m_nRewardDayCount)
        {
            // Days before the current count are already counted, e.g. with ACQUIRE_COUNT 5, cells
            // for days 1 to 4 show the acquired mark.
            if (m_Acquired_Sprite != null)
                m_Acquired_Sprite.SetActive(true);
        }

        // 오늘 : 수령 여부에 따라 표시
        if (LogInInstance.ACQUIRE_COUNT == m_nRewardDayCount)
        {
            // On the current day the today line waits for the parent page's check animation to
            // finish.
            if(ParentPage != null && ParentPage.PlayCheckAniComplate)
            {
                if (m_TodayLine_Sprite != null)
                    m_TodayLine_Sprite.SetActive(true);
            }

            // 출석체크 보상을 받았는지 X
            if (BaseManager<LogInRewardManager>.Instance.IsPendingReward(ParentPage.GetLoginType()) == false)
            {
                // The current day shows the acquired mark only when the reward manager reports no
                // pending reward for this page type.
                if (m_Acquired_Sprite != null)
                    m_Acquired_Sprite.SetActive(true);
            }
        }
    }
    // 오늘 위치 표시 갱신
    void _RefreshTodayItem()
    {
        if (ParentPage == null)
            return;

        // 출석 보상 객체 가져옴
        LogInReward_Instance LogInInstance = BaseManager<UserManager>.Instance.GetSelf().Login_Instance.GetLoginRewardInstance(ParentPage.GetLoginType());
        if (LogInInstance == null)
            return;

        // 오늘 : 위치 표시
        if (LogInInstance.ACQUIRE_COUNT == m_nRewardDayCount)
        {
            if (m_TodayLine_Sprite != null)
                m_TodayLine_Sprite.SetActive(true);
        }
    }
    #endregion LogInRewardList

    #region Click

    // 보상 수령 애니 후 배경에 추가로 File
    public void OnAcquired_Object()
    {
        // Shows the acquired mark without consulting the attendance instance.
        if (m_Acquired_Sprite != null)
            m_Acquired_Sprite.SetActive(true);
    }
    //-----------------------------------------------------------------------------

    public void OnClickItem()
    {
    }

    // Event Reward 받기
    void _RecvReward_EventItem(object recvBody)
    {  
    }
    #endregion Click
}
