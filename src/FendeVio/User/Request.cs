/*
 * Static coroutines that send the user service's login, link and unlink calls. Each one builds a
 * request object, serializes it with JsonUtility, appends an endpoint name to the base url and
 * yields the Http call. The caller must therefore run it as a coroutine, for example with
 * StartCoroutine, and the callback runs only once Http hands back a result. Every callback
 * receives a plain RequestResponse: a result flagged isError becomes an error reply built by the
 * message constructor, and any other result is parsed from its message text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using FendeVio.Lib;
using FendeVio.Social.Model;
using FendeVio.User.Model;

namespace FendeVio.User
{
    public class Request : MonoBehaviour
    {
        /// <summary>
        /// The base url is joined without a separator, so a base of "api/user/" posts to
        /// "api/user/auto"; without the trailing slash the two names would run together.
        /// </summary>
        public static IEnumerator AutoLogin(string url, string appId, string appCode, string token, Action<RequestResponse> callback = null) {
            yield return Http.Post(url + "auto", appId, appCode,
                JsonUtility.ToJson(new AutoLoginRequest() { token = token }), (result) => {
                // With no callback the request is still sent and the reply is dropped. On success
                // result.message holds the JSON body, and JsonUtility.FromJson throws if that text
                // is not valid JSON.
                if (callback != null)
                    callback(result.isError ? new RequestResponse(result.message) : JsonUtility.FromJson<RequestResponse>(result.message));
            });
        }

        public static IEnumerator GuestLogin(string url, string appId, string appCode, string deviceId, string userId, Action<RequestResponse> callback = null)
        {
			// A null or empty userId asks for a new guest account through "guest/new"; any other
			// value goes to "guest". userId is sent in the body in both cases.
			string api = String.IsNullOrEmpty(userId) ? "guest/new" : "guest";

            yield return Http.Post(url + api, appId, appCode,
                JsonUtility.ToJson(new GuestLoginRequest() { deviceId = deviceId, userId = userId }), (result) => {
                if (callback != null)
                    callback(result.isError ? new RequestResponse(result.message) : JsonUtility.FromJson<RequestResponse>(result.message));
            });
        }

        public static IEnumerator FacebookLogin(string url, string appId, string appCode, string deviceId, FacebookUser facebookUser, Action<RequestResponse> callback = null) {
            yield return Http.Post(url + "facebook/login", appId, appCode,
                JsonUtility.ToJson(new FacebookLoginRequest(deviceId, facebookUser)), (result) => {
                if (callback != null)
                    callback(result.isError ? new RequestResponse(result.message) : JsonUtility.FromJson<RequestResponse>(result.message));
            });
        }

        /// <summary>
        /// Link sends userId in addition to the device id and Facebook user that FacebookLogin
        /// sends.
        /// </summary>
        public static IEnumerator FacebookLink(string url, string appId, string appCode, string deviceId, string userId, FacebookUser facebookUser, Action<RequestResponse> callback = null) {
            yield return Http.Post(url + "facebook/link", appId, appCode,
                JsonUtility.ToJson(new FacebookLinkRequest(deviceId, userId, facebookUser)), (result) => {
                if (callback != null)
                    callback(result.isError ? new RequestResponse(result.message) : JsonUtility.FromJson<RequestResponse>(result.message));
            });
        }

        /// <summary>
        /// Unlink calls Http.Put instead of Http.Post and sends only identifiers, not the Facebook
        /// user object.
        /// </summary>
        public static IEnumerator FacebookUnlink(string url, string appId, string appCode, string deviceId, string userId, string facebookId, Action<RequestResponse> callback = null) {
            yield return Http.Put(url + "facebook/unlink", appId, appCode,
                JsonUtility.ToJson(new FacebookUnlinkRequest() { deviceId = deviceId, userId = userId, facebookId = facebookId }), (result) => {
                if (callback != null)
                    callback(result.isError ? new RequestResponse(result.message) : JsonUtility.FromJson<RequestResponse>(result.message));
            });
        }

        public static IEnumerator GoogleLogin(string url, string appId, string appCode, string deviceId, GoogleUser googleUser, Action<RequestResponse> callback = null) {
            yield return Http.Post(url + "google/login", appId, appCode,
                JsonUtility.ToJson(new GoogleLoginRequest(deviceId, googleUser)), (result) => {
                if (callback != null)
                    callback(result.isError ? new RequestResponse(result.message) : JsonUtility.FromJson<RequestResponse>(result.message));
            });
        }

        public static IEnumerator GoogleLink(string url, string appId, string appCode, string deviceId, string userId, GoogleUser googleUser, Action<RequestResponse> callback = null) {
            yield return Http.Post(url + "google/link", appId, appCode,
                JsonUtility.ToJson(new GoogleLinkRequest(deviceId, userId, googleUser)), (result) => {
                if (callback != null)
                    callback(result.isError ? new RequestResponse(result.message) : JsonUtility.FromJson<RequestResponse>(result.message));
            });
        }

        /// <summary>
        /// Same shape as FacebookUnlink, with googleId in place of facebookId.
        /// </summary>
        public static IEnumerator GoogleUnlink(string url, string appId, string appCode, string deviceId, string userId, string googleId, Action<RequestResponse> callback = null) {
            yield return Http.Put(url + "google/unlink", appId, appCode,
                JsonUtility.ToJson(new GoogleUnlinkRequest() { deviceId = deviceId, userId = userId, googleId = googleId }), (result) => {
                if (callback != null)
                    callback(result.isError ? new RequestResponse(result.message) : JsonUtility.FromJson<RequestResponse>(result.message));
            });
        }
    }
}
