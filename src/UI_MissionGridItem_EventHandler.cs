/*
 * Drives one row of the mission list. Refresh reads the row's mission instance, resolves its level
 * data and template, and fills the title, tooltip, icon, reward tray, progress bar and count
 * label, then picks which one of three action buttons to show. The receive button sends a claim
 * request whose reply comes back by name to OnReceivedMission, which shows rewards, applies queued
 * Google achievements and refreshes either the parent page or this row. The shortcut button jumps
 * elsewhere through the shortcut manager and comes back to the mission screen through the static
 * ReturnFunc and ReturnMissionQuestTab pair.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_MissionGridItem_EventHandler : BaseMissionGridSell
{
    E_MISSION_GRID_BUTTON_TYPE  m_eBtnType;

    [SerializeField]
    UILabel             m_TitleLabel;

    [SerializeField]
    UILabel             m_TextLabel;

    [SerializeField]
    UISprite            m_MissionIcon;

    [SerializeField]
    UI_ItemTrayGrid     m_ItemTray;

    [SerializeField]
    UISprite            m_barProgressSprite;

    [SerializeField]
    UILabel             m_progressLabel;

    [SerializeField]
    GameObject          m_IngBtn;

    [SerializeField]
    GameObject          m_ReceiveBtn;

    [SerializeField]
    GameObject          m_StraightBtn;

    [SerializeField]
    GameObject          m_CompleteObject;

    /// <summary>
    /// Whichever button SetButton last activated; SetButtonEnable acts on this object only.
    /// </summary>
    GameObject          m_CurrentBtnObj;

    [SerializeField]
    GameObject          m_RewardEffectObj;



    /// <summary>
    /// Stored only here; Refresh copies it into m_eBtnType while the mission's current level is not
    /// yet met.
    /// </summary>
    public E_MISSION_GRID_BUTTON_TYPE DEFAULT_BTN_TYPE
    {
        get
        {
            return m_eDefualtBtnType;
        }
        set
        {
            m_eDefualtBtnType = value;
        }
    }

	/// <summary>
	/// When set, a successful claim refreshes the whole page instead of just this row.
	/// </summary>
	public UI_BaseMissionPage PARENT_PAGE
	{
		get
		{
			return m_ParentPage;
		}
		set
		{
			m_ParentPage = value;
		}
	}

    public MissionInstanceData MISSION_INSTANCE_DATA
    {
        get
        {
            return m_instanceData;
        }
        set
        {
            m_instanceData	= value;
        }
    }

    // default type을 기준으로 바로가기 실행
    public void OnClickStraight()
    {
        // Does nothing when there is no mission or no shortcut is registered under its current
        // short ID. Otherwise UIManager.Next runs first and then the shortcut, with ReturnFunc as
        // the way back and the mission's info type passed along.
        if (m_instanceData == null)
            return;

        string sKey = m_instanceData.GetCurrentMissionShortID();

        ShortCutData shortCutData = BaseManager<ShortCutManager>.Instance.GetShortCutData(sKey);
        if (shortCutData == null)
            return;

        BaseManager<UIManager>.Instance.Next();
        BaseManager<ShortCutManager>.Instance.ShortCutFunction(shortCutData, ReturnFunc, m_instanceData.INFO_TYPE);
    }


    /// <summary>
    /// Static so the shortcut manager can hold it as a plain callback; it reopens the mission UI as
    /// a stacked window and hands param through unchanged to ReturnMissionQuestTab.
    /// </summary>
    public static void ReturnFunc(object[] param)
    {
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_Mission, eUIPriority.Pf_Ui_Priority_1, ReturnMissionQuestTab, param);
    }

    /// <summary>
    /// Runs once the mission UI object exists. It selects the tab named by the first parameter,
    /// falling back to daily when the array is empty, then marks the shortcut return as finished
    /// and starts the fade-in coroutine.
    /// </summary>
    static void ReturnMissionQuestTab(GameObject uiObject, object[] paramData)
    {
        // A null object means the UI did not load, and both the return-complete flag and the fade
        // are skipped as well.
        if(uiObject == null)
        {
            return;
        }

        UI_Mission_EventHandler mission = uiObject.GetComponent<UI_Mission_EventHandler>();

        eMissionInfoType eReturnType = eMissionInfoType.E_MISSION_INFO_TYPE_DAILY;
        if(paramData.Length > 0)
        {
            // The element is cast straight to eMissionInfoType, so callers must put a value of
            // that enum or its underlying integer first.
            eReturnType = (eMissionInfoType)paramData[0];
        }

        if (mission != null)
        {
            mission.SetTap(eReturnType);
        }

        // 바로가기가 끝남.
        BaseManager<ShortCutManager>.Instance.RETURN_COMPLETE = true;
        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0.0f, 0.5f));
    }

    /// <summary>
    /// 보상 받기 버튼
    /// </summary>
    public void OnClickRecv()
    {
        // A claim needs three things: a mission, its current level met, and COMPLETE not already
        // 1.
        if (MISSION_INSTANCE_DATA == null)
            return;

        if (!MISSION_INSTANCE_DATA.IsCurrentComplete())
            return;

        // 보상 받기 UUID
        if (MISSION_INSTANCE_DATA.COMPLETE == 1)    // 이미 보상을 받음
            return;

		UIGateKeeper.SuperClose();
		// The reply is routed to OnReceivedMission by its name as a string, so renaming that
		// method breaks the callback.
		BaseManager<NetworkManager>.Instance.SendMissionRecv(MISSION_INSTANCE_DATA.UUID, this, "OnReceivedMission");
    }

    void OnReceivedMission(object recvData)
    {
        // The reply object is ignored. Success is read from the user's last packet result, and on
        // failure nothing is refreshed.
        ePacketResult eResult   = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;

        if (eResult != ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            return;
        }

        // The reward window opens only if at least one of the two lists, immediate or post box,
        // has entries; ClearMissionReward is handed over as its callback.
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward.Count > 0 ||
            BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward.Count > 0)
            BaseManager<UIManager>.Instance.OpenMissionRewardUI(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward,
                BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward,
                BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearMissionReward);

        // 구글 업적
        List<MissionInstanceData> googleMissionInstanceList  = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listGoogleAchieveMission;
        // Each queued achievement is applied once and nulls are skipped; the return value is not
        // acted on.
        for (int i = 0; i < googleMissionInstanceList.Count; ++i)
        {
            if (googleMissionInstanceList[i] == null)
                continue;

            if (!BaseManager<PublisherManager>.Instance.ApplyGoogleAchieve(googleMissionInstanceList[i]))
            {
            }
        }

        // Emptying the shared list keeps the next claim from applying these achievements again.
        BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listGoogleAchieveMission.Clear();

        // 다시 리프레쉬
        if(PARENT_PAGE != null)
        {
            // The parent refresh takes precedence so the whole list is redrawn; a row with no
            // parent only redraws itself.
            PARENT_PAGE.Refresh();
        }
        else
        {
            Refresh();
        }
    }

    public override void Refresh()
    {
        if (m_instanceData == null)
            return;

        MissionData missionData = m_instanceData.MISSION_DATA;

        if (missionData == null)
            return;

        stMissionData data = stMissionData.Empty;
        // Level data is looked up by the instance's LEVEL; if no entry exists, the row keeps its
        // previous contents.
        if (!missionData.GetMissionData(m_instanceData.LEVEL, ref data))
            return;

        MissionTemplateData mission_template_data = BaseManager<MissionTemplateManager>.Instance.GetMissionTemplate (data.m_MissionTemplateID);
        if (mission_template_data == null)
            return;

        // 이름 세팅
        m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(data.m_Title);

        // 설명
        m_TextLabel.text = BaseManager<StringTable>.Instance.GetString(data.m_Tooltip);

        // 아이콘
        if (m_MissionIcon != null)
        {
            // The sprite name itself comes from the string table, keyed by the level's icon name.
            m_MissionIcon.spriteName = BaseManager<StringTable>.Instance.GetString(data.m_IconName);
        }

        // 조건 카운트
        int iRequireCount = mission_template_data.REQUIRE_COUNT;

        // 보상 ui
        if (m_ItemTray != null)
        {
            // Old reward icons are destroyed before the new list is built, so repeated refreshes
            // do not stack them.
            m_ItemTray.DestroyChildren();
        }

        int iIndex = 0;

        List<ItemPackageInstance> listItemPackageInstanceData   = BaseManager<ItemPackageManager>.Instance.GetMissionPackageItem (data.m_PackageID);
        List<stTrayItemData>      arrStTrayItemData             = new List<stTrayItemData> ();

        // Only plain items and item groups become tray entries; package entries of any other type
        // are skipped. Group entries show whatever template GetGroupRandomItemTemplate returns for
        // the group ID, together with the package count.
        foreach (ItemPackageInstance instance in listItemPackageInstanceData)
        {
            if (instance.TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM)
            {
                BaseItemTemplate    item = BaseManager<ItemManager>.Instance.GetItemTemplate (instance.DATA_ID_INT);

                stTrayItemData trayData = new stTrayItemData ();
				trayData.ItemTemplate = item;
				trayData.Count = instance.COUNT;

                arrStTrayItemData.Add(trayData);
            }
            else if (instance.TYPE == eItemPackageType.E_ITEM_PACKAGE_ITEM_GROUP)
            {
                BaseItemTemplate item = BaseManager<ItemManager>.Instance.GetGroupRandomItemTemplate (instance.DATA_ID);

                stTrayItemData trayData = new stTrayItemData ();
                trayData.ItemTemplate = item;
                trayData.Count = instance.COUNT;

                arrStTrayItemData.Add(trayData);
            }

            ++iIndex;
        }

        if (m_ItemTray != null)
        {
            m_ItemTray.SetTrayData (arrStTrayItemData);
        }

        // Example: COUNT 3 with REQUIRE_COUNT 5 gives the label (3 / 5) and a fill of 0.6. COUNT 7
        // gives (7 / 5), but the clamp caps the fill at 1.0.
        var iCount = m_instanceData.COUNT;

        // A claimed mission shows the complete marker and a full bar whatever COUNT holds, for
        // example (5 / 5) for a requirement of 5.
        if (MISSION_INSTANCE_DATA.COMPLETE == 1)
        {
            m_CompleteObject.SetActive(true);

            // 완료 했을 경우 무조건 100% 표시
            iCount = iRequireCount;
        }
        else
        {
            m_CompleteObject.SetActive(false);

            if (!MISSION_INSTANCE_DATA.IsCurrentComplete())
            {
                m_eBtnType = m_eDefualtBtnType;
            }
            else
            {
                m_eBtnType = E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_RECEIVE;
            }
        }

        m_progressLabel.text    = "(" + iCount + " / " + iRequireCount + ")";

        // This is float division, so a zero requirement with a positive count yields infinity,
        // which Clamp01 turns into 1.
        float   fRatio            = Mathf.Clamp01((float)(iCount) / (float)(iRequireCount));

        m_barProgressSprite.fillAmount  = fRatio;
        
        // SetButton recomputes the type through GetButtonType rather than reading m_eBtnType.
        SetButton();
    }

    /// <summary>
    /// Checks run in order: met but unclaimed gives RECEIVE, claimed gives ING, an existing
    /// shortcut gives STRAIGHT. A missing mission, a claimed one, or one without shortcut data all
    /// end up as ING.
    /// </summary>
    E_MISSION_GRID_BUTTON_TYPE GetButtonType()
    {
        if (m_instanceData == null)
            return E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_ING;

        // The receive button is shown only for a met mission whose reward is not yet claimed.
        if (m_instanceData.IsCurrentComplete() && m_instanceData.COMPLETE != 1)
        {
            return E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_RECEIVE;
        }

        // 미션 완료면 리시브 버튼 없이 가기
        if(m_instanceData.COMPLETE == 1)
        {
            return E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_ING;
        }

        // 바로가기
        string sKey = m_instanceData.GetCurrentMissionShortID();

        ShortCutData shortCutData = BaseManager<ShortCutManager>.Instance.GetShortCutData(sKey);
        if (shortCutData != null)
        {
            return E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_STRAIGHT;
        }

        return E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_ING;
    }

    void SetButton()
    {
        // Exactly one of the three buttons is switched on and the other two off; any button
        // reference that is not assigned is skipped.
        switch (GetButtonType())
        {
            case E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_ING:
                if (m_IngBtn != null)
                {
                    m_IngBtn.SetActive(true);
                }

                if (m_ReceiveBtn != null)
                {
                    m_ReceiveBtn.SetActive(false);
                }

                if (m_StraightBtn != null)
                {
                    m_StraightBtn.SetActive(false);
                }

                m_CurrentBtnObj = m_IngBtn;
                break;

            case E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_RECEIVE:
                if (m_IngBtn != null)
                {
                    m_IngBtn.SetActive(false);
                }

                if (m_ReceiveBtn != null)
                {
                    m_ReceiveBtn.SetActive(true);
                }

                if (m_StraightBtn != null)
                {
                    m_StraightBtn.SetActive(false);
                }

                m_CurrentBtnObj = m_ReceiveBtn;
                break;

            case E_MISSION_GRID_BUTTON_TYPE.E_BTN_TYPE_STRAIGHT:
                if (m_IngBtn != null)
                {
                    m_IngBtn.SetActive(false);
                }

                if (m_ReceiveBtn != null)
                {
                    m_ReceiveBtn.SetActive(false);
                }

                if (m_StraightBtn != null)
                {
                    m_StraightBtn.SetActive(true);
                }

                m_CurrentBtnObj = m_StraightBtn;

                // Only the shortcut button gets its enabled state updated, from the shortcut
                // manager's condition check on the mission's current short ID.
                string  shortCutID = m_instanceData.GetCurrentMissionShortID();
                bool    bEnable     = BaseManager<ShortCutManager>.Instance.IsConditionCheck(shortCutID);

                SetButtonEnable(bEnable);
                break;
        }
    }

    /// <summary>
    /// Works on whichever object SetButton last stored, and does nothing if that object has no
    /// UIButton.
    /// </summary>
    void SetButtonEnable(bool bEnable)
    {
        if (m_CurrentBtnObj != null)
        {
            UIButton btn = m_CurrentBtnObj.GetComponent<UIButton>();

            if(btn != null)
            {
                btn.isEnabled = bEnable;
            }
        }
    }
}
