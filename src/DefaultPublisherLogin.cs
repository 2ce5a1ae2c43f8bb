/*
 * Drives the login-select UI that DefaultPublisher.TryPublisherLogin opens. Each button runs a
 * BranovikUser login coroutine, stores the returned IDs, token and login type in PublisherManager,
 * calls the callback wired in by the publisher, and then advances the UI stack. A debug panel
 * enters a raw player ID with no token and remembers it in PlayerPrefs.
 */
using UnityEngine;

using FendeVio.User;
using FendeVio.User.Model;

public class DefaultPublisherLogin : MonoBehaviour
{
	/// <summary>
	/// Assigned by DefaultPublisher right after this UI is shown. It is not serialized, so it is
	/// only valid for that session.
	/// </summary>
	[System.NonSerialized]
	public DefaultPublisher defaultPublisher;
	[System.NonSerialized]
	public PublisherCB CallBackMethod;

	[SerializeField] private GameObject m_DebugButton = null;
	[SerializeField] private GameObject m_DebugModeObject = null;
	[SerializeField] private UILabel m_IDLabel = null;
	[SerializeField] private UIInput m_IDInput = null;

	private string	m_strID = string.Empty;

	void Awake()
	{
		// The debug button starts hidden.
		if(m_DebugButton != null)
			m_DebugButton.SetActive(false);
	}

	public void OnClickFaceBook()
	{
		StartCoroutine(BranovikUser.Instance.FacebookLogin((FacebookLoginResult result) =>
			{
				if (result.status == "Success")
				{
					Debug.ForceLogError("Facebook Login\nuserId = " + result.data.userId + "\nfacebookId = " + result.facebookLoginResponse.facebookUser.facebookId + "\nemail = " + result.facebookLoginResponse.facebookUser.email);
					string strUserID = result.data.userId;
					string strAccessToken = result.data.token;
					BaseManager<PublisherManager>.Instance.FaceBookID = result.data.facebookId;

					// Only a non-empty Google ID overwrites the stored one, so an earlier GoogleID
					// survives a Facebook login that returns none.
					if (string.IsNullOrEmpty(result.data.googleId) == false)
						BaseManager<PublisherManager>.Instance.GoogleID = result.data.googleId;

					BaseManager<PublisherManager>.Instance.InitAccountInfo(strUserID, strAccessToken);
					BaseManager<PublisherManager>.Instance.LOGIN_TYPE = eLoginType.FACEBOOK;
					if (CallBackMethod != null)
						CallBackMethod(ePublisherResult.SUCCESS);

					BaseManager<UIManager>.Instance.Next();
				}
				else if (result.isError)
				{
					Debug.ForceLogError("Facebook Login Error\nerror = " + result.message);
					// An SDK error maps to RETRY, while a non-success reply without an error maps
					// to RESET. In every branch the callback runs before UIManager.Next().
					if (CallBackMethod != null)
						CallBackMethod(ePublisherResult.RETRY);

					BaseManager<UIManager>.Instance.Next();
				}
				else
				{
					Debug.ForceLogError("Facebook Login Failed\n\nAPI Response\n" + result.message + "\n\nFacebook Response\n" + result.facebookLoginResponse.message);
					if (CallBackMethod != null)
						CallBackMethod(ePublisherResult.RESET);

					BaseManager<UIManager>.Instance.Next();
				}

			}
		));
	}
	public void OnClickGoogle()
	{
		StartCoroutine(BranovikUser.Instance.GoogleLogin((GoogleLoginResult result) =>
			{
				if (result.status == "Success")
				{
					string strUserID = result.data.userId;
					string strAccessToken = result.data.token;
					BaseManager<PublisherManager>.Instance.GoogleID = result.data.googleId;
				

					// As with Facebook, the other social ID is only written when the result
					// carries one.
					if (string.IsNullOrEmpty(result.data.facebookId) == false)
					{
						BaseManager<PublisherManager>.Instance.FaceBookID = result.data.facebookId;
						Debug.ForceLogError("facebook id !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! : " + BaseManager<PublisherManager>.Instance.FaceBookID);
					}

					BaseManager<PublisherManager>.Instance.LOGIN_TYPE = eLoginType.GOOGLE;
					BaseManager<PublisherManager>.Instance.InitAccountInfo(strUserID, strAccessToken);

					if (CallBackMethod != null)
						CallBackMethod(ePublisherResult.SUCCESS);

					BaseManager<UIManager>.Instance.Next();
				}
				else if (result.isError)
				{
					Debug.ForceLogError("Google Login Error\nerror = " + result.message);
					if (CallBackMethod != null)
						CallBackMethod(ePublisherResult.RETRY);

					BaseManager<UIManager>.Instance.Next();
				}
				else
				{
					Debug.ForceLogError("Google Login Failed\n\nAPI Response\n" + result.message + "\n\nGoogle Response\n" + result.googleLoginResponse.message);
					if (CallBackMethod != null)
						CallBackMethod(ePublisherResult.RESET);

					BaseManager<UIManager>.Instance.Next();
				}
			}
		));
	}

	private void AutoCallBackGoogleLogin(bool bSuccess)
	{
	}
	public void OnClickGuestMode()
	{
		string strTitle = HavanaString.GetCommonString(eHavanaStringKey.STRING_NOTICE_POPUP_TITLE);
		string strMessage = HavanaString.GetCommonString(eHavanaStringKey.STRING_TRY_LOGIN_GUEST_MODE);

		// The OK and Cancel handlers are passed by name, so renaming OnClickGuestOK or
		// OnClickGuestCancel breaks this message box.
		BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(strTitle, strMessage, this, "OnClickGuestOK", "OnClickGuestCancel", false);
	}
	void OnClickGuestOK()
	{
		StartCoroutine(BranovikUser.Instance.GuestLogin((GuestLoginResult result) =>
			{
				if (result.isError)
				{
					Debug.ForceLogError("Guest Login Error\nerror = " + result.message);
					// A guest login error maps to RESET, not RETRY.
					if (CallBackMethod != null)
						CallBackMethod(ePublisherResult.RESET);
					BaseManager<UIManager>.Instance.Next();
				}
				else
				{
					Debug.ForceLogError("Guest Login\nuserId = " + result.data.userId);
					BaseManager<PublisherManager>.Instance.InitAccountInfo(result.data.userId, result.data.token);
					BaseManager<PublisherManager>.Instance.LOGIN_TYPE = eLoginType.GUEST;
					if (CallBackMethod != null)
						CallBackMethod(ePublisherResult.SUCCESS);

					BaseManager<UIManager>.Instance.Next();
				}
			}
		));
	}

	void OnClickGuestCancel()
	{

	}

	public void OnClickDebugMode()
	{
		// Prefills the label with the ID saved by the last successful submit under the key "ID".
		m_strID = PlayerPrefs.GetString("ID");
		if(m_IDLabel != null)
			m_IDLabel.text = m_strID;

		if(m_DebugModeObject != null)
			m_DebugModeObject.SetActive(true);
	}
	public void OnClickSummit()
	{
		if(m_IDLabel != null)
			m_strID = m_IDLabel.text;

		// An invalid ID clears both the label and the input, and nothing is sent.
		if(_isValidID(m_strID) == false)
		{
			m_strID = string.Empty;
			m_IDLabel.text = m_strID;
			m_IDInput.value = m_strID;
			return;
		}
		
		EnterID(m_strID, CallBackMethod);
		// The ID is saved only after it has been entered, so the next debug session shows it.
		PlayerPrefs.SetString("ID", m_strID);

		if(m_DebugModeObject != null)
			m_DebugModeObject.SetActive(false);

		BaseManager<UIManager>.Instance.Next();
	}

	public void EnterID(string strID, PublisherCB cbMethod = null)
	{
		BaseManager<PublisherManager>.Instance.InitAccountInfo(strID, string.Empty);
		if (cbMethod != null)
			cbMethod(ePublisherResult.SUCCESS);
	}

	bool _isValidID (  string given  )
	{
		// Only null or empty is rejected; whitespace-only IDs pass.
		if ( string.IsNullOrEmpty( given  ) == true )
			return false ;

		return true ;
	}
}
