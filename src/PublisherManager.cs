using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The client's door to the publisher's platform: it holds the publisher chosen (IPublisher), the
/// state of its start and sign-in (PUBLISHER_STATE, driven by the title screens) and the linked
/// social IDs, and passes the game's calls on to the publisher. The account (player ID, token,
/// nickname, database) is the publisher's AccountInfo.
/// </summary>
public class PublisherManager : BaseManager<PublisherManager>
{
	private IPublisher m_Publisher = NonePublisher.Instance;

	/// <summary>Templates the publisher's web server serves, by key (see IsSetWebServer).</summary>
	private Dictionary<string, JSONNode> m_dicWebTemplate = new Dictionary<string, JSONNode>();

	public ePublisherState PUBLISHER_STATE { get; set; } = ePublisherState.IDLE;

	public string FaceBookID { get; set; } = string.Empty;
	public string GoogleID { get; set; } = string.Empty;
	public eLoginType LOGIN_TYPE { get; set; } = eLoginType.NONE;

	/// <summary>Set when the title's login has gone through (the back key is held off until then).</summary>
	public bool IsLoginStepFinished { get; private set; }

	public PublisherManager()
	{
	}

	public AccountInfoData AccountInfo
	{
		get { return m_Publisher.AccountInfo; }
	}

	#region Publisher
	public ePublisherType GetCurPublisherType()
	{
		return m_Publisher.GetPublisherType();
	}

	/// <summary>
	/// The publisher of that type takes over and has to be started again. VALRINOR has no platform
	/// in this build and is served by NonePublisher.
	/// </summary>
	public void SelectPublisher(ePublisherType publisherType)
	{
		switch (publisherType)
		{
			case ePublisherType.DEFAULT:
				m_Publisher = DefaultPublisher.Instance;
				break;
			default:
				m_Publisher = NonePublisher.Instance;
				break;
		}

		m_dicWebTemplate.Clear();
		PUBLISHER_STATE = ePublisherState.IDLE;
	}

	/// <summary>Switches between the two publishers of the build (the first screen's debug toggle).</summary>
	public void TogglePublisher()
	{
		SelectPublisher(GetCurPublisherType() == ePublisherType.NONE ? ePublisherType.DEFAULT : ePublisherType.NONE);
	}

	/// <summary>Selects the publisher and starts it; ends once it has answered.</summary>
	public IEnumerator SetDefaultPublisher(ePublisherType publisherType)
	{
		SelectPublisher(publisherType);
		PublisherInit();

		while (PUBLISHER_STATE == ePublisherState.START_WAITING)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Starts the publisher: START_WAITING until it answers, then the state it started in
	/// (START_SUCCESSED_AUTO_LOGIN / START_SUCCESSED_NO_LOGIN), or a failed start.
	/// </summary>
	public void PublisherInit()
	{
		PUBLISHER_STATE = ePublisherState.START_WAITING;
		m_Publisher.PublisherConnectInit(_OnPublisherConnectInit);
	}

	private void _OnPublisherConnectInit(ePublisherResult result, params object[] parameters)
	{
		switch (result)
		{
			case ePublisherResult.SUCCESS:
				if (parameters != null && parameters.Length > 0 && parameters[0] is ePublisherState)
					PUBLISHER_STATE = (ePublisherState)parameters[0];
				else
					PUBLISHER_STATE = ePublisherState.START_SUCCESSED_NO_LOGIN;
				break;
			case ePublisherResult.FAILED:
				PUBLISHER_STATE = ePublisherState.START_FAILED_CONNECTION;
				break;
			case ePublisherResult.RETRY:
				PUBLISHER_STATE = ePublisherState.START_FAILED_RETRY;
				break;
			default:
				PUBLISHER_STATE = ePublisherState.START_FAILED_ERROR;
				break;
		}
	}

	/// <summary>After a failed connection the publisher is chosen and started again.</summary>
	public void ResetFailedConnection()
	{
		PUBLISHER_STATE = ePublisherState.IDLE;
	}
	#endregion

	#region Account
	public void InitAccountInfo(string userID, string accessToken)
	{
		m_Publisher.InitAccountInfo(userID, accessToken);
	}

	public string GetPlayerID()
	{
		return AccountInfo.PlayerId;
	}

	public string GetAccessToken()
	{
		return AccountInfo.AccessToken;
	}

	public string GetNickName()
	{
		return AccountInfo.NickName;
	}

	public int GetDatabaseIndex()
	{
		return AccountInfo.DatabaseIndex;
	}

	public bool GetDataBaseReload()
	{
		return AccountInfo.ReloadDB;
	}

	public void TryLogin(PublisherCB cbMethod = null)
	{
		m_Publisher.TryPublisherLogin(cbMethod);
	}

	public void TryLogout(PublisherCB cbMethod = null)
	{
		m_Publisher.TryPublisherLogout(cbMethod);
	}

	public void TryChangeAccount(PublisherCB cbMethod = null)
	{
		m_Publisher.TryChangeAccount(cbMethod);
	}

	public void TryGoogleAccountLogin(PublisherCB cbMethod = null)
	{
		m_Publisher.TryGoogleAccountLogin(cbMethod);
	}

	public void TryFBAccountLogin(PublisherCB cbMethod = null)
	{
		m_Publisher.TryFBAccountLogin(cbMethod);
	}

	public void TryUnRegister(PublisherCB cbMethod = null)
	{
		m_Publisher.TryUnRegister(cbMethod);
	}

	public string GetLoginType()
	{
		return m_Publisher.GetLoginType();
	}

	public bool IsGuestLogin()
	{
		return m_Publisher.IsGuestLogin();
	}

	public void SetLoginFinished()
	{
		IsLoginStepFinished = true;
	}

	/// <summary>
	/// The client starts over from the title: the connections close, the managers reset their
	/// data, and the publisher has to be started again.
	/// </summary>
	public void ResetApplication()
	{
		BaseManager<NetworkManager>.Instance.ResetClient();
	}

	protected override void OnResetManager()
	{
		IsLoginStepFinished = false;
		PUBLISHER_STATE = ePublisherState.IDLE;
	}

	/// <summary>What is kept of the signed-in account for every publisher is forgotten.</summary>
	public void InitCommonSavedData()
	{
		FaceBookID = string.Empty;
		GoogleID = string.Empty;
		LOGIN_TYPE = eLoginType.NONE;
		m_Publisher.InitAccountInfo(string.Empty, string.Empty);
	}
	#endregion

	#region Web server
	public string GetGameServerAddress()
	{
		return m_Publisher.GetGameServerAddress();
	}

	public string GetCDNAddress()
	{
		return m_Publisher.GetCDNAddress();
	}

	public string GetOptionKeyURL(string key)
	{
		return m_Publisher.GetOptionKeyURL(key);
	}

	public string GetLobbyDataInfo(string key)
	{
		return m_Publisher.GetLobbyInfoData(key);
	}

	/// <summary>The publisher's web server serves the template of that key (asked once per key).</summary>
	public bool IsSetWebServer(string strKey)
	{
		JSONNode node = null;
		if (!m_dicWebTemplate.TryGetValue(strKey, out node))
		{
			string strText = m_Publisher.GetOptionKeyURL(strKey);
			if (!string.IsNullOrEmpty(strText))
				node = JSON.Parse(strText);
			m_dicWebTemplate[strKey] = node;
		}

		return node != null;
	}

	/// <summary>The template of that key: the web server's when it serves one, else the data table of that name (null when neither).</summary>
	public JSONNode GetTemplateAsset(string strKey)
	{
		if (IsSetWebServer(strKey))
			return m_dicWebTemplate[strKey];

		JSONDataStruct dataStruct = new JSONDataStruct();
		if (dataStruct.LoadJSONFile(strKey))
			return dataStruct.RootNode;

		return null;
	}

	/// <summary>Loads the publisher's log template (LOG_TEMPLATE: its web server's, else the table of that name).</summary>
	public void LoadLogTemplate()
	{
		GetTemplateAsset("LOG_TEMPLATE");
	}
	#endregion

	#region Views and logs
	public void ShowWebView(string url, PublisherCB cbMethod = null)
	{
		m_Publisher.ShowWebView(url, cbMethod);
	}

	public void ShowCommunityView(PublisherCB cbMethod = null)
	{
		m_Publisher.ShowCommunityView(cbMethod);
	}

	/// <summary>The CDN cannot be reached: the player is told and the game ends on OK.</summary>
	public void ShowForceEndGameUI()
	{
		BaseManager<UIManager>.Instance.ShowMessageBox_OK_CustomMethod(
			HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CONNECT_FAILED_POPUP_TITLE),
			HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CONNECT_FAILED_POPUP_CONTENT),
			Application.Quit, true);
	}

	public void SendPublisherLog(WriteLog logData, PublisherCB cbMethod = null)
	{
		m_Publisher.SendPublisherLog(logData, cbMethod);
	}

	public void SendPublisherAccumulateLog(AccumulateLog logData, PublisherCB cbMethod = null)
	{
		m_Publisher.SendPublisherAccumulateLog(logData, cbMethod);
	}

	public bool GetPushState(ePushOptionType pushOptionType)
	{
		return m_Publisher.GetPushState(pushOptionType);
	}

	public void SetPushState(ePushOptionType pushOptionType, bool enable, PublisherCB cbMethod = null)
	{
		m_Publisher.SetPushState(pushOptionType, enable, cbMethod);
	}

	public string GetCountryCode()
	{
		return m_Publisher.GetCountryCode();
	}

	public string GetOsName()
	{
		return m_Publisher.GetOSName();
	}

	/// <summary>Shares a capture of the screen (taken at the end of this frame) on the linked Facebook account.</summary>
	public void FaceBookShare(PublisherCB cbMethod, string strFaceBookShareType)
	{
		StartCoroutine(_FaceBookShare(cbMethod, strFaceBookShareType));
	}

	private IEnumerator _FaceBookShare(PublisherCB cbMethod, string strFaceBookShareType)
	{
		yield return new WaitForEndOfFrame();

		Texture2D screenImage = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		screenImage.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenImage.Apply();

		m_Publisher.FaceBookShare(screenImage, cbMethod, strFaceBookShareType);
	}
	#endregion

	#region Google Play
	public bool IsGooglePlayLogin()
	{
		return m_Publisher.GooglePlayGame.IsLoggedIn();
	}

	public void TryGooglePlayLogin(PublisherCB cbMethod = null)
	{
		m_Publisher.GooglePlayGame.LoginGooglePlay(cbMethod);
	}

	public void TryGooglePlayLogOut(PublisherCB cbMethod = null)
	{
		m_Publisher.GooglePlayGame.LogoutGooglePlay(cbMethod);
	}

	public void ShowGooglePlayAchiveMent(PublisherCB cbMethod = null)
	{
		m_Publisher.GooglePlayGame.ShowAchieveView(cbMethod);
	}

	/// <summary>Unlocks the Google achievement of a completed mission; false when not signed in to Google Play or the mission has none.</summary>
	public bool ApplyGoogleAchieve(MissionInstanceData missionData)
	{
		if (missionData == null || !IsGooglePlayLogin())
			return false;

		string strAchieveID = missionData.GetGoogleAchieveID();
		if (string.IsNullOrEmpty(strAchieveID))
			return false;

		m_Publisher.GooglePlayGame.UnlockAchieve(strAchieveID);
		return true;
	}
	#endregion
}
