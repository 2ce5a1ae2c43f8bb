/*
 * Runs the arena defence team setup screen on an editable copy of the server's camp data, held in
 * CopyCampInfo. _Refresh takes a fresh copy, and the list, formation, title and appearance
 * handlers are then refreshed; character clicks add or remove sub characters in that copy. Leaving
 * or saving first writes the chosen tower into the copy, compares it with the server camp, and
 * sends it only when they differ. Network replies come back by method name to OnRecvCamp or
 * OnRecvDirectSave, and a reply marking the arena reset time sends the player to the PVP screen.
 */
using UnityEngine;

public class PVP_Defence_DeckSetting_EventHandler : BaseDeckSetting_EventHandler
{
	[Header("[PVP_Defence_DeckSetting_EventHandler]")]

	[SerializeField]
	Formation_Deck_State_EventHandler	m_Selected_DeckSetting_EventHandler     = null;

	[SerializeField]
	GameObject				            m_prefabBackPopup					    = null;

	[SerializeField]
	GameObject				            m_prefabChangeMainCharacter			    = null;

	[SerializeField]
	GameObject                          m_prefabSaveMessageBox                  = null;

	MessageBox_EventHandler             m_messageEventHandler                   = null;

	#region override

	/// <summary>
	/// Child handlers get this object as PARENT before they refresh, because they read CopyCampInfo
	/// through it; the back button is also routed to OnClickBack here.
	/// </summary>
	protected override void OnEnable()
	{
		if (m_MasterList_EventHandler != null)
		{
			m_MasterList_EventHandler.PARENT = this;
		}

		if (m_Appearance_EventHandler != null)
		{
			m_Appearance_EventHandler.PARENT = this;
		}

		if (m_Formation_EventHandler != null)
		{
			m_Formation_EventHandler.PARENT = this;
			m_Formation_EventHandler.SetToggle(m_eCampIndex);
		}

		BaseManager<UIManager>.Instance.SetBackButtonMode(OnClickBack);
	}

	void OnClickBack()
	{
		CampDataInfo serverCampInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, true);
		if (serverCampInfo == null)
			return;

		// Unsaved changes open a confirm box, while an unchanged copy exits at once. OK and Cancel
		// are bound by method name, so renaming _SaveDeckSettingAndExit or ExitWindow breaks these
		// buttons.
		if (CopyCampInfo.CompareCampData(serverCampInfo) == false)
		{
			if (m_prefabBackPopup == null)
				return;

			GameObject messageObj = NGUITools.AddChild(null, m_prefabBackPopup);
			if (messageObj == null)
				return;

			MessageBox_EventHandler messageHander = messageObj.GetComponentInChildren<MessageBox_EventHandler>();
			string sTitle = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.DEFENCE_TEAM_SAVE_CONFIRM_TITLE;
			string sTip = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.DEFENCE_TEAM_SAVE_CONFIRM_TOOLTIP;
			messageHander.SetTitle(BaseManager<StringTable>.Instance.GetString(sTitle));
			messageHander.SetText(BaseManager<StringTable>.Instance.GetString(sTip));
			messageHander.OKButtonEvent(this, "_SaveDeckSettingAndExit", true, eMessageBoxExitMode.OnClickDestroy);
			messageHander.CancelButtonEvent(this, "ExitWindow", true, eMessageBoxExitMode.OnClickDestroy);
		}
		else
			ExitWindow();
	}

	/// <summary>
	/// Leaves this screen through the UI manager's Next step; it is also the Cancel target of the
	/// confirm box.
	/// </summary>
	public void ExitWindow()
	{
		BaseManager<UIManager>.Instance.Next();
	}

	protected override void _Refresh()
	{
		base._Refresh();

		CampDataInfo serverCampInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, true);
		if (serverCampInfo == null)
			return;

		// Replacing the copy with a new copy of the server camp throws away any unsaved edits each
		// time the screen refreshes.
		CopyCampInfo = serverCampInfo.CopyCampData();

		if (STAGE_TEMPLATE == null)
		{
			if (m_MasterList_EventHandler != null)
			{
				m_MasterList_EventHandler.CAMP_INDEX = m_eCampIndex;
			}
		}

		if (m_Title_EventHandler != null)
		{
			m_Title_EventHandler._DefenceDeckRefresh();
		}

		if (m_Formation_EventHandler != null)
		{
			m_Formation_EventHandler.CAMP_INDEX = m_eCampIndex;
		}

		if (m_Appearance_EventHandler != null)
		{
			m_Appearance_EventHandler._DefenceDeckSettingRefresh();
		}
	}

	/// <summary>
	/// Acts as a toggle: a character already in the sub slots is removed, and any other character
	/// is added to the first free slot.
	/// </summary>
	public override void OnClickCharacter(CharacterInstanceData characterData)
	{
		if (m_Formation_EventHandler == null)
			return;

		if (CopyCampInfo == null)
			return;

		if (CopyCampInfo.HasSubCharacter(characterData.TreeIndex))
		{
			m_Formation_EventHandler.RemoveCharacter(characterData);
		}
		else
		{
			m_Formation_EventHandler.AddCharacter(characterData);
		}
	}

	public void _SaveDeckSettingAndExit()
	{
		// The tower chosen in the appearance panel is written into the copy first, so a tower
		// change alone counts as a difference in the comparison below.
		m_Appearance_EventHandler.SelectedTower();

		CampDataInfo serverCampInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_Selected_DeckSetting_EventHandler.CAMP_INDEX, true);
		if (serverCampInfo == null)
			return;

		if (CopyCampInfo.CompareCampData(serverCampInfo) == false)
		{
			// The edited copy becomes the data that is sent; OnRecvCamp is called back by name
			// after the server replies.
			serverCampInfo = CopyCampInfo;
			BaseManager<NetworkManager>.Instance.SendCampData(serverCampInfo, true, this, "OnRecvCamp");
		}
		else
			ExitWindow();
	}

	public override void _SaveDeckSetting()
	{
		// Same save as _SaveDeckSettingAndExit, but the screen stays open and the reply goes to
		// OnRecvDirectSave.
		m_Appearance_EventHandler.SelectedTower();

		CampDataInfo serverCampInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_Selected_DeckSetting_EventHandler.CAMP_INDEX, true);
		if (serverCampInfo == null)
			return;

		if (CopyCampInfo.CompareCampData(serverCampInfo) == false)
		{
			serverCampInfo = CopyCampInfo;
			BaseManager<NetworkManager>.Instance.SendCampData(serverCampInfo, true, this, "OnRecvDirectSave");
		}

		#region save info popup
		// The saved notice is shown whether or not anything was sent. Both buttons carry an empty
		// method name, so either one only closes the box.
		if (m_prefabSaveMessageBox != null)
		{
			GameObject messageObj = NGUITools.AddChild(null, m_prefabSaveMessageBox);
			if (messageObj == null)
				return;

			var messageHander = messageObj.GetComponent<MessageBox_EventHandler>();
			if (messageHander != null)
			{
				string sTip = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.DEFENCE_TEAM_SAVE_TOOLTIP;
				string sTitle = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.DEFENCE_TEAM_SAVE_TITLE;
				messageHander.SetText(BaseManager<StringTable>.Instance.GetString(sTip));
				messageHander.SetTitle(BaseManager<StringTable>.Instance.GetString(sTitle));
				messageHander.OKButtonEvent(this, string.Empty, true, eMessageBoxExitMode.OnClickDestroy);
				messageHander.CancelButtonEvent(this, string.Empty, true, eMessageBoxExitMode.OnClickDestroy);
			}
		}
		#endregion
	}

	/// <summary>
	/// Only the arena reset time result is acted on: it closes any tracked message box and jumps to
	/// the PVP UI. Any other result leaves the screen as it is.
	/// </summary>
	private void OnRecvDirectSave(object recvBody)
	{
		if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_ARENA_RESET_TIME)
		{
			if (m_messageEventHandler != null)
				m_messageEventHandler.OnClickDestroy();

			BaseManager<UIManager>.Instance.NextSkipUI(eUIName.Pf_Ui_PVP);
			return;
		}
	}

	/// <summary>
	/// After a save on exit, an arena reset time result goes to the PVP UI; any other result leaves
	/// the screen normally.
	/// </summary>
	private void OnRecvCamp(object recvBody)
	{
		if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_ARENA_RESET_TIME)
		{
			BaseManager<UIManager>.Instance.NextSkipUI(eUIName.Pf_Ui_PVP);
			return;
		}

		ExitWindow();
	}

	/// <summary>
	/// The hero select popup works on the same copy and gets this handler as its parent, so a
	/// changed main character becomes part of the next save.
	/// </summary>
	public void OnClickChangeMainCharacterButton()
	{
		if (m_prefabChangeMainCharacter == null)
			return;

		GameObject obj = BaseManager<PopupManager>.Instance.MakePopupObject(m_prefabChangeMainCharacter);
		if (obj == null)
			return;

		Popup_PVP_Defence_Decksetting_HeroSelect_EventHandler heroSelectPopupHandler = obj.GetComponent<Popup_PVP_Defence_Decksetting_HeroSelect_EventHandler>();

		if (heroSelectPopupHandler != null)
		{
			heroSelectPopupHandler.ParentHandler = this;
			heroSelectPopupHandler.Init(CopyCampInfo);
		}
	}

	/// <summary>
	/// Assigns the camp index to the formation handler again, the same step _Refresh uses for the
	/// formation.
	/// </summary>
	public void HeroSettingRefresh()
	{
		if (m_Formation_EventHandler != null)
		{
			m_Formation_EventHandler.CAMP_INDEX = m_eCampIndex;
		}
	}

	/// <summary>
	/// Goes back through the top menu's back button; nothing happens if no top menu exists.
	/// </summary>
	public void OnClick_XButton()
	{
		UI_TopMenu_EventHandler cTopMenu = UI_TopMenu_EventHandler.TOP_MENU_EVENT;
		if (cTopMenu == null)
			return;

		cTopMenu.OnClick_BackButton();
	}
	#endregion
}
