/*
 * Base for web API requests: holds headers, a body dictionary and a response object, and builds a
 * UnityWebRequest from them. Subclasses set the method, server type, API path and response type in
 * their constructors and fill the body through AddBody. MakeRequest rebuilds the headers, joins
 * WebAPIManager's base URL with the API name, serializes the body to UTF-8 JSON and attaches a
 * buffer download handler. Instances are pooled: Clear resets them for reuse, and Release or
 * Dispose hands them back to WebAPIManager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

public abstract class WebReqeustBase : IDisposable
{
    public WEB_SERVER_TYPE m_serverType;
    public static readonly string ContentType = "application/json;charset=UTF-8";
    public static string ServerURL = "http://192.168.0.9/";

    protected Dictionary<string, string> m_headerDic = new Dictionary<string, string>();
    protected Dictionary<string, object> m_bodyDic = new Dictionary<string, object>();

    /// <summary>
    /// Set by subclasses that expect a parseable reply; when it stays null, WebAPIManager skips
    /// parsing.
    /// </summary>
    protected WebResponseBase m_response = null;
    private const string templateFileName = "WEB_REQUEST_TEMPLATE";
    public WebReqeustBase()
    {
        PlayerId = string.Empty;
    }

    public string APIName
    {
        get
        {
            return GetAPIName();
        }
    }

    public string PlayerId
    {
        get;
        protected set;
    }

    public string RequestMethod
    {
        get;
        set;
    }

    protected virtual string GetAPIName()
    {
        return string.Empty;
    }

    /// <summary>
    /// Resets per-use state for the pool; RequestMethod and m_serverType, which the constructors
    /// set, are kept.
    /// </summary>
    public virtual void Clear()
    {
        m_headerDic.Clear();
        m_bodyDic.Clear();

        PlayerId = string.Empty;

        if (m_response != null)
        {
            m_response.Clear();
        }
    }

    protected void SetHeaders()
	{
        // Clearing first lets MakeRequest run repeatedly without Dictionary.Add throwing on
        // duplicate keys.
        m_headerDic.Clear();

        SetBaseHeaders();
        SetAdditionHeaders();
	}

    private void SetBaseHeaders()
	{
        m_headerDic.Add("Content-Type", ContentType);
    }

    private void SetAdditionHeaders()
	{
        // Sent even when no player id was set, with an empty value.
        m_headerDic.Add(HavanaRequestHeader.playerId.ToString(), PlayerId);
    }

	protected bool AddBody(string name, object value)
	{
		// A null value or empty name is rejected; a repeated name overwrites the earlier value.
		if (string.IsNullOrEmpty(name) || value == null)
		{
			return false;
		}

		m_bodyDic[name] = value;
		return true;
	}

	private string GetURL()
	{
		string strURL = string.Empty;
		// A server type not handled here yields an empty URL.
		switch (m_serverType)
		{
			case WEB_SERVER_TYPE.WEB_TYPE_API_SERVER:
				strURL = WebAPIManager.ServerURL + GetAPIName();
				break;
			case WEB_SERVER_TYPE.WEB_TYPE_RECEIPT_SERVER:
				strURL = WebAPIManager.ReceiptServerURL + GetAPIName();
				break;
		}

		return strURL;
	}

	private byte[] GetPostData()
	{
		// The body is serialized with MiniJSON, then re-encoded from the platform default encoding
		// to UTF-8 to match the declared charset.
		var json = MiniJSON.Json.Serialize(m_bodyDic);
		byte[] encoding = Encoding.Default.GetBytes(json);
		return Encoding.Convert(Encoding.Default, Encoding.UTF8, encoding);

	}

    public UnityWebRequest MakeRequest(string requestMethod)
    {
        // Returns null for an empty method, before any header is built.
        if (string.IsNullOrEmpty(requestMethod))
        {
            return null;
        }

        // make header
        SetHeaders();

        // make Request
        UnityWebRequest uwr = new UnityWebRequest(GetURL(), requestMethod);
        
        // Set Header
        foreach (var header in m_headerDic)
        {
            uwr.SetRequestHeader(header.Key, header.Value);
        }

        // Posting Data 
		var postData = new UploadHandlerRaw(GetPostData());
		// Every request, DELETE included, gets an upload body, even when no body field was added.
		uwr.uploadHandler = postData;

        uwr.downloadHandler = new DownloadHandlerBuffer();

        return uwr;
    }

    //test
    public UnityWebRequest MakePostRequest()
    {
        // make header
        SetHeaders();

        // make Request
        UnityWebRequest uwr = new UnityWebRequest(GetURL(), UnityWebRequest.kHttpVerbPOST);

        // Set Header
        foreach (var header in m_headerDic)
        {
            uwr.SetRequestHeader(header.Key, header.Value);
        }

        // Posting Data 
        var postData = new UploadHandlerRaw(GetPostData());
        uwr.uploadHandler = postData;

        uwr.downloadHandler = new DownloadHandlerBuffer();

        return uwr;
    }


    public WebResponseBase GetResponse()
	{
		return m_response;
	}

    public static void LoadTemplateData()
    {
        // Loads the template file; the callback below only checks for null.
        ManagerManager.LoadDataFile(eLoadDataPriority.NORMAL, templateFileName, LoadTemplateData);
    }

    public static void LoadTemplateData(SimpleJSON.JSONNode jsonNode)
    {
        if (jsonNode == null)
        {
            return;
        }
    }

    public void Release()
    {
        // Returns this instance to the pool through WebAPIManager; Dispose does the same, so a
        // using block releases it.
        WebAPIManager.Instance.ReleaseRequest(this);
    }

    public void Dispose()
    {
        Release();
    }
}
