/*
 * Drives an options panel with five tabs: graphics, sound, account info, account settings and
 * language. OnEnable copies the current settings from OptionManager into a pending optionData
 * struct and a start snapshot, builds the lobby-scene buttons, and redraws everything through
 * Refresh. Sound sliders and toggles write to OptionManager at once as a live preview. OnClickOK
 * commits through _SaveChangeData, while OnClick_BackButton restores the snapshot unless a save
 * happened. Account, push and login actions call PublisherManager and react in callbacks, and a
 * language change first asks for confirmation, then saves and logs out.
 */
using UnityEngine;

public class UI_Option_EventHandler : CacheObject {
	/// <summary>
	/// Member names double as sprite names, because Refresh assigns their ToString() to each tab
	/// button's normalSprite; renaming a member changes the sprite looked up. The _2 member marks
	/// the selected tab and _off marks the others.
	/// </summary>
	enum eButtonSpriteString {
		Ui_All_TapButton_A_b_2 = 0,
		Ui_All_TapButton_A_b_off
	}

	#region EditorData
	#region GameGraphic
	/// <summary>
	/// Indexed by the integer value of the selected quality: Refresh activates only the element
	/// whose index equals (int)optionData.GameQuality and hides the rest. For example, a quality
	/// that casts to 1 shows element 1, so the array order must follow the quality enum.
	/// </summary>
	[SerializeField] private GameObject[] m_arrSelectObject;

	[SerializeField] private UIButton m_ButtonGraphics;
	[SerializeField] private GameObject m_TabGraphics;
	[SerializeField] private UILabel m_LabelGraphics;

	[SerializeField] private UIButton m_ButtonSound;
	[SerializeField] private GameObject m_TabSound;
	[SerializeField] private UILabel m_LabelSound;

	[SerializeField] private UIButton m_ButtonInfo;
	[SerializeField] private GameObject m_TabInfo;
	[SerializeField] private UILabel m_LabelInfo;

	[SerializeField] private UIButton m_ButtonAccSetting;
	[SerializeField] private GameObject m_TabAccSetting;
	[SerializeField] private UILabel m_LabelAccSetting;

	[SerializeField] private UIButton m_ButtonLanguage;
	[SerializeField] private GameObject m_TabLanguage;
	[SerializeField] private UILabel m_LabelLanguage;

	[SerializeField] private UIToggle m_Ep1Toggle;
	[SerializeField] private UIToggle m_Ep2Toggle;
	#endregion

	#region Sound
	/// <summary>
	/// Indicator objects whose active state is set from optionData.BGM_ON and SFX_ON on every
	/// Refresh.
	/// </summary>
	[SerializeField] private GameObject m_BGM_on;
	[SerializeField] private GameObject m_SFX_on;
	/// <summary>
	/// Loaded from OptionManager in OnEnable and read back in OnChange_BGM and OnChange_SFX; these
	/// sliders are the only place volume edits come from.
	/// </summary>
	[SerializeField] private UISlider m_BGM_vol;
	[SerializeField] private UISlider m_SFX_vol;
	#endregion

	#region InfoSetting
	[SerializeField] private UILabel m_Info_Nickname;
	[SerializeField] private UILabel m_Info_UserNumber;
	[SerializeField] private UILabel m_Info_version;

	/// <summary>
	/// Shown or hidden by RefreshPushCheck from the cached push states.
	/// </summary>
	[SerializeField] private UnityEngine.GameObject m_AllPush_on;
	[SerializeField] private UnityEngine.GameObject m_NightPush_on;
	[SerializeField] private UIToggleLabel m_NightPushLabel;
	#endregion

	#region AccSetting
	/// <summary>
	/// Refresh hides the account change button, the Google login button and the achievement button
	/// when the account info tab is selected.
	/// </summary>
	[SerializeField] private GameObject m_AccountChangeButton;
	[SerializeField] private GameObject m_GoogleLoginButton;
	[SerializeField] private UILabel m_GoogleLoginLabel;
	[SerializeField] private GameObject m_GoogleAchiveButton;
	[SerializeField] private GameObject m_CouponButton;
	#endregion

	#region BranovikLogin
	/// <summary>
	/// On the account info tab each blocker stays visible only while the matching account ID is
	/// non-empty. Refresh turns both on, then hides each one whose ID is null or empty.
	/// </summary>
	[Header("BranovikLogin")]
	[SerializeField] private GameObject m_FaceBook_Blocker;
	[SerializeField] private GameObject m_Google_Blocker;
	#endregion

	/// <summary>
	/// Handed to the announcement setup once in Awake.
	/// </summary>
	[SerializeField] private UnityEngine.GameObject m_Notice;
	#endregion

	#region LobbySceneChange
	/// <summary>
	/// _MakeLobbySceneChangeButton clones the button prefab into this grid, once for each lobby
	/// scene that has info. If either reference is unset, no buttons are built.
	/// </summary>
	[Header("LobbySceneChange")]
	[SerializeField]
	private ScrollGridView m_LobbySceneChangeButtonGrid;
	[SerializeField]
	private GameObject m_LobbySceneChangeButtonObject;
	#endregion

	#region LanguageSetting
	/// <summary>
	/// Its CurrentLanguageSettingType is compared with the saved language type to decide whether OK
	/// needs the reset prompt.
	/// </summary>
	[Header("LanguageSetting")]
	[SerializeField]
	private UI_Option_LanguageSetting_EventHandler m_LanguageSettingEventHandler;
	#endregion

	#region Data
	/// <summary>
	/// m_selTab starts at TAB_GRAPHICS, the zero value, and OnEnable does not reset it, so
	/// reopening the panel shows the last selected tab.
	/// </summary>
	enum eOptionSelectedTab
	{
		TAB_GRAPHICS = 0,
		TAB_SOUND,
		TAB_ACCOUNT_INFO,
		TAB_ACCOUNT_SETTINGS,			// 계정 설정탭
		TAB_LANGUAGE,					// 언어 설정탭
	}
	eOptionSelectedTab				m_selTab;

	/// <summary>
	/// Snapshot taken in OnEnable. When nothing was saved, OnClick_BackButton writes these values
	/// back to OptionManager, undoing any live preview from the sliders and sound toggles.
	/// </summary>
	float				m_fStartBGM_Vol = 0f;
	float				m_fStartSFX_Vol = 0f;
	bool				m_bStartBGM_On = false;
	bool				m_bStartSFX_On = false;

	/// <summary>
	/// Pending edits. Quality and lobby scene reach OptionManager only in _SaveChangeData, while
	/// the sound fields are also pushed live as they change.
	/// </summary>
	struct stOptionData
	{
		public bool					BGM_ON;
		public bool					SFX_ON;
		public float				BGM_VOL;
		public float				SFX_VOL;
		public eLanlefenGameQuality	GameQuality;
		public string				LobbySceneName;
	};

	stOptionData	optionData = new stOptionData();
	/// <summary>
	/// Cleared on every enable and set only at the end of _SaveChangeData; it tells
	/// OnClick_BackButton whether to roll the sound settings back.
	/// </summary>
	bool bCheckSaveData = false;
	string m_strLoginType = string.Empty;

	/// <summary>
	/// The On colours go to the selected tab's label and the Off colours to the others; the font
	/// colour is set through color and the outline through effectColor.
	/// </summary>
	[SerializeField]
	private Color					m_LabelOnFontCol = new Color(1f, 1f, 1f);
	[SerializeField]
	private Color					m_LabelOnOutlineCol = new Color(0f, 124f/255f, 154f/255f);
	[SerializeField]
	private Color					m_LabelOffFontCol = new Color(213f/255f, 205f/255f, 193f/255f);
	[SerializeField]
	private Color					m_LabelOffOutlineCol = new Color(62f/255f, 47f/255f, 34f/255f);
	#endregion
	/// <summary>
	/// Runs once for the component's lifetime, before the first OnEnable.
	/// </summary>
	private void Awake()
	{
		BaseManager<TelneLioManager>.Instance.InitAnnouncement(m_Notice);
	}
	/// <summary>
	/// Runs each time the panel is shown. LobbySceneName must be set before the buttons are built,
	/// because the builder uses it to choose which button starts toggled. The snapshot fields are
	/// filled from the same reads as optionData, so both start out equal.
	/// </summary>
	void OnEnable() {
		bCheckSaveData = false;

		optionData = new stOptionData ();
		// Starting from the current state's scene means _SaveChangeData sees a lobby change only
		// if a button picked a different scene.
		optionData.LobbySceneName = BaseManager<StateManager>.Instance.GetCurrentState().SceneName;

		_MakeLobbySceneChangeButton();

		if (m_BGM_vol != null) {
			optionData.BGM_VOL = m_BGM_vol.value = BaseManager<OptionManager>.Instance.BGM_VOL;
			m_fStartBGM_Vol = optionData.BGM_VOL;
		}
		if (m_SFX_vol != null) {
			optionData.SFX_VOL = m_SFX_vol.value = BaseManager<OptionManager>.Instance.SFX_VOL;
			m_fStartSFX_Vol = optionData.SFX_VOL;
		}
		m_bStartBGM_On = optionData.BGM_ON = BaseManager<OptionManager>.Instance.BGM_ON;
		m_bStartSFX_On = optionData.SFX_ON = BaseManager<OptionManager>.Instance.SFX_ON;
		optionData.GameQuality = BaseManager<OptionManager>.Instance.GetOption ();

		// Called after all pending values are loaded so the indicators match them.
		Refresh ();

		// Records the time scale in effect when the panel opens on the camera controller, when one
		// exists.
		if (CameraController.Instance) {
			CameraController.Instance.m_CurrentTimeScale = Time.timeScale;
		}

		if (m_CouponButton != null) {
			m_CouponButton.SetActive(true);
		}

		// The device back button is routed to OnClick_BackButton, so it behaves like cancel and
		// rolls back unsaved sound edits.
		BaseManager<UIManager>.Instance.SetBackButtonMode (OnClick_BackButton);
	}
	void OnDisable() {
	}

	#region 버튼
	/// <summary>
	/// The quality buttons only change the pending value and redraw. Nothing is applied until OK or
	/// Apply.
	/// </summary>
	public void OnClickSelectOption_1() {
        optionData.GameQuality = eLanlefenGameQuality.E_GAME_QUALITY_LOW;
        Refresh ();
    }
	public void OnClickSelectOption_2() {
        optionData.GameQuality = eLanlefenGameQuality.E_GAME_QUALITY_MEDIUM;
        Refresh ();
    }
	public void OnClickSelectOption_3() {
        optionData.GameQuality = eLanlefenGameQuality.E_GAME_QUALITY_HARD;
        Refresh ();
    }
	/// <summary>
	/// This path saves quality through OptionManager, not _SaveChangeData, so bCheckSaveData stays
	/// false and leaving the panel restores the sound values captured on enable. The re-read keeps
	/// optionData in step with what was stored.
	/// </summary>
	public void OnClickApply() {
		// 게임 최고 퀄리티 저장
		BaseManager<OptionManager>.Instance.SaveQualityOption ();
		optionData.GameQuality = BaseManager<OptionManager>.Instance.GetOption ();

		// 적용을 했으니 영역밖으로 나간다
		OnClick_BackButton();
	}

	/// <summary>
	/// Applies pending edits in order: quality only if it differs from the manager's value, then a
	/// lobby change, then all four sound values. Setting bCheckSaveData last stops the back button
	/// from undoing them.
	/// </summary>
	void _SaveChangeData()
	{
		if (optionData.GameQuality != BaseManager<OptionManager>.Instance.GetOption()) {
			BaseManager<OptionManager>.Instance.ChangeOption (optionData.GameQuality);
		}

		// Example: the panel opened in scene A and a button picked B. Since B differs from A, the
		// current state is flagged, B is saved as the lobby name, and the lobby state is entered.
		if (optionData.LobbySceneName != BaseManager<StateManager>.Instance.GetCurrentState().SceneName) {
			BaseState nowState = BaseManager<StateManager>.Instance.GetCurrentState();
			nowState.LobbySceneChange = true;

			BaseManager<OptionManager>.Instance.SetSavedLobbySceneName(optionData.LobbySceneName);
			BaseManager<StateManager>.Instance.ChangeLobbySceneName(optionData.LobbySceneName);
			BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
		}

		BaseManager<OptionManager>.Instance.SFX_VOL = optionData.SFX_VOL;
		BaseManager<OptionManager>.Instance.SFX_ON = optionData.SFX_ON;
		BaseManager<OptionManager>.Instance.BGM_ON = optionData.BGM_ON;
		BaseManager<OptionManager>.Instance.BGM_VOL = optionData.BGM_VOL;
		bCheckSaveData = true;
	}

	/// <summary>
	/// If the language handler's choice differs from the saved language, only the confirmation box
	/// is shown and nothing is saved here; saving then happens in ResetApplication if the user
	/// confirms.
	/// </summary>
	public void OnClickOK() {
		if (m_LanguageSettingEventHandler != null) {
			if (m_LanguageSettingEventHandler.CurrentLanguageSettingType != BaseManager<OptionManager>.Instance.LANGUAGESETTINGTYPE) {
				ShowResetMessage();
				return;
			}
		}

		_SaveChangeData();
		OnClick_BackButton ();
	}

	void ShowResetMessage()
	{
		// The box gets this component and the string "ResetApplication", so that method's name
		// must stay in step with the string.
		BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel (HavanaString.GetCommonString(eHavanaStringKey.STRING_NOTICE_POPUP_TITLE),
			HavanaString.GetCommonString (eHavanaStringKey.STRING_LANGUAGE_CHANGE_RESETMESSAGE_TOOLTIP), this, "ResetApplication", string.Empty, false);
	}

	/// <summary>
	/// Saves the other pending edits first, then stores the new language, then logs out through
	/// OnClick_Logout.
	/// </summary>
	void ResetApplication()
	{
		_SaveChangeData();

		if (m_LanguageSettingEventHandler != null) {
			if (m_LanguageSettingEventHandler.CurrentLanguageSettingType != BaseManager<OptionManager>.Instance.LANGUAGESETTINGTYPE) {
				BaseManager<OptionManager>.Instance.LANGUAGESETTINGTYPE = m_LanguageSettingEventHandler.CurrentLanguageSettingType;
			}
		}

		// 로그아웃 한다.
		OnClick_Logout ();
	}



	/// <summary>
	/// Rolls the sound settings back to the enable-time snapshot unless _SaveChangeData ran, then
	/// asks UIManager to move on from this panel.
	/// </summary>
	public void OnClick_BackButton() {
		if (bCheckSaveData == false) {
			BaseManager<OptionManager>.Instance.SFX_VOL = m_fStartSFX_Vol;
			BaseManager<OptionManager>.Instance.BGM_VOL = m_fStartBGM_Vol;
			BaseManager<OptionManager>.Instance.SFX_ON = m_bStartSFX_On;
			BaseManager<OptionManager>.Instance.BGM_ON = m_bStartBGM_On;
		}

		BaseManager<UIManager>.Instance.Next();
	}

	/// <summary>
	/// Records the pending lobby scene only; it takes effect in _SaveChangeData. The lobby buttons
	/// get this component as their OptionHandler.
	/// </summary>
	public void Onclick_LobbySceneChange(string _strChangeLobbySceneName)
	{
		optionData.LobbySceneName = _strChangeLobbySceneName;
	}

	public void OnClick_Coupon() {
		BaseManager<PopupManager>.Instance.MakePopupObject(eUIName.Pf_Ui_CouponRegister);
	}
	#endregion

	/// <summary>
	/// Redraws the whole panel from m_selTab and optionData. Each tab case gives exactly one button
	/// the selected sprite, activates one tab object and highlights one label. Every reference is
	/// null-checked, so empty inspector slots are skipped.
	/// </summary>
	void Refresh() {
		#region Common
		switch(m_selTab)
		{
		case eOptionSelectedTab.TAB_GRAPHICS:
			if (m_ButtonGraphics != null) {
				m_ButtonGraphics.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_2.ToString();
			}
			if (m_ButtonSound != null) {
				m_ButtonSound.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonInfo != null) {
				m_ButtonInfo.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonAccSetting != null) {
				m_ButtonAccSetting.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonLanguage != null) {
				m_ButtonLanguage.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}

			if (m_TabGraphics != null) {
				m_TabGraphics.SetActive(true);
			}
			if (m_TabSound != null) {
				m_TabSound.SetActive(false);
			}
			if (m_TabInfo != null) {
				m_TabInfo.SetActive(false);
			}
			if (m_TabAccSetting != null) {
				m_TabAccSetting.SetActive(false);
			}
			if (m_TabLanguage != null) {
				m_TabLanguage.SetActive(false);
			}

			_SetLabelOn(m_LabelGraphics);
			_SetLabelOff(m_LabelSound);
			_SetLabelOff(m_LabelInfo);
			_SetLabelOff(m_LabelAccSetting);
			_SetLabelOff(m_LabelLanguage);
			break;
		case eOptionSelectedTab.TAB_SOUND:
			if (m_ButtonGraphics != null) {
				m_ButtonGraphics.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonSound != null) {
				m_ButtonSound.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_2.ToString();
			}
			if (m_ButtonInfo != null) {
				m_ButtonInfo.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonAccSetting != null) {
				m_ButtonAccSetting.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonLanguage != null) {
				m_ButtonLanguage.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}

			if (m_TabGraphics != null) {
				m_TabGraphics.SetActive(false);
			}
			if (m_TabSound != null) {
				m_TabSound.SetActive(true);
			}
			if (m_TabInfo != null) {
				m_TabInfo.SetActive(false);
			}
			if (m_TabAccSetting != null) {
				m_TabAccSetting.SetActive(false);
			}
			if (m_TabLanguage != null) {
				m_TabLanguage.SetActive(false);
			}
			_SetLabelOff(m_LabelGraphics);
			_SetLabelOn(m_LabelSound);
			_SetLabelOff(m_LabelInfo);
			_SetLabelOff(m_LabelAccSetting);
			_SetLabelOff(m_LabelLanguage);
			break;
		case eOptionSelectedTab.TAB_ACCOUNT_INFO:
			if (m_ButtonGraphics != null) {
				m_ButtonGraphics.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonSound != null) {
				m_ButtonSound.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonInfo != null) {
				m_ButtonInfo.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_2.ToString();
			}
			if (m_ButtonAccSetting != null) {
				m_ButtonAccSetting.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonLanguage != null) {
				m_ButtonLanguage.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}

			if (m_TabGraphics != null) {
				m_TabGraphics.SetActive(false);
			}
			if (m_TabSound != null) {
				m_TabSound.SetActive(false);
			}
			if (m_TabInfo != null) {
				m_TabInfo.SetActive(true);
			}
			if (m_TabAccSetting != null) {
				m_TabAccSetting.SetActive(false);
			}
			if (m_TabLanguage != null) {
				m_TabLanguage.SetActive(false);
			}
			if (m_GoogleAchiveButton != null) {
				m_GoogleAchiveButton.SetActive(false);
			}
			if (m_AccountChangeButton != null) {
				m_AccountChangeButton.SetActive(false);
			}
			if (m_GoogleLoginButton != null) {
				m_GoogleLoginButton.SetActive(false);
			}
			if (m_Google_Blocker != null) {
				m_Google_Blocker.SetActive(true);
			}
			if (m_FaceBook_Blocker != null) {
				m_FaceBook_Blocker.SetActive(true);
			}
			// Example: an empty FaceBookID hides the Facebook blocker, while a non-empty one
			// leaves it shown from the step above.
			if (string.IsNullOrEmpty (BaseManager<PublisherManager>.Instance.FaceBookID) && m_FaceBook_Blocker != null) {
				m_FaceBook_Blocker.SetActive (false);
			}
			if (string.IsNullOrEmpty (BaseManager<PublisherManager>.Instance.GoogleID) && m_Google_Blocker != null) {
				m_Google_Blocker.SetActive (false);
			}

			_SetLabelOff(m_LabelGraphics);
			_SetLabelOff(m_LabelSound);
			_SetLabelOn(m_LabelInfo);
			_SetLabelOff(m_LabelAccSetting);
			_SetLabelOff(m_LabelLanguage);
			break;
		case eOptionSelectedTab.TAB_ACCOUNT_SETTINGS:
			if (m_ButtonGraphics != null) {
				m_ButtonGraphics.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonSound != null) {
				m_ButtonSound.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonInfo != null) {
				m_ButtonInfo.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonAccSetting != null) {
				m_ButtonAccSetting.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_2.ToString();
			}
			if (m_ButtonLanguage != null) {
				m_ButtonLanguage.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}

			if (m_TabGraphics != null) {
				m_TabGraphics.SetActive(false);
			}
			if (m_TabSound != null) {
				m_TabSound.SetActive(false);
			}
			if (m_TabInfo != null) {
				m_TabInfo.SetActive(false);
			}
			if (m_TabAccSetting != null) {
				m_TabAccSetting.SetActive(true);
			}
			if (m_TabLanguage != null) {
				m_TabLanguage.SetActive(false);
			}
			_SetLabelOff(m_LabelGraphics);
			_SetLabelOff(m_LabelSound);
			_SetLabelOff(m_LabelInfo);
			_SetLabelOn(m_LabelAccSetting);
			_SetLabelOff(m_LabelLanguage);
			break;
		case eOptionSelectedTab.TAB_LANGUAGE:
			if (m_ButtonGraphics != null) {
				m_ButtonGraphics.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonSound != null) {
				m_ButtonSound.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonInfo != null) {
				m_ButtonInfo.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonAccSetting != null) {
				m_ButtonAccSetting.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_off.ToString();
			}
			if (m_ButtonLanguage != null) {
				m_ButtonLanguage.normalSprite = eButtonSpriteString.Ui_All_TapButton_A_b_2.ToString();
			}

			if (m_TabGraphics != null) {
				m_TabGraphics.SetActive(false);
			}
			if (m_TabSound != null) {
				m_TabSound.SetActive(false);
			}
			if (m_TabInfo != null) {
				m_TabInfo.SetActive(false);
			}
			if (m_TabAccSetting != null) {
				m_TabAccSetting.SetActive(false);
			}
			if (m_TabLanguage != null) {
				m_TabLanguage.SetActive(true);
			}
			_SetLabelOff(m_LabelGraphics);
			_SetLabelOff(m_LabelSound);
			_SetLabelOff(m_LabelInfo);
			_SetLabelOff(m_LabelAccSetting);
			_SetLabelOn(m_LabelLanguage);
			// The language tab also redraws the language handler's own view.
			if (m_LanguageSettingEventHandler != null)
			{
				m_LanguageSettingEventHandler.Refresh ();
			}
			break;
		}
		#endregion

		#region GameQuality
		// The pending quality's integer value selects which element of m_arrSelectObject is
		// active.
		int select = (int)optionData.GameQuality;
		if (m_arrSelectObject != null) {
	        for(int i=0; i<m_arrSelectObject.Length; ++i)
	        {
	        	if(select == i)
	        	{
	        		if(m_arrSelectObject[i]!=null){ 
			            m_arrSelectObject[i].SetActive(true);
	        		}
		        }else {
	        		if(m_arrSelectObject[i]!=null){ 
			            m_arrSelectObject[i].SetActive(false);
	        		}
	        	}
	        }
		}
		#endregion

		#region Sound
		if (m_BGM_on!=null){
			m_BGM_on.SetActive(optionData.BGM_ON);
		}
		if (m_SFX_on!=null){
			m_SFX_on.SetActive(optionData.SFX_ON);
		}
		#endregion

		#region InfoSetting
		// Push indicators are redrawn on every Refresh, whichever tab is selected.
		RefreshPushCheck();

		#endregion
	}

	#region 사운드 버튼
	/// <summary>
	/// Toggles the pending flag and applies it live for preview; it is kept only if OK saves,
	/// otherwise the back button restores the start value.
	/// </summary>
	public void OnClick_CheckBGM() {
		optionData.BGM_ON = !optionData.BGM_ON;
		BaseManager<OptionManager>.Instance.BGM_ON = optionData.BGM_ON;
		Refresh ();
	}

	public void OnClick_CheckSFX() {
		optionData.SFX_ON = !optionData.SFX_ON;
		BaseManager<OptionManager>.Instance.SFX_ON = optionData.SFX_ON;
		Refresh ();
	}
	#endregion

	#region Common
	/// <summary>
	/// Null targets are ignored, so missing labels don't stop Refresh.
	/// </summary>
	void _SetLabelOn(UILabel _target)
	{
		if (_target == null)
			return;
		_target.color = m_LabelOnFontCol;
		_target.effectColor = m_LabelOnOutlineCol;
	}
	void _SetLabelOff(UILabel _target)
	{
		if (_target == null)
			return;
		_target.color = m_LabelOffFontCol;
		_target.effectColor = m_LabelOffOutlineCol;
	}
	#endregion

	#region Tab
	// 그래픽
	public void OnClickGraphicsTab(){
		m_selTab = eOptionSelectedTab.TAB_GRAPHICS;
		Refresh();
	}

	// 사운드
	public void OnClickSoundTab(){
		m_selTab = eOptionSelectedTab.TAB_SOUND;
		Refresh();
	}

	// 정보
	public void OnClickInfoTab(){
		// The nickname, player ID and version are read only when this tab is clicked, so they show
		// the values at that moment; the version gets a "v" prefix.
		m_selTab = eOptionSelectedTab.TAB_ACCOUNT_INFO;
		if (m_Info_Nickname != null) {
			m_Info_Nickname.text = BaseManager<PublisherManager>.Instance.GetNickName();
		}
		if (m_Info_UserNumber != null) {
			m_Info_UserNumber.text = BaseManager<PublisherManager>.Instance.GetPlayerID();
		}
		if (m_Info_version != null) {
			m_Info_version.text = "v" + VersionChecker.Instance.GetCurVerString();
		}
		Refresh();
	}

	// 계정설정
	public void OnClickAccSettingTab() {
		m_selTab = eOptionSelectedTab.TAB_ACCOUNT_SETTINGS;
		Refresh();
	}

	// 언어 설정
	public void OnClickLanguageTab() {
		m_selTab = eOptionSelectedTab.TAB_LANGUAGE;
		Refresh();
	}
	#endregion

	#region OnChange
	/// <summary>
	/// The slider callback writes the value to both the pending data and OptionManager in one
	/// chained assignment, so the volume changes while dragging.
	/// </summary>
	public void OnChange_BGM() {
		if (m_BGM_vol == null)
			return;
		BaseManager<OptionManager>.Instance.BGM_VOL = optionData.BGM_VOL = m_BGM_vol.value;
	}

	public void OnChange_SFX() {
		if (m_SFX_vol == null)
			return;
		BaseManager<OptionManager>.Instance.SFX_VOL = optionData.SFX_VOL = m_SFX_vol.value;
	}
	#endregion

//===========OnClick==========
#region AccSetting_GooglePlayLogin

	public void OnClick_GoogleLogIn()
	{
		// One button does both jobs: it logs out if already logged in to Google Play and logs in
		// otherwise, with separate callbacks.
		bool alreadyLogin = BaseManager<PublisherManager>.Instance.IsGooglePlayLogin();

		if (alreadyLogin) {
			BaseManager<PublisherManager>.Instance.TryGooglePlayLogOut(OnReceiveGooglePlayLogOut);
		}
		else {
			BaseManager<PublisherManager>.Instance.TryGooglePlayLogin(OnReceiveGooglePlayLogin);
		}
	}

	void OnReceiveGooglePlayLogin(ePublisherResult result, params object[] param)
	{
		// DISABLED results change nothing. On SUCCESS the button text switches to the logout
		// string; any other result redraws the panel and the mission UI.
		if (result == ePublisherResult.DISABLED)
			return;
		if (result == ePublisherResult.SUCCESS) {
			if (m_GoogleLoginLabel != null) {
				m_GoogleLoginLabel.text = HavanaString.GetCommonString (eHavanaStringKey.STRING_GOOGLEPLAY_LOGOUT);
				Refresh ();
			}
		}
		else {
			if (param.Length > 0) {
				int errorCode = (int)param [0];
			}
			Refresh ();
			MissionPrefabRefresh ();
		}
	}

	void OnReceiveGooglePlayLogOut(ePublisherResult result, params object[] param)
	{
		// After any result except DISABLED, the button text is reset to the login string when the
		// label exists, and the panel redraws.
		if (result == ePublisherResult.DISABLED)
			return;
		if (m_GoogleLoginLabel != null) {
			m_GoogleLoginLabel.text = HavanaString.GetCommonString (eHavanaStringKey.STRING_GOOGLEPLAY_LOGIN);
			Refresh ();
			MissionPrefabRefresh ();
		}
		else {
			Refresh ();
		}
	}

	void MissionPrefabRefresh ()
	{
		// Only a mission UI that exists and is active gets a forced refresh.
		GameObject go = BaseManager<UIManager>.Instance.GetOtherUI (eUIName.Pf_Ui_Mission);
		if (go == null)
			return;
		if (go.activeSelf == false)
			return;
		UI_Mission_EventHandler handler = go.GetComponent<UI_Mission_EventHandler> ();
		if (handler != null) {
			handler.ForceRefresh ();
		}
	}
#endregion

#region AccSetting_FaceBook
	public void OnClick_FaceBookLink()
	{
		// Does nothing once a Facebook ID exists, so linking is attempted only for an unlinked
		// account; OnClick_GoogleLink works the same way with the Google ID.
		if (!string.IsNullOrEmpty (BaseManager<PublisherManager>.Instance.FaceBookID))
			return;
		BaseManager<PublisherManager>.Instance.TryFBAccountLogin (_OnReceivePublicherChanger);
	}
#endregion

#region AccSetting_Google
	public void OnClick_GoogleLink()
	{
		if (!string.IsNullOrEmpty (BaseManager<PublisherManager>.Instance.GoogleID))
			return;
		BaseManager<PublisherManager>.Instance.TryGoogleAccountLogin (_OnReceivePublicherChanger);
	}
#endregion

#region AccSetting_Change
	public void OnClick_ChangeAccount()
	{
		BaseManager<PublisherManager>.Instance.TryChangeAccount (_OnReceivePublicherChanger);
	}
	/// <summary>
	/// Shared by the link and change-account requests; only SUCCESS redraws, and the other listed
	/// results take no action here.
	/// </summary>
	void _OnReceivePublicherChanger(ePublisherResult result, params object[] param)
	{
		switch (result) {
		case ePublisherResult.SUCCESS:
			Refresh ();
			break;
		case ePublisherResult.FAILED:
			break;
		case ePublisherResult.RESET:
			break;
		case ePublisherResult.RETRY:
			break;
		}
	}
#endregion
#region AccSetting_Logout
	void PlayContinue ()
	{
		Refresh ();
	}

	void GuestLogout ()
	{
		BaseManager<PublisherManager>.Instance.TryLogout(_OnReceivePublisherLogout);
	}

	public void OnClick_Logout()
	{
		BaseManager<PublisherManager>.Instance.TryLogout(_OnReceivePublisherLogout);
	}
	/// <summary>
	/// SUCCESS and RESET both reset the application and reinitialise common saved data; other
	/// results leave the panel as it is.
	/// </summary>
	void _OnReceivePublisherLogout(ePublisherResult result, params object[] param)
	{
		switch (result) {
		case ePublisherResult.SUCCESS:
		case ePublisherResult.RESET:
			BaseManager<PublisherManager>.Instance.ResetApplication();
			BaseManager<PublisherManager>.Instance.InitCommonSavedData();
			break;
		}
	}
#endregion
#region AccSetting_UnRegister
	public void OnClick_UnRegister()
	{
		string playerId = BaseManager<PublisherManager>.Instance.GetPlayerID ();
		BaseManager<PublisherManager>.Instance.TryUnRegister (_OnReceivePublisherUnRegister);
	}
	/// <summary>
	/// Unlike logout, only SUCCESS resets the application here.
	/// </summary>
	void _OnReceivePublisherUnRegister(ePublisherResult result, params object[] param)
	{
		switch (result) {
		case ePublisherResult.SUCCESS:
			BaseManager<PublisherManager>.Instance.ResetApplication();
			BaseManager<PublisherManager>.Instance.InitCommonSavedData();
			break;
		case ePublisherResult.FAILED:
			break;
		case ePublisherResult.RESET:
			break;
		case ePublisherResult.RETRY:
			break;
		}
	}
#endregion
#region AccSetting_CS (고객지원)
	public void OnClick_CSView()
	{
		// The URL comes from game settings data rather than from this class.
		Application.OpenURL(BaseManager<GameSetting>.Instance.GetGameData (eSettingData.BRANOVIK_CUSTOMER_SERVICE_URL));
	}
#endregion
#region AccSetting_Notice (공지사항)
	public void OnClick_NoticeView()
	{
	}
#endregion
#region AccSetting_Community (커뮤니티)
	public void OnClick_CommunityView()
	{
        Application.OpenURL(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.BRANOVIK_OFFICAL_FACEBOOK_URL));
	}
#endregion

#region InfoSetting_Push
	/// <summary>
	/// Push states are fetched lazily and at most once each; after that the cached values change
	/// only through the change callbacks. The night indicator needs both flags, so all-push off
	/// with night-push on shows night off, and the night label follows the all-push value.
	/// </summary>
	void RefreshPushCheck()
	{
		if (!cachedAllPush.HasValue) {
			cachedAllPush = BaseManager<PublisherManager>.Instance.GetPushState (ePushOptionType.PUSH_PLAYER);
		}

		if (!cachedNightPush.HasValue) {
			cachedNightPush = BaseManager<PublisherManager>.Instance.GetPushState (ePushOptionType.PUSH_NIGHT);
		}

		if (m_AllPush_on != null) {
			m_AllPush_on.SetActive (cachedAllPush.Value);
		}
		if (m_NightPush_on != null) {
			bool showNighPush = cachedNightPush.Value && cachedAllPush.Value;
			m_NightPush_on.SetActive (showNighPush);
		}

		if (m_NightPushLabel != null){
			m_NightPushLabel.ToggleLabel_By_Script(cachedAllPush.Value, false);
		}
	}

	/// <summary>
	/// Null means the state has not been fetched yet.
	/// </summary>
	System.Nullable<bool> cachedAllPush = null;
	System.Nullable<bool> cachedNightPush = null;
	/// <summary>
	/// Each lock blocks a second request while one is pending and is cleared in its callback
	/// whatever the result.
	/// </summary>
	bool m_Lock_AllPush = false;
	bool m_Lock_NightPush = false;
	public void OnClick_AllPushAgree()
	{
		if (m_Lock_AllPush) return;
		// Reads the current state from PublisherManager, not the cache, and requests the opposite
		// value.
		bool soundPlayed = BaseManager<PublisherManager>.Instance.GetPushState (ePushOptionType.PUSH_PLAYER);
		m_Lock_AllPush = true;
		BaseManager<PublisherManager>.Instance.SetPushState (ePushOptionType.PUSH_PLAYER, !soundPlayed, OnReceiveAllPushChange);
	}

	void OnReceiveAllPushChange(ePublisherResult result, params object[] parameters)
	{
		m_Lock_AllPush = false;
		// The new value is expected at parameters[1]. On failure or a shorter array the cache
		// keeps its old value and the indicators are redrawn from it.
		if (result == ePublisherResult.SUCCESS && parameters != null && parameters.Length > 1) {
			bool isThing = (bool)parameters [1];
			cachedAllPush = isThing;
		}
		RefreshPushCheck ();
	}

	public void OnClick_NightPushAgree()
	{
		if (m_Lock_NightPush) return;
		// Night push can't be changed while all-push is off, which matches the night indicator
		// being forced off in that case.
		if (!BaseManager<PublisherManager>.Instance.GetPushState (ePushOptionType.PUSH_PLAYER)) return;
		bool nightPush = BaseManager<PublisherManager>.Instance.GetPushState (ePushOptionType.PUSH_NIGHT);
		m_Lock_NightPush = true;
		BaseManager<PublisherManager>.Instance.SetPushState (ePushOptionType.PUSH_NIGHT, !nightPush, OnReceiveNightPushChange);
	}

	void OnReceiveNightPushChange(ePublisherResult result, params object[] parameters)
	{
		m_Lock_NightPush = false;

		if (result == ePublisherResult.SUCCESS && parameters != null && parameters.Length > 1) {
			bool isThing = (bool)parameters [1];
			cachedNightPush = isThing;
		}
		RefreshPushCheck ();
	}
#endregion

#region GooglePlayAchiveMent
	public void ShowGooglePlayAchiveMent()
	{
		// Achievements are shown only when already logged in to Google Play; otherwise the click
		// is ignored.
		bool alreadyLogin = BaseManager<PublisherManager>.Instance.IsGooglePlayLogin();
		if (!alreadyLogin)
			return;

		BaseManager<PublisherManager>.Instance.ShowGooglePlayAchiveMent(OnReceiveGoogleAchiveMent);
	}
	void OnReceiveGoogleAchiveMent(ePublisherResult result, params object[] param)
	{
		if (result == ePublisherResult.DISABLED)
			return;
	}
#endregion

	#region LobbySceneChange
	/// <summary>
	/// Clears the grid and adds one button for each lobby-scene index that has info. Button indexes
	/// are 1-based: loop index i maps to ButtonIndex i + 1.
	/// </summary>
	void _MakeLobbySceneChangeButton()
	{
		if (m_LobbySceneChangeButtonGrid == null || m_LobbySceneChangeButtonObject == null)
			return;

		m_LobbySceneChangeButtonGrid.ClearData(true, false);

		int 	iChangeButtonCount = BaseManager<GameSetting>.Instance.GetLobbySceneChangeButtonCount();
		int 	iSelectedButtonIndex = BaseManager<GameSetting>.Instance.GetSelectedIndexBySceneName(optionData.LobbySceneName);
		for (int i = 0; i < iChangeButtonCount; ++i) {

			// Example: a count of 3 with info only for indexes 1 and 3, and the current scene at
			// index 3, gives two buttons (1 and 3) with 3 toggled on.
			if (BaseManager<GameSetting>.Instance.GetLobbySceneInfo(i + 1).HasValue == false)
				continue;

			GameObject go = NGUITools.AddChild(m_LobbySceneChangeButtonGrid.gameObject, m_LobbySceneChangeButtonObject );
			if( go != null ) {
				UI_Option_LobbyChange_Button_EventHandler	handler = go.GetComponent<UI_Option_LobbyChange_Button_EventHandler>();		
				if( handler != null ) {
					handler.ButtonIndex = i + 1;
					handler.OptionHandler = this;
					handler.SetName();

					if(iSelectedButtonIndex == (i + 1))
						handler.SetToggle();

					m_LobbySceneChangeButtonGrid.PushBack(handler);
				}
			}
		}

		// Repositions after all buttons are added so the grid lays them out once, then resets the
		// drag amount to the start.
		m_LobbySceneChangeButtonGrid.Reposition();
		m_LobbySceneChangeButtonGrid.ResetDragAmount();
	}
	#endregion
}
