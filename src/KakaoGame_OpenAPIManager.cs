/*
 * Sends pooled SydeRexBase requests as Unity coroutines and validates a player's access token.
 * GetRequest, ReleaseRequest and SendRequest all do nothing when SydeRexBase.ConfigLoaded is
 * false. SendRequest builds a POST through the request itself, waits for it, lets the request's
 * response object parse the outcome, then calls the callback with that same request. SetZatInfo
 * stores the token on the player's account, runs a validation request through SendRequest, and on
 * success copies language, country and market from the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

using UnityEngine.Networking;

public class KakaoGame_OpenAPIManager : BaseManager<KakaoGame_OpenAPIManager>, IkakaoGameProcessor
{
    #region public - BaseManager

    public KakaoGame_OpenAPIManager() { }



    public override void Init() { }
    #endregion


    #region public - Request

    public T GetRequest<T>() where T : SydeRexBase, new()
    {
        if (SydeRexBase.ConfigLoaded == false) { return null; }

        // Instances come from RecycledObjectPool and are meant to go back through ReleaseRequest.
        T request = RecycledObjectPool.GetData<T>();
        return request;
    }

    public void ReleaseRequest<T>(T request) where T : SydeRexBase
    {
        if (SydeRexBase.ConfigLoaded == false) { return; }

        if (request != null)
        {
            RecycledObjectPool.ReleaseData(request);
        }
    }



    public Coroutine SendRequest(SydeRexBase request, System.Action<SydeRexBase> callback = null)
    {
        if (SydeRexBase.ConfigLoaded == false) { return null; }

        // Returning the Coroutine lets a caller yield on the whole send, as _SetZatInfo does.
        return StartCoroutine(_SendRequestUnityWebRequest(request, callback));
    }

    IEnumerator _SendRequestUnityWebRequest(SydeRexBase request, System.Action<SydeRexBase> callback)
    {
        if (request != null)
        {
            // The response is parsed inside the using block, while the UnityWebRequest is still
            // alive, before it is disposed.
            using (UnityWebRequest requestUWR = request.MakePostRequest())
            {
                yield return requestUWR.SendWebRequest();

                // A request with no response object is sent but its result is not parsed.
                KGResponseBase response = request.GetResponse();
                if (response != null)
                {
                    response.ParseResult(request, requestUWR);
                }
            }
        }

        // The callback runs even for a null request or a missing response, so it must check the
        // request's state itself.
        if (callback != null)
        {
            callback(request);
        }

        yield break;
    }

    #endregion


    #region public - Zat

    public Coroutine SetZatInfo(string playerId, string zat, Action<string, bool> validateZatCompleteFunc)
    {
        return StartCoroutine(_SetZatInfo(playerId, zat, validateZatCompleteFunc));
    }

    IEnumerator _SetZatInfo(string playerId, string zat, Action<string, bool> validateZatCompleteFunc)
    {
        // An empty player id ends the coroutine without calling the callback.
        if (string.IsNullOrEmpty(playerId))
        {
            yield break;
        }

        AccountInfoBucket accountBucket = Server_AccountManager.Instance.GetAccountBucket(playerId);
        if (accountBucket != null)
        {
            AccountInfoData accountInfo = accountBucket.AccountInfo;
            if (accountInfo != null)
            {
                // The token is stored before validation, so it stays even when validation later
                // fails.
                accountInfo.AccessToken = zat;
            }

            // GetRequest returns null when the config is not loaded, and a null here is reported
            // as a failed validation.
            using (var zatRequest = GetRequest<SydeRex_Zat_Validate>())
            {
                if (zatRequest == null || zatRequest.SetHeaderData(playerId, zat) == false)
                {
                    if (validateZatCompleteFunc != null)
                    {
                        validateZatCompleteFunc(playerId, false);
                    }
                    yield break;
                }

                // Waits for the full send, including response parsing, before the response is
                // read.
                yield return SendRequest(zatRequest);

                KGResponse_Zat_Validate response = zatRequest.GetResponse();

                if (response != null && response.IsSuccessed && accountInfo != null)
                {
                    accountInfo.SetLanguage(response.lang);
                    accountInfo.SetCountry(response.country);
                    try
                    {
                        // The parse ignores case; a null or unknown market throws, which is caught
                        // and leaves Market unchanged.
                        accountInfo.Market = (eAccountMarketType)Enum.Parse(typeof(eAccountMarketType), response.market, true);
                    }
                    catch (Exception) { }
                }

                if (validateZatCompleteFunc != null)
                {
                    // Reports the validation outcome and stops, so the later failure call is not
                    // reached.
                    validateZatCompleteFunc(playerId, response != null && response.IsSuccessed);
                    yield break;
                }
            }
        }

        // Reached when the player has no account bucket, which is reported as a failure.
        if (validateZatCompleteFunc != null)
        {
            validateZatCompleteFunc(playerId, false);
        }

        yield break;
    }

    #endregion

}
