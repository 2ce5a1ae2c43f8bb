/*
 * Shows the daily or weekly mission list, chosen by the tab state inherited from
 * UI_BaseMissionPage, with the reset time and a completion summary. Init runs on every enable,
 * blanks the summary widgets and then calls Refresh. Refresh picks the mission info type for the
 * tab, writes the reset time, loads and sorts the missions into the reusable grid and passes the
 * counts to RefreshComplateRate. m_eMissionInfoType is the shared state: Refresh sets it, and the
 * summary, the max-clear request and the reward check all read it. Network replies hand the stored
 * reward lists to ShowRewardEffect with ClearMissionReward as its callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// UI_Daily_Week_Mission_EventHandler
public class UI_Daily_Week_Mission_EventHandler : UI_BaseMissionPage
{
    [SerializeField]
    private GameObject m_ComplateRate;

    [SerializeField]
    private UILabel m_MaxClearTitleLabel;

    [SerializeField]
    private UILabel m_ComplateRateLabel;

    [SerializeField]
    private UISprite m_ComplateRateProgressBar;

    [SerializeField]
    private UISprite m_ComplateRewardSprite;

    [SerializeField]
    private UILabel m_ComplateRewardLabel;

    [SerializeField]
    private GameObject m_MaxClearComplateObject;

    [SerializeField]
    private UILabel m_TimeLabel;

    /// <summary>
    /// Set by Refresh from the tab; if the tab is neither daily nor weekly, the previous value
    /// stays.
    /// </summary>
    private eMissionInfoType m_eMissionInfoType = eMissionInfoType.E_MISSION_INFO_TYPE_DAILY;

    // Method
    private void OnEnable()
    {
        this.Init();
    }

    private void OnDisable()
    {
        // The summary panel is hidden on disable and shown again by Refresh or
        // RefreshComplateRate.
        if (this.m_ComplateRate != null)
        {
            this.m_ComplateRate.SetActive(false);
        }
    }

    public override void Init()
    {
        base.Init();
        if (this.m_ComplateRewardSprite != null)
        {
            this.m_ComplateRewardSprite.spriteName = string.Empty;
        }
        if (this.m_ComplateRewardLabel != null)
        {
            this.m_ComplateRewardLabel.text = string.Empty;
        }
        if (this.m_ComplateRateLabel != null)
        {
            // Placeholder counts shown until Refresh writes the real ratio; a refresh that stops
            // early leaves them in place.
            this.m_ComplateRateLabel.text = "(0 / 0)";
        }
        if (this.m_ComplateRateProgressBar != null)
        {
            this.m_ComplateRateProgressBar.fillAmount = 0f;
        }
        this.Refresh();
    }

    public override void Refresh()
    {
        // The base refresh runs first; without the reusable grid, nothing here is updated.
        base.Refresh();
        if (this.m_ResueGrid == null)
        {
            return;
        }
        string resetTimeString = string.Empty;
        if (this.m_eTapType == eMissionTabType.E_MISSION_TAB_DAILY)
        {
            this.m_eMissionInfoType = eMissionInfoType.E_MISSION_INFO_TYPE_DAILY;
            MissionInfo missionInfo = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo((int)this.m_eMissionInfoType);
            if (missionInfo == null)
            {
                // Without mission info, the time label and the list are left as they were.
                return;
            }
            // The daily format takes hour then minute; the weekly one below adds the day name
            // first.
            resetTimeString = string.Format(BaseManager<StringTable>.Instance.GetString("STRING_MISSION_RESET_TIME_DAILY"), missionInfo.INIT_HOUR, missionInfo.INIT_MIN);
        }
        else if (this.m_eTapType == eMissionTabType.E_MISSION_TAB_WEEK)
        {
            this.m_eMissionInfoType = eMissionInfoType.E_MISSION_INFO_TYPE_WEEK;
            MissionInfo info = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo((int)this.m_eMissionInfoType);
            if (info == null)
            {
                return;
            }
            string dayString = string.Empty;
            // W_DAY runs from 0 for Sunday to 6 for Saturday; any other value leaves the day name
            // empty in the formatted string.
            if (info.W_DAY == 0)
            {
                dayString = BaseManager<StringTable>.Instance.GetString("STRING_SUNDAY");
            }
            else if (info.W_DAY == 1)
            {
                dayString = BaseManager<StringTable>.Instance.GetString("STRING_MONDAY");
            }
            else if (info.W_DAY == 2)
            {
                dayString = BaseManager<StringTable>.Instance.GetString("STRING_TUESDAY");
            }
            else if (info.W_DAY == 3)
            {
                dayString = BaseManager<StringTable>.Instance.GetString("STRING_WEDNESDAY");
            }
            else if (info.W_DAY == 4)
            {
                dayString = BaseManager<StringTable>.Instance.GetString("STRING_THURSDAY");
            }
            else if (info.W_DAY == 5)
            {
                dayString = BaseManager<StringTable>.Instance.GetString("STRING_FRIDAY");
            }
            else if (info.W_DAY == 6)
            {
                dayString = BaseManager<StringTable>.Instance.GetString("STRING_SATURDAY");
            }
            resetTimeString = string.Format(BaseManager<StringTable>.Instance.GetString("STRING_MISSION_RESET_TIME_WEEKLY"), dayString, info.INIT_HOUR, info.INIT_MIN);
        }
        this.m_TimeLabel.text = resetTimeString;
        // Fills m_listMissionInstaceData for the current tab, which is read below.
        base.GetMissionList();
        // With no missions the grid is emptied and RefreshComplateRate is skipped; this return
        // also guarantees TotalCount is never zero there.
        if (this.m_listMissionInstaceData.Count == 0)
        {
            this.m_ResueGrid.ClearItem(false);
            this.m_ResueGrid.InitData(null);
            this.m_ResueGrid.UpdateAllCellData();
            if (this.m_ComplateRate != null)
            {
                this.m_ComplateRate.SetActive(true);
            }
            return;
        }
        // The order from _SortComparer decides the order of the grid rows.
        this.m_listMissionInstaceData.Sort(new Comparison<MissionInstanceData>(this._SortComparer));
        int totalCount = 0;
        int complateCount = 0;
        this.m_ResueGrid.ClearItem(false);
        this.m_ResueGrid.InitData(null);
        for (int i = 0; i < this.m_listMissionInstaceData.Count; i++)
        {
            totalCount++;
            // Only COMPLETE equal to 1 counts as done; every mission counts toward the total.
            if (this.m_listMissionInstaceData[i].COMPLETE == 1)
            {
                complateCount++;
            }
            MissionGridSellData newData = new MissionGridSellData();
            newData.MISSION_INSTANC_DATA = this.m_listMissionInstaceData[i];
            newData.LEVEL_TYPE = eMissionGridItemLevelType.E_LEVEL_AUTO;
            newData.DEFAULT_BTN_TYPE = E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_ING;
            // Each row keeps this page as parent and starts with the in-progress button type.
            newData.PARENT_PAGE = this;
            this.m_ResueGrid.AddItem(newData, false);
        }
        this.RefreshComplateRate(totalCount, complateCount);
        // After rebuilding, the grid is scrolled back to the first row before the cells are
        // redrawn.
        this.m_ResueGrid.SetPostion(0);
        this.m_ResueGrid.UpdateAllCellData();
    }

    private void RefreshComplateRate(int TotalCount, int ComplateCount)
    {
        if (this.m_ComplateRate == null)
        {
            return;
        }
        // Uses the type chosen by Refresh, so this must run after it.
        MissionInfo missionInfo = BaseManager<MissionTemplateManager>.Instance.GetMissionInfo((int)this.m_eMissionInfoType);
        if (this.m_ComplateRewardSprite != null)
        {
            this.m_ComplateRewardSprite.spriteName = string.Empty;
        }
        if (this.m_ComplateRewardLabel != null)
        {
            this.m_ComplateRewardLabel.text = string.Empty;
        }
        if (this.m_MaxClearTitleLabel != null)
        {
            if (this.m_eTapType == eMissionTabType.E_MISSION_TAB_DAILY)
            {
                this.m_MaxClearTitleLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_MISSION_DAILY_TOOLTIP");
            }
            else
            {
                this.m_MaxClearTitleLabel.text = BaseManager<StringTable>.Instance.GetString("STRING_MISSION_WEEKLY_TOOLTIP");
            }
        }
        if (missionInfo != null)
        {
            // Package lookup filter: the first entry is 0, the second is the class of the
            // character at the user's selected tree index.
            int[] conditionValue = new int[2];
            conditionValue[0] = 0;
            CharacterInstanceData characterInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex);
            conditionValue[1] = characterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
            List<ItemPackageInstance> retList = BaseManager<ItemPackageManager>.Instance.GetPackageItem(missionInfo.MAX_CLEAR_PACKAGE, conditionValue, 1, false, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM, null);
            if (retList != null && retList.Count > 0)
            {
                // Only the first package entry is shown, as its item icon and count. An item id
                // with no template keeps the sprite blank but still sets the count.
                ItemPackageInstance tempData = retList[0];
                BaseItemTemplate baseItemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(tempData.DATA_ID_INT);
                if (baseItemTemplate != null && this.m_ComplateRewardSprite != null)
                {
                    this.m_ComplateRewardSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(baseItemTemplate, eItemInfoDataType.ICON);
                }
                if (this.m_ComplateRewardLabel != null)
                {
                    this.m_ComplateRewardLabel.text = tempData.COUNT.ToString();
                }
            }
        }
        if (!this.m_ComplateRate.activeSelf)
        {
            this.m_ComplateRate.SetActive(true);
        }
        // The completed marker follows whether the max-clear reward for this type is reported as
        // taken.
        if (BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.IsMaxClearRewardCompalte(this.m_eMissionInfoType))
        {
            if (this.m_MaxClearComplateObject != null)
            {
                this.m_MaxClearComplateObject.SetActive(true);
            }
        }
        else if (this.m_MaxClearComplateObject != null)
        {
            this.m_MaxClearComplateObject.SetActive(false);
        }
        // For 3 completed of 5, the bar fills to 0.6 and the label reads (3/5).
        float ratio = ComplateCount / ((float)TotalCount);
        if (this.m_ComplateRateLabel != null)
        {
            this.m_ComplateRateLabel.text = "(" + ComplateCount.ToString() + "/" + TotalCount.ToString() + ")";
        }
        if (this.m_ComplateRateProgressBar != null)
        {
            this.m_ComplateRateProgressBar.fillAmount = ratio;
        }
    }

    private void OnReceivedMission(object recvData)
    {
        Dictionary<string, object> packet = recvData as Dictionary<string, object>;
        if (packet == null)
        {
            return;
        }
        // The reply must be a dictionary holding a RESULT dictionary with PACKET_RESULT; anything
        // else is ignored.
        Dictionary<string, object> body = packet["RESULT"] as Dictionary<string, object>;
        if (body == null)
        {
            return;
        }
        ePacketResult result = (ePacketResult)HavanaGlobal.GetInteger(body, "PACKET_RESULT");
        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            return;
        }
        // The reward effect runs when either the immediate or the postbox reward list has entries,
        // with ClearMissionReward passed as its callback.
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward.Count > 0 || BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward.Count > 0)
        {
            this.ShowRewardEffect(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward, BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward, new Action(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearMissionReward));
        }
    }

    public void OnClickMaxClear()
    {
        UserManagerData mySelf = BaseManager<UserManager>.Instance.GetSelf();
        // The request is sent only when the current type's max clear is complete; otherwise the
        // click does nothing.
        if (mySelf.Mission_Instance.IsCurrentComplateMaxClear(this.m_eMissionInfoType))
        {
            // The response handler is named by string and matches OnReciveMaxClear.
            BaseManager<NetworkManager>.Instance.SendMissionMaxClear((int)this.m_eMissionInfoType, this, "OnReciveMaxClear");
        }
    }

    private void OnReciveMaxClear(object recvData)
    {
        ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            return;
        }
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward.Count > 0 || BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward.Count > 0)
        {
            this.ShowRewardEffect(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward, BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward, new Action(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearMissionReward));
        }
        // On success, the list and summary are refreshed whether or not rewards were shown.
        this.Refresh();
    }
}
