/*
 * Pools and fills log records, and supplies a publisher to use when no real platform is attached.
 * A WriteLog is popped from a static pool or newly built, then given a new UUID, a tick timestamp
 * and its category. A factory method fills its fixed fields, and callers add more with Write. The
 * log is then flattened into a string-keyed dictionary and sent through the publisher manager.
 * ResetLog returns the object to the pool, so no reference to it may be kept after that.
 * NonePublisher answers most calls at once through the callback with a fixed SUCCESS or FAILED,
 * keeps the account and custom data in memory, and opens an ID entry screen for login.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WriteLog
{
	/// <summary>
	/// Logs handed back by ResetLog wait here. GetPoolLog pops from this stack before it allocates
	/// a new one.
	/// </summary>
	private static Stack<WriteLog> static_stack_PooledLog = new Stack<WriteLog>();
	/// <summary>
	/// Every log between ReadyToUse and ResetLog is linked here. Its node is cached so that removal
	/// does not search the list.
	/// </summary>
	private static LinkedList<WriteLog> static_LL_ActiveLog = new LinkedList<WriteLog>();
	/// <summary>
	/// Fields set by ReadyToUse and the factory methods. They are filled with Add, so each key can
	/// be set only once per use of the log.
	/// </summary>
	private Dictionary<eLogProperty_Private, object> m_DicPrivateProperties = new Dictionary<eLogProperty_Private, object>();
	/// <summary>
	/// Fields written through Write. A later write to the same key overwrites the earlier one.
	/// </summary>
	private Dictionary<eLogProperty, object> m_DicProperties = new Dictionary<eLogProperty, object>();
	/// <summary>
	/// A per-publisher cache of a form dictionary, cleared by ResetLog.
	/// </summary>
	private Dictionary<ePublisherType, Dictionary<string, object>> m_CachedPublisherForm = new Dictionary<ePublisherType, Dictionary<string, object>>();
	
	private eLogCategory m_eCategory;
	public eLogCategory Category
	{
		get { return m_eCategory; }
		private set { m_eCategory = value; }
	}
	
	private bool m_isUsable = false;
	public bool IsUsable
	{
		get { return m_isUsable; }
	}
	
	/// <summary>
	/// This log's node in static_LL_ActiveLog. It is null while the log sits in the pool.
	/// </summary>
	private LinkedListNode<WriteLog> m_CachedLLNode;
	
	private string m_UUID;
	public string UUID
	{
		get { return m_UUID; }
		private set { m_UUID = value; }
	}
	
	private long m_LogTime;
	public long LogTime
	{
		get { return m_LogTime; }
		private set { m_LogTime = value; }
	}
	
	/// <summary>
	/// The constructor is private, so logs come only from GetPoolLog through the factory methods.
	/// </summary>
	private WriteLog(eLogCategory eCategory)
	{
		ReadyToUse(eCategory);
	}

	public Dictionary<string, object> GetCachedPublisherForm(ePublisherType pType)
	{
		Dictionary<string, object> ret = null;
		// Leaves ret null when nothing was cached for pType.
		m_CachedPublisherForm.TryGetValue (pType, out ret);
		return ret;
	}

	public void SetCachedPublisherForm(ePublisherType pType, Dictionary<string, object> cacheDic)
	{
		m_CachedPublisherForm [pType] = cacheDic;
	}

	/// <summary>
	/// Empties all three dictionaries, unlinks the log from the active list and pushes it onto the
	/// pool. The next factory call may hand this same object out again.
	/// </summary>
	public void ResetLog()
	{
		m_DicPrivateProperties.Clear();
		m_DicProperties.Clear();
		m_CachedPublisherForm.Clear ();

		m_isUsable = false;
		if (m_CachedLLNode != null)
		{
			static_LL_ActiveLog.Remove(m_CachedLLNode);
		}
		m_CachedLLNode = null;

		static_stack_PooledLog.Push(this);
	}
	
	/// <summary>
	/// A reused log is re-armed by ReadyToUse, and a new one is armed by its constructor. Either
	/// way it leaves with a fresh UUID, LogTime and Category entry.
	/// </summary>
	private static WriteLog GetPoolLog(eLogCategory eCategory)
	{
		WriteLog log = null;
		if (static_stack_PooledLog.Count > 0)
		{
			log = static_stack_PooledLog.Pop();
			log.ReadyToUse(eCategory);
		}
		else
		{
			log = new WriteLog(eCategory);
		}
		return log;
	}
	
	private void ReadyToUse(eLogCategory eCategory)
	{
		// Skips re-arming a log still in use, which would otherwise add a duplicate Category key
		// in SetPrivateProperty.
		if (this.m_isUsable == true)
			return;
		
		// The category is stored both as a private property and in the Category field, so it also
		// goes out in the dictionary form.
		SetPrivateProperty (eLogProperty_Private.Category, eCategory);
		Category = eCategory;
		
		UUID = HavanaGlobal.GenerateID ();
		LogTime = DateTime.Now.Ticks;
		m_isUsable = true;
		m_CachedLLNode = static_LL_ActiveLog.AddLast(this);
	}
	
	/// <summary>
	/// Returns null for int and long so that callers keep them as numbers, and an empty string for
	/// null. Everything else goes through ToString: an enum value gives its name, true gives
	/// "True", and a string comes back unchanged.
	/// </summary>
	public static string GetStringForm(object value)
	{
		string castString = null;
		if (value == null)
		{
			castString = string.Empty;
		}
		else if (value.GetType() != typeof(int) && value.GetType() != typeof(long))
		{
			castString = value.ToString ();
		}

		return castString;
	}

	public void Write(eLogProperty property, object value)
	{
		// 값이 오브젝트면 String으로 변환하고, String, int인 경우는 그대로 스킵
		string val = GetStringForm (value);
		object saveVal = value;
		// When val is null, the boxed int or long is stored as it is. For example, Write(p, 5)
		// stores the number 5, while Write(p, someEnum) stores the enum's name.
		if (val != null)
			saveVal = val;
		
		// Overwrites an earlier value for the same property instead of throwing.
		if (m_DicProperties.ContainsKey(property))
			m_DicProperties [property] = saveVal;
		else
			m_DicProperties.Add (property, saveVal);
	}
	
	private void SetPrivateProperty(eLogProperty_Private privProp, object value)
	{
		// 값이 오브젝트면 String으로 변환하고, String, int인 경우는 그대로 스킵
		string val = GetStringForm (value);
		object saveVal = value;
		if (val != null)
			saveVal = val;
		
		// Add throws ArgumentException if privProp was already set on this use of the log.
		m_DicPrivateProperties.Add(privProp, saveVal);
	}
	
	/// <summary>
	/// Builds a new dictionary on each call, keyed by enum names from ToString("F"), with private
	/// fields first. Add throws if a private and a public property print the same name.
	/// </summary>
	public Dictionary<string, object> GetDictionaryProperties()
	{
		Dictionary<string, object> dicRet = new Dictionary<string, object>();
		foreach (KeyValuePair<eLogProperty_Private, object> pair in m_DicPrivateProperties)
		{
			dicRet.Add(pair.Key.ToString("F"), pair.Value);
		}
		
		foreach (KeyValuePair<eLogProperty, object> pair in m_DicProperties)
		{
			dicRet.Add(pair.Key.ToString("F"), pair.Value);
		}
		
		return dicRet;
	}
	
	public void SendLog(eLogSendFlag sendTo)
	{
		// Only the PUBLISHER bit is acted on, and other bits in sendTo are ignored. The log is not
		// reset after sending.
		if ((sendTo & eLogSendFlag.PUBLISHER) == eLogSendFlag.PUBLISHER)
		{
			BaseManager<PublisherManager>.Instance.SendPublisherLog(this);
		}
	}
	
	// Factory Methodes
	public static WriteLog ActionLog(eLogValue_ActionType actionType)
	{
		// Each factory takes a pooled log and sets its own fixed private fields. Callers can add
		// more with Write before SendLog.
		WriteLog log = GetPoolLog(eLogCategory.ACTION);
		log.SetPrivateProperty(eLogProperty_Private.Action, actionType);
		return log;
	}

	/// <summary>
	/// 마지막에 방문한 스테이지 타입을 서버에 보내기 위한 로그를 만들어서 반환함.
	/// </summary>
	/// <returns>생성한 로그</returns>
	/// <param name="stageTemplate">스테이지의 템플릿.</param>
	public static WriteLog StageLog(StageBaseTemplateData stageTemplate, bool isSuccessed, long startTime, long endTime)
	{
		// Returns null without taking a pooled log when there is no template, so callers must
		// check the result.
		if (stageTemplate == null)
			return null;

		WriteLog log = GetPoolLog (eLogCategory.STAGE);
		// The stage is recorded as the template's log string. isSuccessed becomes "True" or
		// "False", while the two long times stay numbers.
		log.SetPrivateProperty (eLogProperty_Private.StageType, stageTemplate.GetLogString ());
		log.SetPrivateProperty (eLogProperty_Private.StageResultType, isSuccessed);
		log.SetPrivateProperty (eLogProperty_Private.StartTime, startTime);
		log.SetPrivateProperty (eLogProperty_Private.EndTime, endTime);
		return log;
	}
	
	public static WriteLog ResourceLog(eLogValue_CurrencyType currencyType, int deltaAmount, int resultAmount, eLogValue_AmountModificationType modType, eLogValue_ItemModifyReason reason)
	{
		WriteLog log = GetPoolLog(eLogCategory.RESOURCE);
		log.SetPrivateProperty(eLogProperty_Private.CurrencyType, currencyType);
		log.SetPrivateProperty(eLogProperty_Private.DeltaAmount, deltaAmount);
		log.SetPrivateProperty(eLogProperty_Private.ResultAmount, resultAmount);
		log.SetPrivateProperty(eLogProperty_Private.ModificationType, modType);
		// Stamps the change with the current tick count. This is separate from LogTime, which was
		// set when the log was armed.
		log.SetPrivateProperty(eLogProperty_Private.ModificationTime, DateTime.Now.Ticks);
		log.SetPrivateProperty(eLogProperty_Private.Reason, reason);
		return log;
	}
	
	public static WriteLog ItemLog(int itemID, int getAmount, eLogValue_CurrencyType costType, int costAmount, eLogValue_ItemModifyReason reason)
	{
		// Item logs share the RESOURCE category with ResourceLog and are told apart by their
		// ItemID and Quantity fields.
		WriteLog log = GetPoolLog(eLogCategory.RESOURCE);
		log.SetPrivateProperty(eLogProperty_Private.ItemID, itemID);
		log.SetPrivateProperty(eLogProperty_Private.Quantity, getAmount);
		log.SetPrivateProperty(eLogProperty_Private.CurrencyType, costType);
		log.SetPrivateProperty(eLogProperty_Private.Cost, costAmount);
		log.SetPrivateProperty(eLogProperty_Private.Reason, reason);
		return log;
	}
}

public class NonePublisher : IPublisher 
{ 
	/// <summary>
	/// Created on the first read of GooglePlayGame.
	/// </summary>
	IGooglePlay m_MarketAchieve;

	AccountInfoData m_AccountInfo = new AccountInfoData();
	Dictionary<string, object> m_DataDictionary = new Dictionary<string, object> ();
	
	public NonePublisher ()
	{
	}
	public ePublisherType GetPublisherType()
	{
		return ePublisherType.NONE;
	}

	static IPublisher m_Instance = null;
	
	/// <summary>
	/// Creates one shared NonePublisher on first access and returns it after that.
	/// </summary>
	public static IPublisher Instance
	{
		get 
		{ 
			if ( m_Instance == null )
			{
				m_Instance = new NonePublisher();
			}
			
			return m_Instance; 
		}
	}

	public AccountInfoData AccountInfo
	{
		get { return m_AccountInfo; }
	}

	/// <summary>
	/// Re-creates the account object if it is null, then overwrites the player ID and access token.
	/// </summary>
	public void InitAccountInfo( string userID, string accessToken )
	{
		if ( m_AccountInfo == null )
		{
			m_AccountInfo = new AccountInfoData();
		}
		
		AccountInfo.PlayerId = userID;
		AccountInfo.AccessToken = accessToken;		//서버 인증용 키
	}
	
	public void PublisherConnectInit( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			// Reports a successful start with the state START_SUCCESSED_NO_LOGIN.
			cbMethod.Invoke(ePublisherResult.SUCCESS, ePublisherState.START_SUCCESSED_NO_LOGIN );
		}
	}
	
	public void TryPublisherLogout(PublisherCB cbMethod = null)
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke ( ePublisherResult.SUCCESS );
		}
	}
	
	public void TryPublisherLogin( PublisherCB cbMethod = null )
	{
		// Marks the manager as waiting before the login screen opens. The callback is not called
		// here. It is handed to the screen, which calls it through EnterID or OnInvalidExit.
		BaseManager<PublisherManager>.Instance.PUBLISHER_STATE = ePublisherState.LOGIN_WAITING;
		BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_NonePublisherLogin, eUIPriority.Pf_Ui_Priority_1,
		                                            (GameObject gameObj, object[] param) =>
		                                            {
			// If the UI callback arrives with no object, the login callback is never called.
			if ( gameObj == null ) return;
			NonePublisherLogin script = gameObj.GetComponent<NonePublisherLogin>();
			if ( script == null )
			{
				// A screen object without the login component is destroyed, leaving cbMethod
				// uncalled.
				UnityEngine.Object.Destroy(gameObj);
				return;
			}
			
			script.NonePublisher = this;
			script.CallBackMethod = cbMethod;
		}
		                                            );
	}
	
	public void TryChangeAccount( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.SUCCESS);
		}
	}
	
	//These methods can use after complete connect.
	public void TryGoogleAccountLogin(PublisherCB cbMethod = null)
	{
	}
	
	public void TryFBAccountLogin(PublisherCB cbMethod = null)
	{
	}
	
	public bool IsGoogleAccountLogin()
	{
		return false;
	}
	
	public bool IsFBAccountLogin()
	{
		return false;
	}
	
	/// <summary>
	/// Returns false, with outObj null, when the key is absent or the dictionary had to be
	/// re-created.
	/// </summary>
	public bool TryGetCustomData ( string strKey, out object outObj )
	{
		outObj = null;
		
		if ( m_DataDictionary == null )
		{
			m_DataDictionary = new Dictionary<string, object>();
			return false;
		}
		
		if ( m_DataDictionary.ContainsKey(strKey) == false )
		{
			return false;
		}
		
		outObj = m_DataDictionary[strKey];
		return true;
	}
	
	public bool AddCustomData ( string strKey, object addObj)
	{
		if ( m_DataDictionary == null )
		{
			m_DataDictionary = new Dictionary<string, object>();
		}
		
		// An existing key keeps its value, and the new value is rejected with false.
		if ( m_DataDictionary.ContainsKey(strKey) == true )
		{
			return false;
		}
		
		m_DataDictionary.Add(strKey, addObj);
		return true;
	}
	
	public void EnterID( string strID, PublisherCB cbMethod = null )
	{
		// Goes through the publisher manager rather than calling this object's InitAccountInfo
		// directly. The access token is left empty.
		BaseManager<PublisherManager>.Instance.InitAccountInfo( strID, string.Empty );
		
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.SUCCESS);
		}
	}
	
	//registered view, notice...
	public void OnAppFocusPause(PublisherCB cbMethod = null)
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.SUCCESS);
		}
	}	
	public void OnAppFocusResume(PublisherCB cbMethod = null)
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.SUCCESS);
		}
	}
	public void TryUnRegister(PublisherCB cbMethod = null)
	{
		if ( cbMethod != null )
		{
			// Unregistering, and the views, messages and invitations below, are not offered here,
			// so they report FAILED.
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	//Customer Supports
	public void ShowCSView ( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	public void ShowNoticeView ( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	public void ShowSpecificNoticeView ( string noticeKey, PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	//Community
	public void ShowCommunityView ( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	//Promotions
	public void ShowStartPromotionPopup ( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	public void ShowEndPromotionPopup ( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	// Message
	public void LoadUnreadMessageCount ( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}

	public void LoadMessageList ( int getCount, PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	public void MarkMessageAsRead ( List<PublisherMessageInfo> markingMessages, PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}

	public void DeleteMessage ( List<PublisherMessageInfo> deleteMessages, PublisherCB cbMethod = null )
	{ 
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}

	// Logging ----------------------------------------------------
	public void SendPublisherLog( WriteLog logData, PublisherCB cbMethod = null )
	{
		// The log is accepted and discarded, and SUCCESS is reported. The WriteLog is not returned
		// to the pool here.
		if ( cbMethod != null )
		{
			cbMethod.Invoke (ePublisherResult.SUCCESS);
		}
	}
	
	public void SendPublisherAccumulateLog( AccumulateLog logData, PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke (ePublisherResult.SUCCESS);
		}
	}

	// PUSH notification ----------------------------------------
	public void RegisterNotificationListener( PublisherCB cbMethod = null )
	{
	}
	
	public bool GetPushState( ePushOptionType pushOptionType)
	{
		return false;
	}
	
	public void SetPushState( ePushOptionType pushOptionType, bool enable, PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			// Reports success but passes false as the resulting state, which matches GetPushState
			// always returning false.
			cbMethod.Invoke (ePublisherResult.SUCCESS, pushOptionType, false);
		}
	}

	// Meta info ------------------------------------------------
	public string GetGameServerAddress()
	{
		// Returns an empty string, as do the other address and info getters below.
		return string.Empty;
	}

	public string GetCDNAddress()
	{
		return string.Empty;
	}
	
	public string GetOptionKeyURL( string key )
	{
		return string.Empty;
	}
	
	public string GetLobbyInfoData(string key)
	{
		return string.Empty;
	}
	
	public string GetLoginType()
	{
		return string.Empty;
	}

	public bool IsGuestLogin()
	{
		return false;
	}

	//Notice WebView
	public void ShowWebView ( string url, PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	
	public void LoadInvitableFriends ( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	public void LoadInvitationJoiners ( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	public void LoadInvitationEvents ( PublisherCB cbMethod = null )
	{
		if ( cbMethod != null )
		{
			cbMethod.Invoke(ePublisherResult.FAILED);
		}
	}
	
	public string GetCountryCode()
	{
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
			// Built on first access and reused after that. Every call on it reports DISABLED.
			if ( m_MarketAchieve == null ) m_MarketAchieve = new NoneGooglePlay();
			return m_MarketAchieve;
		}
	}
	
	public void FaceBookShare( Texture2D imageResult, PublisherCB cbMethod = null, string strFaceBookmessageType="" )
	{
	}
}
