// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a sign-in service that is not there.
// It makes no account up: nobody is ever logged in, and every login, Graph request, share and app
// request answers at once with an error saying so. App events are not sent anywhere.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IShareResult : IResult { string PostId { get; } }
    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    /// <summary>The one answer of this stand-in: an error, no data.</summary>
    sealed class NotSignedInResult : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
    {
        public const string Message = "Facebook is not available: not signed in";
        public string Error { get { return Message; } }
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        public string RawResult { get { return ""; } }
        public bool Cancelled { get { return false; } }
        public Texture2D Texture { get { return null; } }
        public string PostId { get { return null; } }
        public string RequestID { get { return null; } }
        public IEnumerable<string> To { get { return new string[0]; } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// Always false in this stub, unlike the SDK, where it is true once a login has given a
        /// current access token.
        /// </summary>
        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }
        public static void LogOut() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Answers at once with an error result and shows no login dialog; in the SDK the
            // callback comes after the user's login.
            callback?.Invoke(new NotSignedInResult());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            callback?.Invoke(new NotSignedInResult());
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            callback?.Invoke(new NotSignedInResult());
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            callback?.Invoke(new NotSignedInResult());
        }

        /// <summary>
        /// Events are dropped here, unlike the SDK, which sends them to Facebook's app analytics.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { }
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) { }
    }
}
