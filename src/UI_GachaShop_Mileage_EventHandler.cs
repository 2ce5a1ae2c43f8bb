/*
 * Shows gacha mileage progress from one mission instance: a fill bar of COUNT against the
 * requirement of the maximum level, plus one box per level placed along the bar at that level's
 * requirement. Boxes turn on for completed levels and show the claimed sprite for levels below the
 * current LEVEL. OnClickReward confirms, SendMileageReward requests the reward while UIGateKeeper
 * is super-closed, and OnReceivedMission reopens it, announces the reward and refreshes.
 */
using UnityEngine;

public class UI_GachaShop_Mileage_EventHandler : CacheObject
{
	[SerializeField] private UISprite m_MileageProgress;
	[SerializeField] private UI_GachaMileageBox_EventHandler[] m_arrMileageBox;

	/// <summary>
	/// Set by the shop's RefreshMileage right before it calls Refresh.
	/// </summary>
	private MissionInstanceData m_MissionInstanceData;

	public MissionInstanceData MISSION_INSTANCE_DATA
	{
		get { return this.m_MissionInstanceData; }
		set { this.m_MissionInstanceData = value; }
	}

	public void Refresh()
	{
		// With no mission the bar is emptied and every box is turned off.
		if (this.m_MissionInstanceData == null)
		{
			if (this.m_MileageProgress != null)
			{
				this.m_MileageProgress.fillAmount = 0.0f;
			}

			if (this.m_arrMileageBox != null)
			{
				for (int i = 0; i < this.m_arrMileageBox.Length; ++i)
				{
					if (this.m_arrMileageBox[i] == null)
					{
						continue;
					}
					this.m_arrMileageBox[i].SetBoxOn(false);
				}
			}
			return;
		}

		MissionData missionData = this.m_MissionInstanceData.MISSION_DATA;
		if (missionData == null)
		{
			return;
		}

		int cnt = missionData.MAX_LEVEL;

		int nMaxCount = this.m_MissionInstanceData.GetRequireCountByLevel(cnt);

		float fCurPX = 0.0f;
		float fMaxPX = 0.0f;

		if (this.m_MileageProgress != null)
		{
			Vector3 localpos_X = this.m_MileageProgress.transform.localPosition;
			fCurPX = localpos_X.x;
			fMaxPX = this.m_MileageProgress.width;
			// Example: COUNT 150 with a maximum requirement of 300 fills half the bar; counts
			// above the maximum fill it fully.
			this.m_MileageProgress.fillAmount = Mathf.Clamp01((float)this.m_MissionInstanceData.COUNT / (float)nMaxCount);
		}

		for (int i = 0; i < cnt; ++i)
		{
			// 해당되는 레벨을 보상받았는지?
			bool bOn = false;
			if (this.m_MissionInstanceData.IsCompleteByLevel(i + 1))
			{
				bOn = true;
			}

			// 본인이 속해있는 미션 레벨의 카운트
			int nCount = this.m_MissionInstanceData.GetRequireCountByLevel(i + 1);

			// 본인의 visible값
			float fCountPX = ((float)nCount / (float)nMaxCount) * fMaxPX;

			if (this.m_arrMileageBox[i] == null)
			{
				continue;
			}

			this.m_arrMileageBox[i].InitGetMileageIcon();
			this.m_arrMileageBox[i].SetBoxOn(bOn);

			Vector3 localpos = this.m_arrMileageBox[i].SelfTransform.localPosition;
			localpos.x = fCurPX + fCountPX;
			this.m_arrMileageBox[i].SelfTransform.localPosition = localpos;
		}

		// 이전에 수령했던 보상은 이미수령했다는 이미지 추가
		for (int i = 0; i < this.m_MissionInstanceData.LEVEL - 1; i++)
		{
			// With LEVEL 3, boxes 0 and 1 get the claimed sprite, which also hides their on and
			// off objects.
			if (this.m_arrMileageBox[i] == null)
			{
				continue;
			}

			this.m_arrMileageBox[i].SetGetSprite(true);
		}
	}

	/// <summary>
	/// Asks for confirmation only when a completed level exists and COUNT meets the current
	/// requirement. The tooltip is chosen by LEVEL 1 to 6; any other level leaves it empty.
	/// </summary>
	public void OnClickReward()
	{
		if (this.m_MissionInstanceData == null)
		{
			return;
		}

		// 보상 받을 레벨이 없으면 꺼져있어야 함
		if (this.m_MissionInstanceData.GetLastComplateLevel() == 0)
		{
			return;
		}

		int nRequireCnt = this.m_MissionInstanceData.GetRequireCount();
		if (nRequireCnt > this.m_MissionInstanceData.COUNT)
		{
			return;
		}

		string strTitle = HavanaString.GetCommonString(eHavanaStringKey.STRING_GACHA_MILEAGE_ALERT_TITLE);
		string strTooltip = string.Empty;

		switch (this.m_MissionInstanceData.LEVEL)
		{
			case 1: strTooltip = HavanaString.GetCommonString(eHavanaStringKey.STRING_GACHA_MILEAGE_ALERT_TOOLTIP_E); break;
			case 2: strTooltip = HavanaString.GetCommonString(eHavanaStringKey.STRING_GACHA_MILEAGE_ALERT_TOOLTIP_D); break;
			case 3: strTooltip = HavanaString.GetCommonString(eHavanaStringKey.STRING_GACHA_MILEAGE_ALERT_TOOLTIP_C); break;
			case 4: strTooltip = HavanaString.GetCommonString(eHavanaStringKey.STRING_GACHA_MILEAGE_ALERT_TOOLTIP_B); break;
			case 5: strTooltip = HavanaString.GetCommonString(eHavanaStringKey.STRING_GACHA_MILEAGE_ALERT_TOOLTIP_A); break;
			case 6: strTooltip = HavanaString.GetCommonString(eHavanaStringKey.STRING_GACHA_MILEAGE_ALERT_TOOLTIP_S); break;
		}

        BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(strTitle, strTooltip, this.SendMileageReward, this.CancelMileage, false);
	}

	private void CancelMileage()
	{

	}

    /// <summary>
    /// Captured before the request, so OnReceivedMission names the level that was claimed rather
    /// than whatever LEVEL holds after the reply.
    /// </summary>
    private int nPrevMissionLevel;
	private void SendMileageReward()
	{
		if (this.m_MissionInstanceData == null)
		{
			return;
		}

		// 보상 받을 레벨이 없으면 꺼져있어야 함
		if (this.m_MissionInstanceData.GetLastComplateLevel() == 0)
		{
			return;
		}

		this.nPrevMissionLevel = this.m_MissionInstanceData.LEVEL;

		// Input stays blocked until OnReceivedMission calls SuperOpen, which it does before
		// checking the result, so a failed reply reopens input too.
		UIGateKeeper.SuperClose();
		BaseManager<NetworkManager>.Instance.SendMissionRecv(this.m_MissionInstanceData.UUID, this, "OnReceivedMission");
	}

	void OnReceivedMission(object recvData)
	{
		UIGateKeeper.SuperOpen();

		ePacketResult result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
		if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			return;
		}

		// Key built from the claimed level, e.g. level 2 gives "STRING_RECEIVE_MILEAGE_BOX_2".
		string strTooltipKey = StringUtils.Append("STRING_RECEIVE_MILEAGE_BOX_", this.nPrevMissionLevel.ToString());
		string strTooltip = BaseManager<StringTable>.Instance.GetString(strTooltipKey);
		BaseManager<UIManager>.Instance.ShowVolatilePopup(strTooltip, null);

		HavanaSound.PlaySoundEvent("UI_Sound", UI_Sound_KeyName.System_Success.ToString());
		this.Refresh();
	}

	public void OnClickHelp()
	{

		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_GachaSop_Mileage_Popup, eUIPriority.Pf_Ui_Priority_3, this.OnReciveHelp);
	}

	/// <summary>
	/// Destroys the help popup when no mission is set; otherwise initialises it with the current
	/// mission.
	/// </summary>
	private void OnReciveHelp(GameObject uiObject, object[] paramData)
	{
		if (uiObject == null)
		{
			return;
		}

		if (this.m_MissionInstanceData == null)
		{
			GameObject.Destroy(uiObject);
			return;
		}

		BaseUIMissionRewardPopup eventHandler = uiObject.GetComponent<BaseUIMissionRewardPopup>();
		eventHandler.Init(this.m_MissionInstanceData);
	}
}
