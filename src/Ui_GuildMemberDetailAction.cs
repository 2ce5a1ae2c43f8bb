/*
 * Drives the detail panel for one guild member, showing their profile and three actions: hand over
 * guild leadership, change their rank, and banish them. Refresh uses the local player's own member
 * data to work out which actions are allowed, then toggles the active or inactive version of each
 * button. Each action follows the same path. A click handler checks its permission flag and opens
 * a confirm or choice popup, and the Action method sends the request through ClientGuildManager.
 * The result callback then shows the error, or shows a success message, closes the panel and calls
 * ParentRefresh. OpenUI and CloseUI swap the back button handler in and out.
 */
using UnityEngine;

public class Ui_GuildMemberDetailAction : CacheObject
{
	[SerializeField]
	protected Ui_Represent_GridItem m_EmblemGrid;
	[SerializeField]
	protected UILabel m_CharLevel;
	[SerializeField]
	protected UILabel m_CharNickname;
	[SerializeField]
	protected UILabel m_MemberRank;
	[SerializeField]
	protected UILabel m_ConnectTime;

	[SerializeField]
	private GameObject m_ActiveDelegateLeader;
	[SerializeField]
	private GameObject m_InactiveDelegateLeader;

	[SerializeField]
	private GameObject m_ActiveEditRank;
	[SerializeField]
	private GameObject m_InactiveEditRank;

	[SerializeField]
	private GameObject m_ActiveBanish;
	[SerializeField]
	private GameObject m_InactiveBanish;

	[SerializeField]
	private GameObject m_ConfirmDelegatePopup;
	[SerializeField]
	private UILabel m_DelegateTargetNickname;

	[SerializeField]
	private GameObject m_RankEditPopup;
	[SerializeField]
	private UILabel m_SubMasterLabel;
	[SerializeField]
	private UILabel m_NormalMemLabel;

	[SerializeField]
	private GameObject m_ConfirmBanishPopup;
	[SerializeField]
	private UILabel m_BanishTargetNickname;

	/// <summary>
	/// Set by the owner before OpenUI; Refresh does nothing while it is null, and the Action
	/// methods read its nickname directly.
	/// </summary>
	public GuildMemberData MemData = null;

	/// <summary>
	/// Called after a successful rank change, delegation or banish so the owning page can reload.
	/// </summary>
	public System.Action ParentRefresh = null;

	/// <summary>
	/// Permission flags computed by Refresh and checked by the click handlers; they keep their last
	/// values until the next Refresh.
	/// </summary>
	private bool can_I_delegate;
	private bool can_I_edit_rank;
	private bool can_I_banish;

	/// <summary>
	/// The back handler that was active before OpenUI, restored by CloseUI.
	/// </summary>
	private CB_Back m_OriginalCb;



	public void InitUI()
	{
		if (m_EmblemGrid != null)
		{
			m_EmblemGrid.UIInit();
		}

		if (m_CharLevel != null)
			m_CharLevel.text = string.Empty;

		if (m_CharNickname != null)
		{
			m_CharNickname.text = string.Empty;
		}
		
		if (m_MemberRank != null)
		{
			m_MemberRank.text = string.Empty;
		}

		if (m_ConnectTime != null)
		{
			m_ConnectTime.text = string.Empty;
		}


		if (m_ActiveDelegateLeader != null)
			m_ActiveDelegateLeader.SetActive(false);
		if (m_InactiveDelegateLeader != null)
			m_InactiveDelegateLeader.SetActive(false);


		if (m_ActiveEditRank != null)
			m_ActiveEditRank.SetActive(false);
		if (m_InactiveEditRank != null)
			m_InactiveEditRank.SetActive(false);

		if (m_ActiveBanish != null)
			m_ActiveBanish.SetActive(false);
		if (m_InactiveBanish != null)
			m_InactiveBanish.SetActive(false);

		if (m_ConfirmDelegatePopup != null)
			m_ConfirmDelegatePopup.SetActive(false);

		if (m_RankEditPopup != null)
			m_RankEditPopup.SetActive(false);

		if (m_ConfirmBanishPopup != null)
			m_ConfirmBanishPopup.SetActive(false);
		

		// These labels name the same two ranks that OnClickRankToSubMaster and OnClickRankToNormal
		// request.
		if (m_SubMasterLabel != null)
			m_SubMasterLabel.text = GuildSettings.GetRankString(eGuildMemberRank.TYPE_RANK_2);
		if (m_NormalMemLabel != null)
			m_NormalMemLabel.text = GuildSettings.GetRankString(eGuildMemberRank.TYPE_RANK_4);

	}

	public void OpenUI()
	{
		Refresh();
		SelfObject.SetActive(true);

		// Saving the current back handler before replacing it lets CloseUI put it back, so the
		// back button returns to whatever it did before.
		if (UI_TopMenu_EventHandler.TOP_MENU_EVENT != null)
			m_OriginalCb = UI_TopMenu_EventHandler.TOP_MENU_EVENT.BACK_DELEGATE;

		BaseManager<UIManager>.Instance.SetBackButtonMode(CloseUI);
	}

	private void Refresh()
	{
		// A null MemData leaves every widget and all three flags as they were after the last call.
		if (MemData == null)
		{
			return;
		}

		if (m_EmblemGrid != null)
		{
			m_EmblemGrid.Icon = MemData.RepresentInfo.EmblemIconIndex;
			m_EmblemGrid.Outline = MemData.RepresentInfo.EmblemOutlineIndex;
		}


		if (m_CharLevel != null)
		{
			m_CharLevel.text = string.Format("Lv.{0}", MemData.RepresentInfo.GetAccountLevel());
		}

		if (m_CharNickname != null)
		{
			m_CharNickname.text = MemData.RepresentInfo.VIEW_NICKNAME;
		}
		
		if (m_MemberRank != null)
		{
			m_MemberRank.text = MemData.GetMemberRankString();
		}

		if (m_ConnectTime != null)
		{
			m_ConnectTime.text = _GetLastConnectString();
		}

		// Only a TYPE_RANK_1 member may hand over leadership, and not to a member with their own
		// nickname, so the player cannot pick themselves.
		can_I_delegate = (BaseManager<ClientGuildManager>.Instance.MyMemberData.Rank == eGuildMemberRank.TYPE_RANK_1);
		if (MemData.RepresentInfo.NICKNAME == BaseManager<ClientGuildManager>.Instance.MyMemberData.RepresentInfo.NICKNAME)
			can_I_delegate = false;

		can_I_edit_rank = (BaseManager<ClientGuildManager>.Instance.MyMemberData.IsAbleAction(eGuildPermissionType.CHANGE_RANK));
		can_I_banish = (BaseManager<ClientGuildManager>.Instance.MyMemberData.IsAbleAction(eGuildPermissionType.BANISH));
		// Changing rank and banishing also need the target's rank value to be greater than the
		// player's; equal ranks, e.g. two TYPE_RANK_2 members, disable both.
		if (BaseManager<ClientGuildManager>.Instance.MyMemberData.Rank >= MemData.Rank)
		{
			can_I_edit_rank = false;
			can_I_banish = false;
		}


		if (m_ActiveDelegateLeader != null)
			m_ActiveDelegateLeader.SetActive(can_I_delegate);
		if (m_InactiveDelegateLeader != null)
			m_InactiveDelegateLeader.SetActive(!can_I_delegate);


		if (m_ActiveEditRank != null)
			m_ActiveEditRank.SetActive(can_I_edit_rank);
		if (m_InactiveEditRank != null)
			m_InactiveEditRank.SetActive(!can_I_edit_rank);

		if (m_ActiveBanish != null)
			m_ActiveBanish.SetActive(can_I_banish);
		if (m_InactiveBanish != null)
			m_InactiveBanish.SetActive(!can_I_banish);
	}

	public void CloseUI()
	{
		SelfObject.SetActive(false);

		// Restores the handler saved in OpenUI and clears the field so it is not held after
		// closing.
		BaseManager<UIManager>.Instance.SetBackButtonMode(m_OriginalCb);
		m_OriginalCb = null;
	}



	public void OnClickDetailInfo()
	{
		if (MemData != null)
		{
			BaseManager<UIManager>.Instance.ShowRepresentInfoUI(MemData.RepresentInfo, true);
		}
	}

	protected virtual string _GetLastConnectString()
	{
		if (MemData == null)
		{
			return string.Empty;
		}

		System.DateTime lastTime = new System.DateTime(MemData.RepresentInfo.LastLoginTicks);
		
		return HavanaString.GetLastConnectString(lastTime);
	}



	/* Edit Rank 부분 */
	public void OnClickEditRank()
	{
		// A missing permission shows the guild's no-permission result instead of opening the
		// popup.
		if (can_I_edit_rank == false)
		{
			BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
			return;
		}

		if (m_RankEditPopup != null)
		{
			m_RankEditPopup.SetActive(true);
		}
	}

	public void OnClickRankToSubMaster()
	{
		ActionEditRank(eGuildMemberRank.TYPE_RANK_2);
	}

	public void OnClickRankToNormal()
	{
		ActionEditRank(eGuildMemberRank.TYPE_RANK_4);
	}

	public void ActionEditRank(eGuildMemberRank toRank)
	{
		BaseManager<ClientGuildManager>.Instance.Action_ChangeMemberRank(MemData, toRank, OnReceiveEditRankResult);
	}

	private void OnReceiveEditRankResult(ePacketResult result)
	{
		// On failure the panel stays open; in both cases the rank popup is closed at the end.
		if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
		}
		else
		{
			BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_GUILD_EDIT_RANK_SUCCESSED), null);
			CloseUI();
			if (ParentRefresh != null)
			{
				ParentRefresh();
			}
		}

		CloseRankPopup();
	}



	/* Delegate Master 부분 */
	public void OnClickDelegate()
	{
		if (can_I_delegate == false)
		{
			BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
			return;
		}

		// The confirm text fills the template's '$' marker with the target's nickname; the popup
		// still opens if this label is missing.
		if (m_DelegateTargetNickname != null)
		{
			string str = HavanaString.GetCommonString(eHavanaStringKey.STRING_POPUP_DELEGATION_OR_NOT);
			str = StringUtils.Replace(str, '$', MemData.RepresentInfo.VIEW_NICKNAME);
			m_DelegateTargetNickname.text = str;
		}

		if (m_ConfirmDelegatePopup != null)
		{
			m_ConfirmDelegatePopup.SetActive(true);
		}
	}

	public void ActionDelegate()
	{
		// The nickname is copied before the request so the success message uses the name as it was
		// when the request was sent.
		string memName = MemData.RepresentInfo.VIEW_NICKNAME;

		BaseManager<ClientGuildManager>.Instance.Action_ChangeGuildMaster(MemData, (ePacketResult result) => {
			if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
			{
				BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
			}
			else
			{
				string str = HavanaString.GetCommonString(eHavanaStringKey.STRING_POPUP_DELEGATION_COMPLETE);
				str = StringUtils.Replace(str, '$', memName);

				BaseManager<UIManager>.Instance.ShowVolatilePopup(str, null);

				CloseUI();

				if (ParentRefresh != null)
				{
					ParentRefresh();
				}
			}

			// Runs after success or failure, so the confirm popup closes whatever the result.
			CloseDelegatePopup();
		});
	}



	/* Banish Member 부분 */
	public void OnClickBanish()
	{
		if (can_I_banish == false)
		{
			BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(ePacketResult.PACKET_RESULT_GUILD_ACTION_NO_PERMISSION);
			return;
		}

		if (m_BanishTargetNickname != null)
		{
			string str = HavanaString.GetCommonString(eHavanaStringKey.STRING_POPUP_DEPORT_OR_NOT);
			str = StringUtils.Replace(str, '$', MemData.RepresentInfo.VIEW_NICKNAME);
			m_BanishTargetNickname.text = str;
		}

		if (m_ConfirmBanishPopup != null)
		{
			m_ConfirmBanishPopup.SetActive(true);
		}
	}

	public void ActionBanish()
	{
		// Captured for the completion message in the same way as in ActionDelegate.
		string memName = MemData.RepresentInfo.VIEW_NICKNAME;

		BaseManager<ClientGuildManager>.Instance.Action_BanishMember(MemData, (ePacketResult result) => {
			if (result != ePacketResult.PACKET_RESULT_SUCCESSED)
			{
				BaseManager<ClientGuildManager>.Instance.ShowGuildResultUI(result);
			}
			else
			{
				string str = HavanaString.GetCommonString(eHavanaStringKey.STRING_POPUP_DEPORT_COMPLETE);
				str = StringUtils.Replace(str, '$', memName);

				BaseManager<UIManager>.Instance.ShowVolatilePopup(str, null);

				CloseUI();

				if (ParentRefresh != null)
				{
					ParentRefresh();
				}
			}

			CloseBanishPopup();
		});
	}



	/* Close Popups */
	public void CloseDelegatePopup()
	{
		if (m_ConfirmDelegatePopup != null)
		{
			m_ConfirmDelegatePopup.SetActive(false);
		}
	}

	public void CloseRankPopup()
	{
		if (m_RankEditPopup != null)
		{
			m_RankEditPopup.SetActive(false);
		}
	}

	public void CloseBanishPopup()
	{
		if (m_ConfirmBanishPopup != null)
		{
			m_ConfirmBanishPopup.SetActive(false);
		}
	}
}
