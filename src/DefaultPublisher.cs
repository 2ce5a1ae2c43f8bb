/*
 * Implements IPublisher for the default publisher type. Login, account linking, unlinking and
 * sharing run through BranovikUser coroutines and report back through PublisherCB callbacks. Most
 * other features (notices, messages, friends, push, web views) answer at once with a fixed result.
 * Account state is shared through the PublisherManager singleton, whose FaceBookID and GoogleID
 * decide whether unlinking and sharing happen, and through this class's AccountInfo.
 * PublisherConnectInit configures the SDK before auto login. Interactive login is handed to a
 * DefaultPublisherLogin component, and server and CDN addresses come from blocking HTTP GETs that
 * fall back to built-in values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using SimpleJSON;
using FendeVio.User;
using FendeVio.User.Model;
using static FendeVio.Social.Enum;

public class DefaultPublisher : IPublisher
{
	/// <summary>
	/// Backing field for Instance: it is created on the first read and is never reset here.
	/// </summary>
	private static IPublisher m_Instance = null;

	private IGooglePlay m_MarketAchieve;

	/// <summary>
	/// Player ID and access token of the current account. InitAccountInfo overwrites both fields,
	/// and EnterID writes an empty token.
	/// </summary>
	private AccountInfoData m_AccountInfo = new AccountInfoData();

	/// <summary>
	/// Backs TryGetCustomData and AddCustomData. A key is set once and later adds with that key are
	/// refused.
	/// </summary>
	Dictionary<string, object> m_DataDictionary = new Dictionary<string, object>();

	public ePublisherType GetPublisherType ( ){ return ePublisherType.DEFAULT; }
	public static IPublisher Instance
	{
		get
		{
			if(m_Instance == null)
			{
				m_Instance = new DefaultPublisher();
			}
			return m_Instance;
		}
	}

	public AccountInfoData AccountInfo { get{ return m_AccountInfo; } }
	public void InitAccountInfo(string userID, string accessToken)
	{
		// Recreates the holder if it was cleared, so the two assignments below never hit a null
		// AccountInfo.
		if (m_AccountInfo == null)
			m_AccountInfo = new AccountInfoData();
		
		AccountInfo.PlayerId = userID;
		AccountInfo.AccessToken = accessToken;
	}

	// 연결 완료후 유저 정보 요청
	public void PublisherConnectInit(PublisherCB cbMethod = null)
	{
		BranovikUser.Initialize(new Configuration()
		{
			appId = "YOUR_APP_ID",
			appCode = "YOUR_APP_CODE",
			uploadApiUrl = "https://upload.publisher.example/",
			userApiUrl = ClientSetting.PUBLISHER_USER_API_URL,
			shareWebUrl = "https://share.publisher.example/",
			webClientId = "YOUR_WEB_CLIENT_ID"
		});
		// Marks the start as pending before the auto-login coroutine runs. The outcome is only
		// passed to cbMethod as a state argument.
		BaseManager<PublisherManager>.Instance.PUBLISHER_STATE = ePublisherState.START_WAITING;
		Coroutiner.StartCoroutine(BranovikUser.Instance.AutoLogin((AutoLoginResult result) =>
			{
				// A failed auto login still reports SUCCESS, with START_SUCCESSED_NO_LOGIN, so the
				// caller can tell a started SDK without a session apart from an auto-logged-in
				// one.
				if (result.isError)
				{
					Debug.ForceLogError("Auto Login Error\nerror = " + result.message);
					if (cbMethod != null)
						cbMethod(ePublisherResult.SUCCESS, ePublisherState.START_SUCCESSED_NO_LOGIN);
				}
				else
				{
					// A reply without an error but with an empty user ID is treated the same as an
					// error.
					if (string.IsNullOrEmpty(result.data.userId))
					{
						Debug.ForceLogError("Auto Login Failed\nerror = " + result.message);
						if (cbMethod != null)
							cbMethod(ePublisherResult.SUCCESS, ePublisherState.START_SUCCESSED_NO_LOGIN);
					}
					else
					{
						Debug.ForceLogError("Auto Login Success !!!!!!!!!!");
						string strUserID = result.data.userId;
						string strAccessToken = result.data.token;
						// Both social IDs are stored before the callback, so code that reacts to
						// START_SUCCESSED_AUTO_LOGIN already sees which accounts are linked.
						PublisherManager.Instance.FaceBookID = result.data.facebookId;
						PublisherManager.Instance.GoogleID = result.data.googleId;

						PublisherManager.Instance.InitAccountInfo(strUserID, strAccessToken);

						Debug.ForceLogError("struserID : " + strUserID);
						Debug.ForceLogError("strAccessToken : ****");
						Debug.ForceLogError(" PublisherManager.Instance.FaceBookID : " + PublisherManager.Instance.FaceBookID);
						Debug.ForceLogError(" PublisherManager.Instance.GoogleID : " + PublisherManager.Instance.GoogleID);
						if (cbMethod != null)
							cbMethod(ePublisherResult.SUCCESS, ePublisherState.START_SUCCESSED_AUTO_LOGIN);
					}
				}
			}
		));
	}
	public void TryGoogleAccountLogin(PublisherCB cbMethod = null)
	{
		// Links a Google account to the current user. The status "Success" is checked before
		// isError, and only a success updates GoogleID; AccountInfo is left unchanged.
		Coroutiner.StartCoroutine(BranovikUser.Instance.GoogleLink((GoogleLinkResult result) =>
			{
				if (result.status == "Success")
				{
					Debug.ForceLogError("Google Link\nuserId = " + result.data.userId + "\ngoogleId = " + result.googleLoginResponse.googleUser.googleId + "\nemail = " + result.googleLoginResponse.googleUser.email);
					Debug.ForceLogError("Accountinfo.playerID : " + AccountInfo.PlayerId);
					Debug.ForceLogError("AccountInfo.AccessToken : ****");

					Debug.ForceLogError("result.data.userId : " + result.data.userId);
					Debug.ForceLogError("result.data.token : ****");
					Debug.ForceLogError("result.data.googleId : " + result.data.googleId);

					PublisherManager.Instance.GoogleID = result.data.googleId;

					if (cbMethod != null)
						cbMethod(ePublisherResult.SUCCESS);
				}
				else if (result.isError)
				{
					Debug.ForceLogError("Google Link Error\nerror = " + result.message);
					if (cbMethod != null)
						cbMethod(ePublisherResult.FAILED);
				}
				else
				{
					Debug.ForceLogError("Google Link Failed\n\nAPI Response\n" + result.message + "\n\nGoogle Response\n" + result.googleLoginResponse.message);
					if (cbMethod != null)
						cbMethod(ePublisherResult.FAILED);
				}
			}
		));
	}
	public void TryFBAccountLogin(PublisherCB cbMethod = null)
	{
		// Same flow as the Google link, but a success updates FaceBookID instead.
		Coroutiner.StartCoroutine(BranovikUser.Instance.FacebookLink((FacebookLinkResult result) =>
			{
				if (result.status == "Success")
				{
					Debug.ForceLogError("Facebook Link\nuserId = " + result.data.userId + "\nfacebookId = " + result.facebookLoginResponse.facebookUser.facebookId + "\nemail = " + result.facebookLoginResponse.facebookUser.email);
					Debug.ForceLogError("Accountinfo.playerID : " + AccountInfo.PlayerId);
					Debug.ForceLogError("AccountInfo.AccessToken : ****");

					Debug.ForceLogError("result.data.userId : " + result.data.userId);
					Debug.ForceLogError("result.data.token : ****");
					Debug.ForceLogError("result.data.facebookId : " + result.data.facebookId);

					PublisherManager.Instance.FaceBookID = result.data.facebookId;

					if (cbMethod != null)
						cbMethod(ePublisherResult.SUCCESS);
				}
				else if (result.isError)
				{
					Debug.ForceLogError("Facebook Link Error\nerror = " + result.message);
					if (cbMethod != null)
						cbMethod(ePublisherResult.FAILED);
				}
				else
				{
					Debug.ForceLogError("Facebook Link Failed\n\nAPI Response\n" + result.message + "\n\nFacebook Response\n" + result.facebookLoginResponse.message);
					if (cbMethod != null)
						cbMethod(ePublisherResult.FAILED);
				}
			}
		));
	}
	public void TryPublisherLogout(PublisherCB cbMethod = null)
	{
		// Clearing both IDs means a later FaceBookShare returns RETRY and a later TryUnRegister
		// skips both unlinks. AccountInfo is not cleared.
		BranovikUser.Instance.Logout();
		BaseManager<PublisherManager>.Instance.GoogleID = string.Empty;
		BaseManager<PublisherManager>.Instance.FaceBookID = string.Empty;

		if(cbMethod != null)
			cbMethod(ePublisherResult.SUCCESS);
	}
	public void TryPublisherLogin(PublisherCB cbMethod = null)
	{
		// The state stays LOGIN_WAITING until the login component finishes. This method never
		// calls cbMethod itself.
		BaseManager<PublisherManager>.Instance.PUBLISHER_STATE = ePublisherState.LOGIN_WAITING;
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_LoginSelect, eUIPriority.Pf_Ui_Priority_1, delegate(GameObject gameObj, object[] param)
			{
				// If the UI object is missing, or lacks a DefaultPublisherLogin, cbMethod is never
				// called.
				if (gameObj == null)
					return;

				DefaultPublisherLogin defPubLogin = gameObj.GetComponent<DefaultPublisherLogin>();
				if (defPubLogin == null) 
				{
					UnityEngine.Object.Destroy(gameObj);
					return;
				}

				// The component calls cbMethod with the login result and then advances the UI
				// stack.
				defPubLogin.defaultPublisher = this;
				defPubLogin.CallBackMethod = cbMethod;
			});
	}
	public void TryChangeAccount(PublisherCB cbMethod = null)
	{
		// Reports success without changing anything about the account.
		if(cbMethod != null)
			cbMethod(ePublisherResult.SUCCESS);
	}

	public bool TryGetCustomData(string strKey, out object outObj)
	{
		outObj = null;
		if(m_DataDictionary == null)
		{
			m_DataDictionary = new Dictionary<string, object>();
			return false;
		}

		// A missing key returns false and leaves outObj null.
		if(m_DataDictionary.ContainsKey(strKey) == false)
			return false;

		outObj = m_DataDictionary[strKey];
		return true;
	}
	public bool AddCustomData(string strKey, object addObj)
	{
		if (m_DataDictionary == null)
			m_DataDictionary = new Dictionary<string, object>();

		// A duplicate key keeps the stored value and returns false, so the first write wins.
		if (m_DataDictionary.ContainsKey(strKey) == true)
			return false;

		m_DataDictionary.Add(strKey, addObj);
		return true;
	}

	public void EnterID(string strID, PublisherCB cbMethod = null)
	{
		// Sets only the player ID, with an empty access token. It matches
		// DefaultPublisherLogin.EnterID.
		BaseManager<PublisherManager>.Instance.InitAccountInfo(strID, string.Empty);
		if (cbMethod != null)
			cbMethod(ePublisherResult.SUCCESS);
	}
	public void OnAppFocusPause(PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.SUCCESS);
	}
	public void OnAppFocusResume(PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.SUCCESS);
	}
	public void TryUnRegister(PublisherCB cbMethod = null)
	{
		// Both flags start true, so an account that is not linked counts as successfully unlinked.
		bool bFacebookunlink = true;
		bool bGoogleunlink = true;
		// The count starts at 1 for this method itself, so report, which is still null at this
		// point, cannot run before it is assigned. With only Facebook linked, the count goes 1→2,
		// then the final decrement brings it to 1 and the unlink callback brings it to 0 and
		// reports.
		int nPending = 1;
		Action report = null;

		if (string.IsNullOrEmpty(BaseManager<PublisherManager>.Instance.FaceBookID) == false)
		{
			// The unlink runs as a coroutine, so its callback that may clear the flag normally
			// fires after this method returns; the result is reported once every unlink has answered.
			nPending++;
			Coroutiner.StartCoroutine(BranovikUser.Instance.FacebookUnlink((FacebookUnlinkResult result) =>
				{
					// A "Warn" status is logged and still counts as a failed unlink.
					if (result.status == "Success" || result.status == "Warn")
					{
						if (result.status == "Warn")
						{
							Debug.ForceLogError(result.message);
							bFacebookunlink = false;
						}
						else
						{
							Debug.ForceLogError("Facebook Unlink Success\n" + result.message);
						}
					}
					else
					{
						Debug.ForceLogError("Facebook Unlink Failed\n" + result.message);
						bFacebookunlink = false;
					}
					if (--nPending == 0)
						report();
				}
			));
		}

		if (string.IsNullOrEmpty(BaseManager<PublisherManager>.Instance.GoogleID) == false)
		{
			nPending++;
			Coroutiner.StartCoroutine(BranovikUser.Instance.GoogleUnlink((GoogleUnlinkResult result) =>
				{
					if (result.status == "Success" || result.status == "Warn")
					{
						if (result.status == "Warn")
						{
							Debug.ForceLogError(result.message);
							bGoogleunlink = false;
						}
						else
						{
							Debug.ForceLogError("Google Unlink Success\n" + result.message);

						}
					}
					else
					{
						Debug.ForceLogError("Google Unlink Failed\n" + result.message);
						bGoogleunlink = false;
					}
					if (--nPending == 0)
						report();
				}
			));
		}

		// Evaluated once every started unlink has called back, so it reflects the unlink results.
		report = () =>
		{
		if (bFacebookunlink == true && bGoogleunlink == true )
		{
			if(cbMethod != null)
				cbMethod(ePublisherResult.SUCCESS);
		}
		else
		{
			if(cbMethod != null)
				cbMethod(ePublisherResult.FAILED);
		}
		};
		// With no linked accounts this takes the count from 1 to 0, and SUCCESS is reported
		// synchronously.
		if (--nPending == 0)
			report();
	}

	// 유저센터 연결
	public void ShowCSView(PublisherCB cbMethod = null)
	{
		// Each view, promotion and message method below reports FAILED at once without showing or
		// loading anything.
		if(cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}

	// 공지사항
	public void ShowNoticeView(PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}
	public void ShowSpecificNoticeView(string noticeKey, PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}

	// 커뮤니티 
	public void ShowCommunityView(PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}

	// 프로모션 
	public void ShowStartPromotionPopup(PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}
	public void ShowEndPromotionPopup(PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}

	// 메세지
	public void LoadUnreadMessageCount(PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}
	public void LoadMessageList(int getCount, PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}
	public void MarkMessageAsRead(List<PublisherMessageInfo> markingMessages, PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}
	public void DeleteMessage(List<PublisherMessageInfo> deleteMessages, PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}

	// 로그 쌓기
	public void SendPublisherLog(WriteLog logData, PublisherCB cbMethod = null)
	{
		// Both log methods report SUCCESS without sending the log anywhere.
		if(cbMethod != null)
			cbMethod(ePublisherResult.SUCCESS);
	}
	public void SendPublisherAccumulateLog(AccumulateLog logData, PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.SUCCESS);
	}

	public void RegisterNotificationListener(PublisherCB cbMethod = null)
	{
	}

	public bool GetPushState(ePushOptionType pushOptionType)
	{
		// Always false, which matches SetPushState below, whose callback reports false as the
		// resulting state.
		return false;
	}
	public void SetPushState(ePushOptionType pushOptionType, bool enable, PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.SUCCESS, pushOptionType, false);
	}

	public string GetGameServerAddress()
	{
		// Builds the request path from the server address, the LobbyAddress API name, a fixed name
		// "1" and the app version. Version 1.2.0 gives
		// ".../api/LobbyAddress/name/1/version/1.2.0".
		string gameServerURL = ClientSetting.WEB_SERVER_ADDRESS;
		gameServerURL += "/api/" + WEB_SERVER_ENUM.LobbyAddress.ToString();
		string version = Application.version;
		string name = "1";
		gameServerURL += "/name/" + name + "/version/" + version;
		
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(gameServerURL);
		request.Method = "GET";
		request.Accept = "application/json";
		
		string respData = string.Empty;
		try
		{
			// Synchronous request: the calling thread waits for the full reply.
			WebResponse response = request.GetResponse();
			StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
			respData = reader.ReadToEnd();
			response.Close();

			if(string.IsNullOrEmpty(respData) == false)
			{
				JSONObject jsonData = JSON.Parse(respData) as JSONObject;
				if(jsonData != null)
				{
					JSONObject retDict = JSONDataStruct.MakeDictionary();
					// The reply is rewritten only when both lobby keys exist. Otherwise the raw
					// body is returned unchanged.
					if (jsonData.ContainsKey("LOBBY_ADDRESS") == true && jsonData.ContainsKey("LOBBY_PORT") == true)
					{
						// An inspection reply becomes TYPE "2" with the head and message, and no
						// host or port is given.
						int isInspection = JSONDataStruct.GetDataInt(jsonData, "IS_INSPECTION");
						if (isInspection == 1)
						{
							string inspectHead = JSONDataStruct.GetDataString(jsonData, "INSPECTION_HEAD");
							string inspectMessage = JSONDataStruct.GetDataString(jsonData, "INSPECTION_MESSAGE");

							retDict.Add("TYPE", "2");

							retDict.Add("IS_INSPECTION", 1);
							retDict.Add("INSPECTION_HEAD", inspectHead);
							retDict.Add("INSPECTION_MESSAGE", inspectMessage);

							respData = retDict.ToString();
						}
						else
						{
							string serverAddress = JSONDataStruct.GetDataString(jsonData, "LOBBY_ADDRESS");
							int port = JSONDataStruct.GetDataInt(jsonData, "LOBBY_PORT");

							// Only the part before the first colon is kept as HOST, and PORT comes
							// from LOBBY_PORT. For "host:9000" with LOBBY_PORT 8300, the result is
							// HOST "host" and PORT 8300.
							string[] strA = serverAddress.Split(':');

							retDict.Add("TYPE", "1");
							retDict.Add("HOST", strA[0]);
							retDict.Add("PORT", port);
							respData = retDict.ToString();
						}
					}
				}
			}
		}
		catch {}

		//fail check
		if(string.IsNullOrEmpty(respData))
		{
			// Any exception inside the try is swallowed, and respData keeps what it held at that
			// point. An empty result is replaced by this built-in TYPE 1 lobby.
			respData = "{\"TYPE\":1,\"HOST\":\"lobby.publisher.example\",\"PORT\":8300}";
		}
		return respData;
	}
	public string GetCDNAddress()
	{
		string cdnURL = ClientSetting.WEB_SERVER_ADDRESS;
		cdnURL += "/api/" + WEB_SERVER_ENUM.CDNAddress.ToString();
		string version = Application.version;
		
		cdnURL += "/version/" + version;
		
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(cdnURL);
		request.Method = "GET";
		request.Accept = "application/json";
		
		string respData = string.Empty;
		try
		{
			WebResponse response = request.GetResponse();
			StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
			respData = reader.ReadToEnd();
			
			if(string.IsNullOrEmpty(respData) == false)
			{
				// When the JSON has CDN_ADDRESS, only that value is returned. Otherwise the raw
				// body is returned.
				JSONObject jsonData = JSON.Parse(respData) as JSONObject;
				if(jsonData.ContainsKey("CDN_ADDRESS") == true)
					respData = JSONDataStruct.GetDataString(jsonData, "CDN_ADDRESS");
			}
		}
		catch {}
		
		//fail check
		if(string.IsNullOrEmpty(respData))
		{
			// An empty reply, or a failure before the body was read, falls back to the configured
			// CDN address.
			respData = ClientSetting.CDN_ADDRESS;
		}
		return respData;
	}
	public string GetOptionKeyURL(string key)
	{
		// The base address comes from FirstUI_EventHandler, not from ClientSetting as in the two
		// methods above.
		string formURL = FirstUI_EventHandler.Instance.WebServerAddress;
		formURL += "/api/" + WEB_SERVER_ENUM.OptionKey.ToString();

		string queryURL = formURL + "/key/" + key;
		string respData = string.Empty;

		try
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(queryURL);
			request.Method = "GET";
			request.Accept = "application/json";
			
			WebResponse response = request.GetResponse();
			StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
			respData = reader.ReadToEnd();
		}
		catch {}
		// Returns the raw response body, or an empty string if the request failed.
		return respData;
	}

	public string GetLobbyInfoData(string key)
	{
		// Always empty for this publisher.
		return string.Empty;
	}

	/// <summary>
	/// These four checks always return false or empty, even after a successful login through this
	/// publisher.
	/// </summary>
	public bool IsGoogleAccountLogin() { return false; }
	public bool IsFBAccountLogin() { return false; }
	public string GetLoginType() { return string.Empty; }
	public bool IsGuestLogin() { return false; }

	public void ShowWebView(string url, PublisherCB cbMethod = null)
	{
		if(cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}

	// 프랜드
	public void LoadInvitableFriends(PublisherCB cbMethod = null)
	{
		if (cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}
	public void LoadInvitationJoiners(PublisherCB cbMethod = null)
	{
		if (cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}
	public void LoadInvitationEvents(PublisherCB cbMethod = null)
	{
		if (cbMethod != null)
			cbMethod(ePublisherResult.FAILED);
	}

	public string GetCountryCode()
	{
		// Fixed value, used because no country or OS lookup is done here.
		return "None";
	}
	
	public string GetOSName()
	{
		return "Unknown";
	}

	public IGooglePlay GooglePlayGame
	{
		get
		{
			// Lazily creates a NoneGooglePlay, so callers always get a non-null object.
			if(m_MarketAchieve == null)
				m_MarketAchieve = new NoneGooglePlay();

			return m_MarketAchieve;
		}
	}

	public void FaceBookShare(Texture2D imageResult, PublisherCB cbMethod = null, string strFacebookType = "")
	{
		// Without a linked Facebook ID the share is not attempted, and cbMethod gets RETRY.
		if (string.IsNullOrEmpty(BaseManager<PublisherManager>.Instance.FaceBookID))
		{
			if (cbMethod != null)
				cbMethod(ePublisherResult.RETRY);
			return;
		}

		Coroutiner.StartCoroutine(BranovikUser.Instance.FacebookShare(imageResult, strFacebookType, (FacebookShareResult result) =>
			{
				Debug.ForceLogError(result.rawResult);
				if (string.IsNullOrEmpty(result.error))
				{
					// Only a share with no error and status Success sends the social log and calls
					// cbMethod. Other outcomes are logged only.
					if (result.status == Status.Success)
					{
						Debug.ForceLogError(result.message);
						Debug.ForceLogError("\nshare count added by 1");

						NetworkManager.Instance.SendBranovikSocialLog(null);

						if (cbMethod != null)
							cbMethod(ePublisherResult.SUCCESS);
					}
				}
				else
					Debug.ForceLogError("\nError: " + result.error);
			}));
	}
}
