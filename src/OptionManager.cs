/*
 * Holds the player's client options (music and effect sound switches and volumes, graphics
 * quality, effect toggles, time scale, language and per-player lobby scene choices) and keeps them
 * in PlayerPrefs, with quality going through CryptedPlayerPref. The sound setters save the value
 * and, when a MasterAudio instance exists, also push it to MasterAudio. SoundInit therefore loads
 * saved values into the fields and then reassigns them through the setters to apply them. Init
 * picks a quality from storage or from the graphics API and applies it through ChangeOption, which
 * also saves it. Time scale changes are mirrored into CameraController's current time scale.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class OptionManager : BaseManager<OptionManager>
{
    public static bool IS_PAUSE { get; set; }

	bool m_Saved_BGM_ON = true;
	bool m_Saved_SFX_ON = true;

	float m_Saved_BGM_Vol = 1f;
	float m_Saved_SFX_Vol = 1f;

	/// <summary>
	/// Current quality, set by Init and ChangeOption; its integer value is used directly as the
	/// Unity quality level index.
	/// </summary>
	eLanlefenGameQuality m_gameQuality;
	eHavanaGachaWealthAutoBuy m_GachaShop_Wealth_Auto_Buy;

	//< 전투 이펙트 on/off
	bool m_Havana_Effect_On = true;
	public bool HAVANA_EFFECT_ON
	{
        get { return m_Havana_Effect_On; }
        set { m_Havana_Effect_On = value; }
    }
	//> 전투 이펙트 on/off

	//< 소셜 이펙트 on/off
	bool m_Social_Effect_On = true;
	public bool SOCIAL_EFFECT_ON
	{
        get { return m_Social_Effect_On; }
        set { m_Social_Effect_On = value; }
    }
	//> 소셜 이펙트 on/off

	//< 스킬 렌더링 on/off
	bool m_Skill_Render_On = true;
	public bool SKILL_RENDER_ON
	{
        get { return m_Skill_Render_On; }
        set { m_Skill_Render_On = value; }
    }
	//> 스킬 렌더링 on/off

	//< 인게임 캐릭터 순서 on/off
	bool m_Saved_InGame_CharacterOrder = true;
	public bool INGAME_CHARACTER_ORDER
	{
        get { return m_Saved_InGame_CharacterOrder; }
        set { m_Saved_InGame_CharacterOrder = value; }
    }
	//> 인게임 캐릭터 순서 on/off

	public bool TIME_SCALE_CONTROL { get; set; }

    /// <summary>
    /// Fallback when no language is stored; LANGUAGESETTINGTYPE reassigns it from PlayerPrefs on
    /// every read.
    /// </summary>
    eHavanaLanguageSetting m_LanguageSettingType = eHavanaLanguageSetting.E_LANGUAGE_THAI;
    const string Prefs_Language_key = "HAVANA_LANGUAGE_SETTING";

    #region GET/SET Sound ON/OFF
    /// <summary>
    /// Playlists are stopped or restarted only when the value actually changes, but the mute
    /// preference and MasterAudio.PlaylistsMuted are written on every assignment.
    /// </summary>
    public bool BGM_ON
    {
        get { return m_Saved_BGM_ON; }
        set 
        {
            if (m_Saved_BGM_ON != value)
            {
                if (!value)
                {
                    MasterAudio.StopAllPlaylists();
                }
                else
                {
                    MasterAudio.RestartAllPlaylists();
                }
            }
            m_Saved_BGM_ON = value; 
            eHavanaMusicOption tmpOption = value ? eHavanaMusicOption.E_NORMAL : eHavanaMusicOption.E_MUTE;
            PlayerPrefs.SetInt(eHavanaMusicPrefsKey.MUSIC_BGM_MUTE.ToString(), (int)tmpOption);
            
            // The preference above is saved even before MasterAudio exists; only the live mute
            // flag is skipped then.
            if(MasterAudio.Instance != null)
            {
                MasterAudio.PlaylistsMuted = !m_Saved_BGM_ON; 
            }
        }
    }

    /// <summary>
    /// Unlike BGM_ON, no playlists are stopped or restarted; effect muting goes only through
    /// MasterAudio.MixerMuted.
    /// </summary>
    public bool SFX_ON
    {
        get { return m_Saved_SFX_ON; }
        set 
        {
			m_Saved_SFX_ON = value;
            eHavanaMusicOption tmpOption = value ? eHavanaMusicOption.E_NORMAL : eHavanaMusicOption.E_MUTE;
            PlayerPrefs.SetInt(eHavanaMusicPrefsKey.MUSIC_SFX_MUTE.ToString(), (int)tmpOption); 

            if(MasterAudio.Instance != null)
            {
                MasterAudio.MixerMuted = !m_Saved_SFX_ON; 
            }
        }
    }
    #endregion

	#region GET/SET VOLUME
	/// <summary>
	/// The volume is stored exactly as given, with no clamping, and applied as the playlist master
	/// volume.
	/// </summary>
	public float BGM_VOL
	{
		get { return m_Saved_BGM_Vol; }
		set 
		{
			m_Saved_BGM_Vol = value;
			PlayerPrefs.SetFloat(eHavanaMusicPrefsKey.MUSIC_BGM_VOL.ToString(), m_Saved_BGM_Vol);

            if(MasterAudio.Instance != null)
            {
                MasterAudio.PlaylistMasterVolume = value;
            }
		}
	}

	/// <summary>
	/// Sets every sound group MasterAudio lists at this moment to the same volume, so a group added
	/// later keeps its own volume until this is assigned again.
	/// </summary>
	public float SFX_VOL
	{
		get { return m_Saved_SFX_Vol; }
        set
        {
            m_Saved_SFX_Vol = value;
            PlayerPrefs.SetFloat(eHavanaMusicPrefsKey.MUSIC_SFX_VOL.ToString(), m_Saved_SFX_Vol);

            if (MasterAudio.Instance != null)
            {
                for (int i = 0; i < SFX_NAMES.Count; ++i)
                {
                    MasterAudio.SetGroupVolume(SFX_NAMES[i], m_Saved_SFX_Vol);
                }
            }
        }
    }

	public bool GACHA_SHOP_WEALTH_AUTO_BUY
	{
		get 
		{ 
			m_GachaShop_Wealth_Auto_Buy = eHavanaGachaWealthAutoBuy.E_OFF;
			return false;
		}
		set 
		{ 
			// Stores true as 1 and false as 0 under the GachaWealthAutoBuy key.
			m_GachaShop_Wealth_Auto_Buy = (eHavanaGachaWealthAutoBuy)((value == true)?1:0); 
			PlayerPrefs.SetInt("GachaWealthAutoBuy", (int)m_GachaShop_Wealth_Auto_Buy);
		}
	}
	#endregion

	/// <summary>
	/// The getter reads PlayerPrefs on every call and falls back to Thai without saving it, unlike
	/// GetLanguageSettingValue; the setter writes only PlayerPrefs and leaves the field alone.
	/// </summary>
	public eHavanaLanguageSetting LANGUAGESETTINGTYPE
    {
        get
        {
            if (!PlayerPrefs.HasKey(Prefs_Language_key))
                m_LanguageSettingType = eHavanaLanguageSetting.E_LANGUAGE_THAI;
            else
                m_LanguageSettingType = (eHavanaLanguageSetting)PlayerPrefs.GetInt(Prefs_Language_key);
            return m_LanguageSettingType;
        }
        set
        {
            int nLanguageType = (int)value;
            PlayerPrefs.SetInt(Prefs_Language_key, nLanguageType);
        }
    }

    public override void Init()
	{
		// Presence is checked separately because GetInt by itself can't tell a missing key from a
		// stored value.
		bool isOptionSaved = CryptedPlayerPref.HasKey("GAME_OPTION");

		int savedOption = CryptedPlayerPref.GetInt("GAME_OPTION");
		m_gameQuality = (eLanlefenGameQuality)savedOption;

		// 저장된게 없으면 기본 세팅으로
		if (!isOptionSaved)
		{
			// First run only: devices on OpenGL ES 3 start at medium, all other graphics APIs at
			// low.
			if(SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3)
            {
				m_gameQuality = eLanlefenGameQuality.E_GAME_QUALITY_MEDIUM; // 중옵
			}
			else
            {
				m_gameQuality = eLanlefenGameQuality.E_GAME_QUALITY_LOW; // 하옵
            }
		}

		// Applying also saves the quality, so after the first Init the key always exists.
		ChangeOption(m_gameQuality);
    }

    /// <summary>
    /// Loads the saved sound settings, then assigns each one through its setter so MasterAudio
    /// receives it and the preference is written back.
    /// </summary>
    public void SoundInit()
    {
        eHavanaMusicOption bgmOption = (eHavanaMusicOption)PlayerPrefs.GetInt(eHavanaMusicPrefsKey.MUSIC_BGM_MUTE.ToString());
        // A stored value that is neither E_NORMAL nor E_MUTE leaves the field at its current
        // value.
        switch (bgmOption)
        {
            case eHavanaMusicOption.E_NORMAL:
                m_Saved_BGM_ON = true;
                break;
            case eHavanaMusicOption.E_MUTE:
                m_Saved_BGM_ON = false;
                break;
        }

        eHavanaMusicOption sfxOption = (eHavanaMusicOption)PlayerPrefs.GetInt(eHavanaMusicPrefsKey.MUSIC_SFX_MUTE.ToString());
        switch (sfxOption)
        {
            case eHavanaMusicOption.E_NORMAL:
                m_Saved_SFX_ON = true;
                break;
            case eHavanaMusicOption.E_MUTE:
                m_Saved_SFX_ON = false;
                break;
        }

        // A missing volume defaults to full volume, 1.
        if (PlayerPrefs.HasKey(eHavanaMusicPrefsKey.MUSIC_BGM_VOL.ToString()))
        {
			m_Saved_BGM_Vol = PlayerPrefs.GetFloat(eHavanaMusicPrefsKey.MUSIC_BGM_VOL.ToString());
        }
        else
        {
            m_Saved_BGM_Vol = 1f;
        }

        if (PlayerPrefs.HasKey(eHavanaMusicPrefsKey.MUSIC_SFX_VOL.ToString()))
        {
			m_Saved_SFX_Vol = PlayerPrefs.GetFloat(eHavanaMusicPrefsKey.MUSIC_SFX_VOL.ToString());
        }
        else
        {
            m_Saved_SFX_Vol = 1f;
        }

        // The field already equals the value here, so BGM_ON skips its stop/restart branch. For
        // example, a saved mute sets PlaylistsMuted to true without calling StopAllPlaylists.
        BGM_ON = m_Saved_BGM_ON;
        SFX_ON = m_Saved_SFX_ON;
		BGM_VOL = m_Saved_BGM_Vol;
		SFX_VOL = m_Saved_SFX_Vol;
    }

    bool m_bChangeDamage = false;

    public bool ChangeDamage
    {
        get { return m_bChangeDamage; }
        set { m_bChangeDamage = value; }
    }


    public bool IsShadowEnable()
    {
        return false;
    }

    public eLanlefenGameQuality GetOption()
	{
		return m_gameQuality;
	}

	public void ChangeOption(eLanlefenGameQuality gameQuality)
	{
		m_gameQuality = gameQuality;
		// The enum value goes straight in as the quality level index, so the enum order has to
		// match the project's quality level list.
		QualitySettings.SetQualityLevel((int)gameQuality);

		// Low targets 30 fps, medium 50 and hard 60; any other value keeps the current target
		// frame rate.
		switch (gameQuality)
		{
		case eLanlefenGameQuality.E_GAME_QUALITY_LOW:
			Application.targetFrameRate = 30;
			break;
		case eLanlefenGameQuality.E_GAME_QUALITY_MEDIUM:
			Application.targetFrameRate = 50;
			break;
		case eLanlefenGameQuality.E_GAME_QUALITY_HARD:
			Application.targetFrameRate = 60;
			break;
		}

        SaveQualityOption();
	}

	public void SaveQualityOption()
	{
		// Written under the same encrypted key that Init reads.
		CryptedPlayerPref.SetInt("GAME_OPTION", (int)m_gameQuality);
	}

	/// <summary>
	/// Applies the scale unconditionally, bypassing the TIME_SCALE_CONTROL gate that SetTimeScale
	/// honours, and mirrors it into CameraController when one exists.
	/// </summary>
	public void SetEndTimeScale(float fTimeScale)
	{
		Time.timeScale = fTimeScale;
		if (CameraController.Instance != null)
		{
			CameraController.Instance.m_CurrentTimeScale = fTimeScale;
		}
	}

    public void SetTimeScale(float fTimeScale = 1.0f, bool bForceChange = false)
    {
		// Nothing changes unless TIME_SCALE_CONTROL is on, even with bForceChange set.
		if (TIME_SCALE_CONTROL == false)
			return;

		if(bForceChange)
        {
            Time.timeScale = fTimeScale;
            if (CameraController.Instance != null)
            {
                CameraController.Instance.m_CurrentTimeScale = fTimeScale;
            }
        }
        else
        {
            // When the game GUI exists, fTimeScale is ignored and the GUI's acceleration is
            // reapplied from the saved GAME_SPEED_ACCEL option; the given scale is set directly
            // only when there is no GUI.
            if (UIManager.Instance != null && UIManager.Instance.GAME_GUI != null)
            {
                bool bSavedForceSpeed = OptionSave.GetSavedOption_Bool(eSavedOptionKey.GAME_SPEED_ACCEL);
                UIManager.Instance.GAME_GUI.SetGameAccel(bSavedForceSpeed);
            }
            else
            {
                Time.timeScale = fTimeScale;
                if (CameraController.Instance != null)
                {
                    CameraController.Instance.m_CurrentTimeScale = fTimeScale;
                }
            }
        }
    }

    bool? m_IsShowDebugMode; // 개발자 모드 여부
	public bool IsShowVirtualMode ()
	{
			return false;
	}
	public bool IsShowDebugMode ()
	{
			return false;
	}

    public const string strServerSel = "ServerTestMode";
    public const string strDebugMode = "DebugMode";

    public const string LobbySceneNameKey = "LobbySceneNameKey";
    public const string ForceChangeUse = "ForceChangeUseKey";

    public string GetSavedLobbySceneName()
    {
        // The key is the current user's nickname followed by LobbySceneNameKey, so each nickname
        // on the device keeps its own lobby scene.
        string key = StringUtils.Append(BaseManager<UserManager>.Instance.GetSelf().User_Instance.NICKNAME, LobbySceneNameKey);

        return PlayerPrefs.GetString(key);
    }

    public void SetSavedLobbySceneName(string strLobbySceneName)
    {
        // An empty name is ignored, so a stored name can't be cleared through this setter.
        if (strLobbySceneName == string.Empty)
            return;
        string key = StringUtils.Append(BaseManager<UserManager>.Instance.GetSelf().User_Instance.NICKNAME, LobbySceneNameKey);

        PlayerPrefs.SetString(key, strLobbySceneName);
    }

    public string GetForceChangeLobbyScene()
    {
        // Same per-nickname scheme as the lobby scene name, with the ForceChangeUse suffix.
        string key = StringUtils.Append(BaseManager<UserManager>.Instance.GetSelf().User_Instance.NICKNAME, ForceChangeUse);

        return PlayerPrefs.GetString(key);
    }

    public void SetForceChangeLobbyScene(string strForceChangeLobbyScene)
    {
        if (strForceChangeLobbyScene == string.Empty)
            return;
        string key = StringUtils.Append(BaseManager<UserManager>.Instance.GetSelf().User_Instance.NICKNAME, ForceChangeUse);

        PlayerPrefs.SetString(key, strForceChangeLobbyScene);
    }

    /// <summary>
    /// Writes Thai as the default when no language is stored, so later reads, LANGUAGESETTINGTYPE
    /// included, find the key.
    /// </summary>
    public eHavanaLanguageSetting GetLanguageSettingValue()
    {
        bool hasKey = PlayerPrefs.HasKey(Prefs_Language_key);
        if (!hasKey)
        {
            PlayerPrefs.SetInt(Prefs_Language_key, (int)eHavanaLanguageSetting.E_LANGUAGE_THAI);
        }

        return (eHavanaLanguageSetting)PlayerPrefs.GetInt(Prefs_Language_key);
    }

    public List<string> SFX_NAMES
    {
        get
        {
            // Queried from MasterAudio on every access; SFX_VOL walks this list to set each
            // group's volume.
            return MasterAudio.RuntimeSoundGroupNames;
        }
    }
}
