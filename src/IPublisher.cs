using UnityEngine;

/// <summary>
/// A publisher's platform (account sign-in, its web server, logs, push options, sharing), as
/// PublisherManager drives it. The build has NonePublisher (an ID typed in, nothing online) and
/// DefaultPublisher (the publisher's user service over the web). Results come back through the
/// PublisherCB given.
/// </summary>
public interface IPublisher
{
	ePublisherType GetPublisherType();

	AccountInfoData AccountInfo { get; }
	void InitAccountInfo(string userID, string accessToken);

	/// <summary>Starts the platform; the callback's first parameter is the ePublisherState it started in.</summary>
	void PublisherConnectInit(PublisherCB cbMethod = null);
	void TryPublisherLogin(PublisherCB cbMethod = null);
	void TryPublisherLogout(PublisherCB cbMethod = null);
	void TryChangeAccount(PublisherCB cbMethod = null);
	void TryGoogleAccountLogin(PublisherCB cbMethod = null);
	void TryFBAccountLogin(PublisherCB cbMethod = null);
	void TryUnRegister(PublisherCB cbMethod = null);
	string GetLoginType();
	bool IsGuestLogin();

	void ShowCommunityView(PublisherCB cbMethod = null);
	void ShowWebView(string url, PublisherCB cbMethod = null);

	void SendPublisherLog(WriteLog logData, PublisherCB cbMethod = null);
	void SendPublisherAccumulateLog(AccumulateLog logData, PublisherCB cbMethod = null);

	bool GetPushState(ePushOptionType pushOptionType);
	void SetPushState(ePushOptionType pushOptionType, bool enable, PublisherCB cbMethod = null);

	string GetGameServerAddress();
	string GetCDNAddress();
	string GetOptionKeyURL(string key);
	string GetLobbyInfoData(string key);
	string GetCountryCode();
	string GetOSName();

	IGooglePlay GooglePlayGame { get; }

	void FaceBookShare(Texture2D imageResult, PublisherCB cbMethod = null, string strFaceBookmessageType = "");
}
