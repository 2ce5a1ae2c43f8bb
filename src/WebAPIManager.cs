/*
 * Sends web API requests as coroutines and recycles request objects through RecycledObjectPool.
 * The API and receipt server base URLs are static defaults that the WEB_SETTING data file can
 * replace at load time; WebReqeustBase.GetURL reads them each time it builds a request. A caller
 * takes a request with GetRequest, fills it, passes it to SendRequest, reads its response in the
 * callback, then returns it with Release or Dispose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class WebAPIManager : BaseManager<WebAPIManager>
{
    /// <summary>
    /// Base URL for WEB_TYPE_API_SERVER requests, replaced by _OnLoadWebSetting when the data file
    /// sets one.
    /// </summary>
    public static string ServerURL = "http://192.168.0.9/";
    public static string ReceiptServerURL = "http://203.0.113.10:52273/";

    public WebAPIManager()
    {

    }

    public override void Init()
    {
        base.Init();

        LoadWebApiManager();
    }

    public void LoadWebApiManager()
    {
        LoadDataFile("WEB_SETTING", _OnLoadWebSetting, eLoadDataPriority.NORMAL);
    }
    
    private void _OnLoadWebSetting(SimpleJSON.JSONNode root)
    {
        SimpleJSON.JSONObject objData = root as SimpleJSON.JSONObject;
        if (objData == null)
        {
            return;
        }

        // Any entry may set either URL. When several entries carry a non-empty value, the last one
        // enumerated wins; empty values keep the current URL.
        foreach (var pair in objData)
        {
            string strURL = JSONDataStruct.GetDataString(pair.Value, "URL");
            string strReceiptURL = JSONDataStruct.GetDataString(pair.Value, "RECEIPT_URL");

            if(!string.IsNullOrEmpty(strURL))
            {
                ServerURL = strURL;
            }

            if(!string.IsNullOrEmpty(strReceiptURL))
            {
                ReceiptServerURL = strReceiptURL;
            }
        }
    }

    // 가비지가 발생하지 않도록 create한 request를 콜백에서 리턴시키도록 수정. 
    // request 객체 삭제시 코루틴 객체 정리가 제대로 안되서 발생하는 문제인듯.
    public Coroutine SendRequest(WebReqeustBase request, Action<WebReqeustBase> callback = null)
    {
        // The coroutine is returned so a caller can yield on it until the callback has run.
        return StartCoroutine(_SendWebRequest(request, callback));
    }
    
    public T GetRequest<T> () where T : WebReqeustBase, new()
    {
        // Comes from RecycledObjectPool, so the instance may be one that was released earlier.
        T request = RecycledObjectPool.GetData<T>();
        return request;
    }

    public void ReleaseRequest<T> (T request) where T : WebReqeustBase
    {
        if (request == null)
        {
            return;
        }

        RecycledObjectPool.ReleaseData(request);
    }

    private System.Collections.IEnumerator _SendWebRequest(WebReqeustBase request, Action<WebReqeustBase> callback)
    {
        if(request != null)
        {
            // The UnityWebRequest is disposed when this block ends, after its result has been
            // copied into the response.
            using (UnityWebRequest requestUWR = request.MakeRequest(request.RequestMethod))
            {
                yield return requestUWR.Send();
                // Any exception from parsing is swallowed, so the callback below still runs.
                try
                {
                    // A request with no response object, such as the gift delete request, skips
                    // parsing.
                    WebResponseBase response = request.GetResponse();
                    if (response != null)
                    {
                        response.ParseResult(request, requestUWR);
                    }
                }
                catch
                {

                }

            }
        }

        // Also runs when request is null, and then receives null.
        if (callback != null)
            callback(request);
    }
}
