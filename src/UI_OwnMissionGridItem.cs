/*
 * Shows one mission entry with its title, first reward item, progress state and a button, and
 * handles claiming the reward or jumping to where the mission can be advanced. Refresh reads the
 * current mission data held by the base class and fills the item slot from the first entry of the
 * reward package. It then toggles the doing and clear objects by GetMissionState and picks the
 * button through GetButtonType. OnClickComplate follows the mission's shortcut while the current
 * level is incomplete. Otherwise it sends a claim, and the reply handler opens the reward UI and
 * refreshes the entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_OwnMissionGridItem : BaseMissionInfoGridItem 
{

	#region Init
	[SerializeField] private CommonItemGrid m_ItemGrid;
	[SerializeField] private GameObject m_RecevieButton;
	[SerializeField] private GameObject m_ComplateButton;	


	[SerializeField] private GameObject m_DoingObejct;
	[SerializeField] private GameObject m_ClearObejct;
	

	protected override void Refresh()
	{
		if(IS_VAILD_DATA == false)
		{
			return;
		}
		if(m_Title != null)
		{
			m_Title.text = BaseManager<StringTable>.Instance.GetString(m_CurrentMissionData.m_Title);
		}
		if(m_ItemGrid != null)
		{
			List<ItemPackageInfo> pListItemPackage = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(m_CurrentMissionData.m_PackageID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM);
			
			// With no reward item the close button type is applied and Refresh returns before the
			// state objects are updated.
			if(pListItemPackage == null || pListItemPackage.Count == 0 || pListItemPackage[0] == null)
			{
				SetButton(eMissionGridButtonType.E_BUTTON_CLOSE);
				return;
			}

			BaseItemTemplate pItemTempl = BaseManager<ItemManager>.Instance.GetItemTemplate(pListItemPackage[0].DATA_ID_INT);
			m_ItemGrid.SetData(pItemTempl);
			m_ItemGrid.SetCount(true, pListItemPackage[0].MAX_COUNT);
		}
		eMissionGridItemStateType eMissionState = GetMissionState();

		// Only E_CLEAR shows the clear object; doing, close and any other state show the doing
		// object.
		switch(eMissionState)
		{
		case eMissionGridItemStateType.E_DOING:
		case eMissionGridItemStateType.E_CLOSE:
		default:
			{
				if(m_DoingObejct != null)
				{
					m_DoingObejct.SetActive(true);
				}
				if(m_ClearObejct != null)
				{
					m_ClearObejct.SetActive(false);
				}
			}
			break;

		case eMissionGridItemStateType.E_CLEAR:
			{
				if(m_DoingObejct != null)
				{
					m_DoingObejct.SetActive(false);
				}
				if(m_ClearObejct != null)
				{
					m_ClearObejct.SetActive(true);
				}
			}
			break;
		}

		eMissionGridButtonType eButtonType = GetButtonType();
		SetButton(eButtonType);
	}

	/// <summary>
	/// Only E_BUTTON_COMPLATE shows the receive button. Every other type, including close, shows
	/// the complete button instead.
	/// </summary>
	private void SetButton(eMissionGridButtonType buttonType)
	{

		switch(buttonType)
		{
		case eMissionGridButtonType.E_BUTTON_COMPLATE:
			{
				if(m_RecevieButton != null)
				{
					m_RecevieButton.SetActive(true);
				}
				if(m_ComplateButton != null)
				{
					m_ComplateButton.SetActive(false);
				}
			}
			break;
		default:
			{
				if(m_RecevieButton != null)
				{
					m_RecevieButton.SetActive(false);
				}
				if(m_ComplateButton != null)
				{
					m_ComplateButton.SetActive(true);
				}
			}
			break;
		}
	}

	#endregion

	#region EventHandler
	public void OnClickComplate()
	{
		if(m_MissionInstaceData == null)
		{
			return;
		}

		eMissionGridItemStateType eMissionState = GetMissionState();

		// The click only acts while the mission is in the doing state.
		if(eMissionState != eMissionGridItemStateType.E_DOING)
		{
			return;
		}

		if(m_MissionInstaceData.IsCurrentComplete() == false)
		{
			OnClickShortCut();
			return;
		}

		// SuperClose is called before the claim is sent, and the reply is routed by name to
		// OnReceivedMission.
		UIGateKeeper.SuperClose();
		BaseManager<NetworkManager>.Instance.SendMissionRecv(m_MissionInstaceData.UUID, this, "OnReceivedMission");
	}

	private void OnReceivedMission(object recvData)
	{
		// The outcome comes from the player's last packet result; anything but success leaves the
		// entry unchanged.
		ePacketResult ePacketResult = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
		if(ePacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			return;
		}

		// The reward UI opens only when either reward list has entries, and it is given the data
		// set's ClearMissionReward as its third argument.
		if( BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward.Count > 0 ||
		    BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward.Count > 0)
		{
			BaseManager<UIManager>.Instance.OpenMissionRewardUI(BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionImmediatelyReceiveReward,
			                                                    BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_listMissionSendPostBoxReceiveReward, 
			                                                    BaseManager<UserManager>.Instance.GetSelf().DATA_SET.ClearMissionReward);
		}


		Refresh();
	}

	public void OnClickShortCut()
	{
		if(m_MissionInstaceData == null)
		{
			return;
		}

		if(m_MissionInstaceData.MISSION_DATA == null)
		{
			return;
		}
		// The shortcut comes from the mission data at the instance's current LEVEL. Missing data,
		// an empty ID or an unknown shortcut all end silently.
		stMissionData pCompleteMissionData = new stMissionData();
		if(m_MissionInstaceData.MISSION_DATA.GetMissionData(m_MissionInstaceData.LEVEL, ref pCompleteMissionData) == false)
		{
			return;
		}

		if(string.IsNullOrEmpty(pCompleteMissionData.m_ShortCutID) == true)
		{
			return;
		}

		ShortCutData pShortCutData = BaseManager<ShortCutManager>.Instance.GetShortCutData(pCompleteMissionData.m_ShortCutID);
		if(pShortCutData == null)
		{
			return ;
		}
		 
		// A failed condition shows a notice and the shortcut is not followed.
		if(BaseManager<ShortCutManager>.Instance.IsConditionCheck(pShortCutData) == false)
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_SHORTCUT_NOT_ENOUGH_CONDITION"));
			return;
		}
		
		// Next is called on the UI manager before the shortcut function runs.
		BaseManager<UIManager>.Instance.Next();
		BaseManager<ShortCutManager>.Instance.ShortCutFunction(pShortCutData);
	}
	#endregion
}
