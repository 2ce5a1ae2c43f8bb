/*
 * Keeps one user session for a Unity game against a remote user API, covering guest, token,
 * Facebook and Google sign-in, plus linking and unlinking of the social accounts. Initialize must
 * run first: it sets up both social SDKs, creates the persistent device ID and gives the singleton
 * its Configuration, whose URLs and app credentials every request reads. Each social login or link
 * coroutine runs the provider sign-in, reads the response its callback captured, then sends that
 * user to the API. A successful answer stores the token and replaces the in-memory data record.
 * The login flag and data live only in memory, while token, guest ID and device ID persist in
 * PlayerPrefs, which AutoLogin and GuestLogin rely on.
 */
using System;
using System.Collections;
using FendeVio.Social;
using FendeVio.User.Model;
using UnityEngine;
using FendeVio.Social.Model;

namespace FendeVio.User
{
    public class BranovikUser
    {
        #region -------------------- Singleton
        /// <summary>
        /// Created on first read of Instance and kept for the life of the app; there is no way to
        /// reset it.
        /// </summary>
        private static BranovikUser instance = null;

        public static BranovikUser Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BranovikUser();
                }

                return instance;
            }
        }
        #endregion

        #region -------------------- Configuration
        /// <summary>
        /// Supplies the API URLs, app ID, app code and Google web client ID; it stays null until
        /// Initialize or Configuration runs, so request methods called before then fail when they
        /// read it.
        /// </summary>
        private Configuration configuration;
        /// <summary>
        /// Set on a successful Facebook login or link and cleared by FacebookLogout.
        /// </summary>
        private FacebookUser facebookUser;
        /// <summary>
        /// Set on a successful Google login or link and cleared by GoogleLogout.
        /// </summary>
        private GoogleUser googleUser;
        /// <summary>
        /// The user record from the last successful API answer; null means no session, and the link
        /// and unlink methods refuse to run while it is null.
        /// </summary>
        private Data data;

        /// <summary>
        /// Order matters: the social SDKs are set up before any sign-in, the device ID is created
        /// early so every later request sends the same one, and only then does the singleton
        /// receive its configuration.
        /// </summary>
        public static void Initialize(Configuration configuration)
        {
            BranovikFacebook.Initialize();
            BranovikGoogle.Initialize(configuration.webClientId);
            GetDeviceId();
            Instance.Configuration(configuration);
        }

        /// <summary>
        /// Returns a GUID made on the first call ever and kept in PlayerPrefs, so it stays the same
        /// across restarts until the key is deleted.
        /// </summary>
        public static string GetDeviceId()
        {
            if (!PlayerPrefs.HasKey(BRANOVIK_DEVICE_ID))
            {
                PlayerPrefs.SetString(BRANOVIK_DEVICE_ID, Guid.NewGuid().ToString());
            }
            return PlayerPrefs.GetString(BRANOVIK_DEVICE_ID);
        }

        public void Configuration(Configuration configuration)
        {
            this.configuration = configuration;
        }
        #endregion

        #region -------------------- Auto login
        /// <summary>
        /// Restores a session from the token stored in PlayerPrefs; without a stored token the
        /// callback gets an error result and no request is sent.
        /// </summary>
        public IEnumerator AutoLogin(Action<AutoLoginResult> callback = null)
        {
            // When already logged in with a token, the token is still sent to the API and data is
            // refreshed from the answer.
            if (isLoggedIn)
            {
                if (HasToken())
                {
                    yield return Request.AutoLogin(
                        configuration.userApiUrl,
                        configuration.appId,
                        configuration.appCode,
                        GetToken(),
                        delegate (RequestResponse response)
                        {
                            // In this branch the flag is set to true whatever the answer's status
                            // is.
                            isLoggedIn = true;
                            data = response.data;
                            callback?.Invoke(new AutoLoginResult(response));
                        });
                    yield break;
                }
                else
                {
                    // Reached when the in-memory flag is set but no token is stored; nothing is
                    // sent.
                    callback?.Invoke(new AutoLoginResult("Already logged in"));
                    yield break;
                }
            }
            else
            {
                if (HasToken())
                {
                    yield return Request.AutoLogin(
                        configuration.userApiUrl,
                        configuration.appId,
                        configuration.appCode,
                        GetToken(),
                        delegate (RequestResponse response)
                        {
                            // The usual path after a restart: the flag is only set when the API
                            // answers "Success", though data is taken from the answer either way.
                            isLoggedIn = response.status == "Success";
                            data = response.data;
                            callback?.Invoke(new AutoLoginResult(response));
                        });
                    yield break;
                }
                else
                {
                    callback?.Invoke(new AutoLoginResult("Token not found, need to login first"));
                    yield break;
                }
            }
        }
        #endregion

        #region -------------------- Guest login
        /// <summary>
        /// Signs in with the device ID and any stored guest ID, which is empty when none exists;
        /// refused while already logged in.
        /// </summary>
        public IEnumerator GuestLogin(Action<GuestLoginResult> callback = null)
        {
            if (isLoggedIn)
            {
                callback?.Invoke(new GuestLoginResult("Already logged in"));
                yield break;
            }

            yield return Request.GuestLogin(
                configuration.userApiUrl,
                configuration.appId,
                configuration.appCode,
                GetDeviceId(),
                GetGuestId(),
                delegate (RequestResponse response)
                {
                    // Only a successful answer stores the returned user ID as the guest ID and the
                    // token, so a later call sends the same guest ID back.
                    if (response.status == "Success")
                    {
                        isLoggedIn = true;
                        SetGuestId(response.data.userId);
                        SetToken(response.data.token);
                        data = response.data;
                    }
                    callback?.Invoke(new GuestLoginResult(response));
                });
        }
        #endregion

        #region -------------------- Logout
        /// <summary>
        /// Clears the in-memory session and the stored token and signs out of both providers, but
        /// keeps the guest ID and device ID, so a later GuestLogin sends the same guest ID again.
        /// </summary>
        public void Logout()
        {
            data = null;
            isLoggedIn = false;
            ClearToken();

            FacebookLogout();
            GoogleLogout();
        }
        #endregion

        #region -------------------- Login/Link/Unlink facebook

        #region Login
        /// <summary>
        /// Two stages: the Facebook SDK sign-in, then the user API login with the Facebook user it
        /// returned; refused while already logged in.
        /// </summary>
        public IEnumerator FacebookLogin(Action<FacebookLoginResult> callback = null)
        {
            if (isLoggedIn)
            {
                callback?.Invoke(new FacebookLoginResult("Already logged in"));
                yield break;
            }

            // Shared with the SDK callback, which fills facebookLoginResponse; it is read only
            // after the nested coroutine has finished.
            FacebookLoginResult facebookResult = new FacebookLoginResult();

            IEnumerator enumerator = BranovikFacebook.Login(
                delegate (FacebookLoginResponse response)
                {
                    facebookResult.facebookLoginResponse = response;
                });

            // Yielding the enumerator runs it as a nested coroutine; the loop then steps it once
            // per end of frame until it reports no more items.
            yield return enumerator;
            while (enumerator.MoveNext())
            {
                yield return new WaitForEndOfFrame();
            }

            // A failed or cancelled Facebook login is answered as it is, with no request to the user API.
            if (facebookResult.facebookLoginResponse.status == Social.Enum.Status.Error || facebookResult.facebookLoginResponse.status == Social.Enum.Status.Canceled)
            {
                callback?.Invoke(facebookResult);
                yield break;
            }

            // Only a Facebook response that is neither Error nor Canceled gets here, and its
            // facebookUser is sent to the API with the device ID.
            IEnumerator enumeratorApi = Request.FacebookLogin(
                configuration.userApiUrl,
                configuration.appId,
                configuration.appCode,
                GetDeviceId(),
                facebookResult.facebookLoginResponse.facebookUser,
                delegate (RequestResponse response)
                {
                    if (response.status == "Success")
                    {
                        isLoggedIn = true;
                        facebookUser = facebookResult.facebookLoginResponse.facebookUser;
                        SetToken(response.data.token);
                        data = response.data;
                    }
                    // The API answer is copied over the result; isError is false whenever the API
                    // answered, and the API's own outcome is in status.
                    facebookResult.status = response.status;
                    facebookResult.code = response.code;
                    facebookResult.isError = false;
                    facebookResult.message = response.message;
                    facebookResult.data = response.data;
                });

            yield return enumeratorApi;
            while (enumeratorApi.MoveNext())
            {
                yield return new WaitForEndOfFrame();
            }

            callback?.Invoke(facebookResult);
        }
        #endregion

        #region Link
        /// <summary>
        /// Attaches a Facebook account to the current user; needs a data record that has no
        /// facebookId yet and leaves the login flag unchanged.
        /// </summary>
        public IEnumerator FacebookLink(Action<FacebookLinkResult> callback = null)
        {
            if (data == null)
            {
                callback?.Invoke(new FacebookLinkResult("data is invalid or null"));
                yield break;
            }

            if (string.IsNullOrEmpty(data.facebookId) == false)
            {
                callback?.Invoke(new FacebookLinkResult("user already linked with facebook"));
                yield break;
            }

            FacebookLinkResult facebookResult = new FacebookLinkResult();

            IEnumerator enumerator = BranovikFacebook.Login(
                delegate (FacebookLoginResponse response)
                {
                    facebookResult.facebookLoginResponse = response;
                });

            yield return enumerator;
            while (enumerator.MoveNext())
            {
                yield return new WaitForEndOfFrame();
            }

            // A failed or cancelled Facebook login is answered as it is, with no request to the user API.
            if (facebookResult.facebookLoginResponse.status == Social.Enum.Status.Error || facebookResult.facebookLoginResponse.status == Social.Enum.Status.Canceled)
            {
                callback?.Invoke(facebookResult);
                yield break;
            }

            // Sends the current user ID together with the new Facebook user so the API can join
            // them.
            IEnumerator enumeratorApi = Request.FacebookLink(
                configuration.userApiUrl,
                configuration.appId,
                configuration.appCode,
                GetDeviceId(),
                data.userId,
                facebookResult.facebookLoginResponse.facebookUser,
                delegate (RequestResponse response)
                {
                    if (response.status == "Success")
                    {
                        SetToken(response.data.token);
                        facebookUser = facebookResult.facebookLoginResponse.facebookUser;
                        // Once Facebook is linked the guest ID is dropped, since the account can
                        // now be reached by Facebook login.
                        ClearGuestId();
                        data = response.data;
                    }
                    else
                    {
                        // On a failed link the SDK session is ended, so no Facebook session is
                        // kept for an account it was not joined to.
                        FacebookLogout();
                    }
                    facebookResult.status = response.status;
                    facebookResult.code = response.code;
                    facebookResult.isError = false;
                    facebookResult.message = response.message;
                    facebookResult.data = response.data;
                });

            yield return enumeratorApi;
            while (enumeratorApi.MoveNext())
            {
                yield return new WaitForEndOfFrame();
            }

            callback?.Invoke(facebookResult);
        }
        #endregion

        #region Unlink
        /// <summary>
        /// Detaches Facebook from the current user; needs data with a facebookId, which is sent
        /// along with the user ID.
        /// </summary>
        public IEnumerator FacebookUnlink(Action<FacebookUnlinkResult> callback = null)
        {
            if (data == null)
            {
                callback?.Invoke(new FacebookUnlinkResult("data is invalid or null"));
                yield break;
            }

            if (string.IsNullOrEmpty(data.facebookId))
            {
                callback?.Invoke(new FacebookUnlinkResult("user is not linked with any facebook account"));
                yield break;
            }

            yield return Request.FacebookUnlink(
                configuration.userApiUrl,
                configuration.appId,
                configuration.appCode,
                GetDeviceId(),
                data.userId,
                data.facebookId,
                delegate (RequestResponse response)
                {
                    if (response.status == "Success")
                    {
                        // Data is replaced before the checks below, so googleId is read from the
                        // server's updated record.
                        data = response.data;
                        FacebookLogout();
                        // With no Google link left, only a guest ID can reach this account. If no
                        // guest ID is stored, the user ID is stored as one; if one is already
                        // stored, it is kept and the status becomes "Warn".
                        if (string.IsNullOrEmpty(data.googleId))
                        {
                            if (string.IsNullOrEmpty(GetGuestId()))
                            {
                                SetGuestId(data.userId);
                            }
                            else
                            {
                                response.status = "Warn";
                                response.message = "WARNING: Your account currently not linked, you can lose your account if you log out and can't restore it back";
                            }
                        }
                    }
                    callback?.Invoke(new FacebookUnlinkResult(response));
                });
        }
        #endregion

        #region Share
        /// <summary>
        /// Not an iterator, so EncodeToPNG runs when this method is called rather than when the
        /// coroutine starts; a null image throws at once.
        /// </summary>
        public IEnumerator FacebookShare(Texture2D image, string messageType = "", Action<FacebookShareResult> callback = null)
        {
            return FacebookShare(image.EncodeToPNG(), messageType, callback);
        }

        /// <summary>
        /// Needs no login, only configuration, which supplies the share page URL and the upload API
        /// URL; the provider response is wrapped and passed on unchanged.
        /// </summary>
        public IEnumerator FacebookShare(byte[] image, string messageType = "", Action<FacebookShareResult> callback = null)
        {
            yield return BranovikFacebook.Share(
                configuration.shareWebUrl,
                configuration.uploadApiUrl,
                configuration.appId,
                configuration.appCode,
                image,
                messageType,
                delegate (FacebookResponse response)
                {
                    callback?.Invoke(new FacebookShareResult(response));
                });
        }
        #endregion

        #region Invite
        /// <summary>
        /// Needs neither login nor configuration; the title and message go straight to the Facebook
        /// layer.
        /// </summary>
        public IEnumerator FacebookInvite(string title, string message, Action<FacebookInviteResult> callback = null)
        {
            yield return BranovikFacebook.Invite(
                title, 
                message,
                delegate (FacebookInviteResponse response)
                {
                    callback?.Invoke(new FacebookInviteResult(response));
                });
        }
        #endregion

        #region Get Friends Playing This Game
        /// <summary>
        /// Needs neither login nor configuration; the Facebook layer's response is only wrapped for
        /// the callback.
        /// </summary>
        public IEnumerator FacebookGetFriendsPlayingThisGame(Action<FacebookGetFriendsPlayingThisGameResult> callback = null)
        {
            yield return BranovikFacebook.GetFriendsPlayingThisGame(
                delegate (FacebookGetFriendsPlayingThisGameResponse response)
                {
                    callback?.Invoke(new FacebookGetFriendsPlayingThisGameResult(response));
                });
        }
        #endregion

        #region Facebook Logout
        /// <summary>
        /// Ends the SDK session and forgets the cached Facebook user; data and the stored token are
        /// not touched.
        /// </summary>
        private void FacebookLogout()
        {
            BranovikFacebook.Logout();
            facebookUser = null;
        }
        #endregion

        #region -------------------- Facebook Analytics Functions
        /// <summary>
        /// The analytics methods are static pass-throughs to the Facebook layer and need neither
        /// login nor configuration.
        /// </summary>
        public static void LogCompletedRegistrationEvent(string registrationMethod)
        {
            BranovikFacebook.LogCompletedRegistrationEvent(registrationMethod);
        }

        public static void LogCompletedTutorialEvent(string contentId, bool success)
        {
            BranovikFacebook.LogCompletedTutorialEvent(contentId, success);
        }

        public static void LogAchievedLevelEvent(string level)
        {
            BranovikFacebook.LogAchievedLevelEvent(level);
        }

        public static void LogUnlockedAchievementEvent(string description)
        {
            BranovikFacebook.LogUnlockedAchievementEvent(description);
        }

        public static void LogSpentCreditsEvent(string contentId, string contentType, double totalValue)
        {
            BranovikFacebook.LogSpentCreditsEvent(contentId, contentType, totalValue);
        }

        public static void LogInitiatedCheckoutEvent(string contentId, string contentType, int numItems, bool paymentInfoAvailable, string currency, double totalPrice)
        {
            BranovikFacebook.LogInitiatedCheckoutEvent(contentId, contentType, numItems, paymentInfoAvailable, currency, totalPrice);
        }

        public static void LogPurchasedEvent(int numItems, string contentType, string contentId, string currency, double price)
        {
            BranovikFacebook.LogPurchasedEvent(numItems, contentType, contentId, currency, price);
        }

        public static void LogPurchaseCancelledEvent(int numItems, string contentType, string contentId, string currency, double price)
        {
            BranovikFacebook.LogPurchaseCancelledEvent(numItems, contentType, contentId, currency, price);
        }
        #endregion

        #endregion

        #region -------------------- Login/Link/Unlink google

        #region Login
        /// <summary>
        /// Same two stages as FacebookLogin, but sign-in needs the configured web client ID, and
        /// any Google status other than Success stops before the API call.
        /// </summary>
        public IEnumerator GoogleLogin(Action<GoogleLoginResult> callback = null)
        {
            if (isLoggedIn)
            {
                callback?.Invoke(new GoogleLoginResult("Already logged in"));
                yield break;
            }
            // When the flag is set, the provider session is ended before signing in again; the API
            // callback sets the flag back to false.
            if (forceGoogleLogout)
            {
                BranovikGoogle.Logout();
            }
            GoogleLoginResult googleResult = new GoogleLoginResult();

            IEnumerator enumerator = BranovikGoogle.Login(
                configuration.webClientId,
                delegate (GoogleLoginResponse response)
                {
                    googleResult.googleLoginResponse = response;
                });

            yield return enumerator;
            while (enumerator.MoveNext())
            {
                yield return new WaitForEndOfFrame();
            }

            // Stricter than the Facebook check, which only stops on Error or Canceled.
            if (googleResult.googleLoginResponse.status != Social.Enum.Status.Success)
            {
                callback?.Invoke(googleResult);
                yield break;
            }

            IEnumerator enumeratorApi = Request.GoogleLogin(
                configuration.userApiUrl,
                configuration.appId,
                configuration.appCode,
                GetDeviceId(),
                googleResult.googleLoginResponse.googleUser,
                delegate (RequestResponse response)
                {
                    if (response.status == "Success")
                    {
                        isLoggedIn = true;
                        googleUser = googleResult.googleLoginResponse.googleUser;
                        SetToken(response.data.token);
                        data = response.data;
                    }
                    googleResult.status = response.status;
                    googleResult.code = response.code;
                    googleResult.isError = false;
                    googleResult.message = response.message;
                    googleResult.data = response.data;
                    // Reset whatever the API answered, so the forced sign-out applies to at most
                    // one attempt.
                    forceGoogleLogout = false;
                });

            yield return enumeratorApi;
            while (enumeratorApi.MoveNext())
            {
                yield return new WaitForEndOfFrame();
            }

            callback?.Invoke(googleResult);
        }
        #endregion

        #region Link
        /// <summary>
        /// Attaches a Google account to the current user; needs data with no googleId yet and
        /// leaves the login flag unchanged.
        /// </summary>
        public IEnumerator GoogleLink(Action<GoogleLinkResult> callback = null)
        {
            if (data == null)
            {
                callback?.Invoke(new GoogleLinkResult("data is invalid or null"));
                yield break;
            }

            if (string.IsNullOrEmpty(data.googleId) == false)
            {
                callback?.Invoke(new GoogleLinkResult("user already linked with google"));
                yield break;
            }

            if (forceGoogleLogout)
            {
                BranovikGoogle.Logout();
            }
            GoogleLinkResult googleResult = new GoogleLinkResult();

            IEnumerator enumerator = BranovikGoogle.Login(
                configuration.webClientId,
                delegate (GoogleLoginResponse response)
                {
                    googleResult.googleLoginResponse = response;
                });

            yield return enumerator;
            while (enumerator.MoveNext())
            {
                yield return new WaitForEndOfFrame();
            }

            if (googleResult.googleLoginResponse.status != Social.Enum.Status.Success)
            {
                callback?.Invoke(googleResult);
                yield break;
            }

            IEnumerator enumeratorApi = Request.GoogleLink(
                configuration.userApiUrl,
                configuration.appId,
                configuration.appCode,
                GetDeviceId(),
                data.userId,
                googleResult.googleLoginResponse.googleUser,
                delegate (RequestResponse response)
                {
                    if (response.status == "Success")
                    {
                        SetToken(response.data.token);
                        googleUser = googleResult.googleLoginResponse.googleUser;
                        // Dropped on success for the same reason as in FacebookLink: the account
                        // is now reachable by Google login.
                        ClearGuestId();
                        data = response.data;
                    }
                    else
                    {
                        // Calls the provider logout directly, so googleUser keeps whatever value
                        // it had before this attempt.
                        BranovikGoogle.Logout();
                    }
                    googleResult.status = response.status;
                    googleResult.code = response.code;
                    googleResult.isError = false;
                    googleResult.message = response.message;
                    googleResult.data = response.data;
                    forceGoogleLogout = false;
                });

            yield return enumeratorApi;
            while (enumeratorApi.MoveNext())
            {
                yield return new WaitForEndOfFrame();
            }

            callback?.Invoke(googleResult);
        }
        #endregion

        #region Unlink
        /// <summary>
        /// Detaches Google from the current user; needs data with a googleId, sent with the user
        /// ID.
        /// </summary>
        public IEnumerator GoogleUnlink(Action<GoogleUnlinkResult> callback = null)
        {
            if (data == null)
            {
                callback?.Invoke(new GoogleUnlinkResult("data is invalid or null"));
                yield break;
            }

            if (string.IsNullOrEmpty(data.googleId))
            {
                callback?.Invoke(new GoogleUnlinkResult("user is not linked with any google account"));
                yield break;
            }

            yield return Request.GoogleUnlink(
                configuration.userApiUrl,
                configuration.appId,
                configuration.appCode,
                GetDeviceId(),
                data.userId,
                data.googleId,
                delegate (RequestResponse response)
                {
                    if (response.status == "Success")
                    {
                        data = response.data;
                        GoogleLogout();
                        // Mirrors FacebookUnlink: with no Facebook link left, an empty guest ID
                        // store takes the user ID, otherwise the status becomes "Warn".
                        if (string.IsNullOrEmpty(data.facebookId))
                        {
                            if (string.IsNullOrEmpty(GetGuestId()))
                            {
                                SetGuestId(data.userId);
                            }
                            else
                            {
                                response.status = "Warn";
                                response.message = "WARNING: Your account currently not linked, you can lose your account if you log out and you can't restore it back";
                            }
                        }
                    }
                    callback?.Invoke(new GoogleUnlinkResult(response));
                });
        }
        #endregion

        #region Google Logout
        /// <summary>
        /// Ends the SDK session and forgets the cached Google user; data and the stored token are
        /// left as they are.
        /// </summary>
        private void GoogleLogout()
        {
            BranovikGoogle.Logout();
            googleUser = null;
        }
        #endregion

        #endregion

        #region -------------------- Token
        /// <summary>
        /// Held only in memory, so it is false after every restart until AutoLogin or a login
        /// succeeds.
        /// </summary>
        private bool isLoggedIn;
        private bool forceGoogleLogout;

        /// <summary>
        /// These PlayerPrefs keys hold persisted state; renaming one makes the values already
        /// stored under the old key unreachable.
        /// </summary>
        private const string BRANOVIK_TOKEN = "BRANOVIK_TOKEN";
        private const string BRANOVIK_GUEST_ID = "BRANOVIK_GUEST_ID";
        private const string BRANOVIK_DEVICE_ID = "BRANOVIK_DEVICE_ID";

        /// <summary>
        /// Tests only whether the key exists; a stored empty string still counts as a token.
        /// </summary>
        private static bool HasToken()
        {
            return PlayerPrefs.HasKey(BRANOVIK_TOKEN);
        }

        private static string GetToken()
        {
            return PlayerPrefs.GetString(BRANOVIK_TOKEN);
        }

        private static void SetToken(string token)
        {
            PlayerPrefs.SetString(BRANOVIK_TOKEN, token);
        }

        /// <summary>
        /// Deletes the key only when present, so HasToken reports false afterwards.
        /// </summary>
        private static void ClearToken()
        {
            if (PlayerPrefs.HasKey(BRANOVIK_TOKEN))
            {
                PlayerPrefs.DeleteKey(BRANOVIK_TOKEN);
            }
        }
        #endregion

        #region -------------------- Guest id
        /// <summary>
        /// Returns an empty string when no guest ID is stored, which callers test with
        /// IsNullOrEmpty.
        /// </summary>
        private static string GetGuestId()
        {
            if (PlayerPrefs.HasKey(BRANOVIK_GUEST_ID))
            {
                return PlayerPrefs.GetString(BRANOVIK_GUEST_ID);
            }
            return string.Empty;
        }

        private static void SetGuestId(string id)
        {
            PlayerPrefs.SetString(BRANOVIK_GUEST_ID, id);
        }

        /// <summary>
        /// Called after a successful social link, after which the account is reached through that
        /// provider rather than the guest ID.
        /// </summary>
        private static void ClearGuestId()
        {
            if (PlayerPrefs.HasKey(BRANOVIK_GUEST_ID))
            {
                PlayerPrefs.DeleteKey(BRANOVIK_GUEST_ID);
            }
        }
        #endregion
    }
}
