/*
 * Wraps the Facebook Unity SDK in static calls for SDK start-up, login, sharing, app requests, a
 * friends query and app-event logging. Each asynchronous call is an IEnumerator meant to run as a
 * coroutine. It builds a response object and gives the SDK a callback that fills that object and
 * advances its process field. It then yields one frame at a time until process reaches a fixed
 * threshold, and only then calls the caller's callback. That response object is the only state the
 * SDK callback and the coroutine share. Initialize starts the SDK that the other calls go through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using FendeVio.Social.Model;

namespace FendeVio.Social
{
	public class BranovikFacebook : MonoBehaviour
	{
		/// <summary>
		/// Activates the app at once if the SDK is already up; otherwise it starts the SDK, and
		/// InitCallback activates the app when initialization completes.
		/// </summary>
		public static void Initialize()
		{
			if (FB.IsInitialized)
			{
				FB.ActivateApp();
			}
			else
			{
				// OnHideUnity is passed so that game time pauses while the SDK hides the game.
				FB.Init(new InitDelegate(BranovikFacebook.InitCallback), new HideUnityDelegate(BranovikFacebook.OnHideUnity), null);
			}
		}

		/// <summary>
		/// Calls callback once, after login ends, with the filled response, so callback must not be
		/// null. process counts finished steps and starts at 0, the enum default. A login error or
		/// a cancel jumps it straight to 2. A successful login leaves it at 0, and the two Graph
		/// requests below each add 1, so both must return before the caller is called back.
		/// </summary>
		public static IEnumerator Login(Action<FacebookLoginResponse> callback)
		{
			FacebookLoginResponse result = new FacebookLoginResponse
			{
				facebookUser = new FacebookUser()
			};
			// The email field read below relies on the email permission asked for here.
			List<string> permissions = new List<string>
			{
				"public_profile",
				"email"
			};
			FB.LogInWithReadPermissions(permissions, delegate(ILoginResult loginResult)
			{
				// The raw SDK reply is kept on every path, errors included.
				result.rawResult = loginResult.RawResult;
				if (loginResult.Error != null)
				{
					// error accumulates: each failing step appends a segment that starts with a
					// bar, and appending to a null error yields just that segment.
					result.error = result.error + "| Login Error: " + loginResult.Error;
					result.status = Enum.Status.Error;
					// Jumping to 2 ends the wait loop below, since no Graph request follows on
					// this path.
					result.process = (Enum.FacebookProcess)2;
				}
				else if (FB.IsLoggedIn)
				{
					// A field the user has not shared, or that is absent from the result
					// dictionary, is left null.
					FB.API("/me?fields=id,email,first_name,last_name,name,name_format,short_name", HttpMethod.GET, delegate(IGraphResult fieldResult)
					{
						if (fieldResult.Error == null)
						{
							result.facebookUser.facebookId = BranovikFacebook.GetField(fieldResult.ResultDictionary, "id");
							result.facebookUser.email = BranovikFacebook.GetField(fieldResult.ResultDictionary, "email");
							result.facebookUser.firstName = BranovikFacebook.GetField(fieldResult.ResultDictionary, "first_name");
							result.facebookUser.lastName = BranovikFacebook.GetField(fieldResult.ResultDictionary, "last_name");
							result.facebookUser.name = BranovikFacebook.GetField(fieldResult.ResultDictionary, "name");
							result.facebookUser.nameFormat = BranovikFacebook.GetField(fieldResult.ResultDictionary, "name_format");
							result.facebookUser.shortName = BranovikFacebook.GetField(fieldResult.ResultDictionary, "short_name");
							result.message = "Facebook logged in successfully";
						}
						else
						{
							result.error = result.error + "| Get Field Error: " + fieldResult.Error;
							result.status = Enum.Status.Error;
						}
						// This runs whether or not the fields arrived, so a failed request still
						// counts toward the 2 the loop waits for.
						result.process = (Enum.FacebookProcess)((int)result.process + 1);
					}, null);
					// This request is issued without waiting for the fields request, so the two
					// replies may arrive in either order. Each touches only its own part of
					// facebookUser, plus the shared error, status and process.
					FB.API("/me/picture?type=square&width=128&height=128", HttpMethod.GET, delegate(IGraphResult pictureResult)
					{
						// Success is judged by a texture being present, not by Error, so a reply
						// without a texture counts as a failure even when Error is empty.
						if (pictureResult.Texture != null)
						{
							result.facebookUser.pictureTex = pictureResult.Texture;
						}
						else
						{
							result.error = result.error + "| Get Picture Error: " + pictureResult.Error;
							result.status = Enum.Status.Error;
						}
						result.process = (Enum.FacebookProcess)((int)result.process + 1);
					}, null);
				}
				else
				{
					result.message = "User canceled login";
					result.status = Enum.Status.Canceled;
					result.process = (Enum.FacebookProcess)2;
				}
			});
			// Polls once per frame. After a successful login, for example, one Graph reply moves
			// process from 0 to 1, the other from 1 to 2, and the loop ends.
			while ((int)result.process < 2)
			{
				yield return new WaitForEndOfFrame();
			}
			callback(result);
			yield break;
		}

		public static void Logout()
		{
			FB.LogOut();
		}

		/// <summary>
		/// Uploads image under a fresh GUID name, then opens the share dialog for a link that
		/// embeds that name. It reports through callback, which may be null.
		/// </summary>
		public static IEnumerator Share(string url, string uploadApiUrl, string appId, string appCode, byte[] image, string messageType = "", Action<FacebookResponse> callback = null)
		{
			FacebookResponse result = new FacebookResponse();
			string imageName = Guid.NewGuid().ToString();
			IEnumerator upload = Lib.Upload.Image(uploadApiUrl, appId, appCode, image, imageName);
			// The link is built only after the upload enumerator has been yielded and then
			// advanced until MoveNext returns false.
			yield return upload;
			while (upload.MoveNext())
			{
				yield return new WaitForEndOfFrame();
			}
			// Example: url "U", appId "A" and messageType "win" give "UA/", then the GUID, then
			// "/win". Nothing is inserted after url, and the default empty messageType leaves a
			// trailing slash.
			string link = url + appId + "/" + imageName + "/" + messageType;
			// EscapeUriString percent-encodes characters such as spaces before the Uri is built.
			// The title and description are passed empty, and no photo URL is given.
			FB.ShareLink(new Uri(Uri.EscapeUriString(link)), string.Empty, string.Empty, null, delegate(IShareResult shareResult)
			{
				result.rawResult = shareResult.RawResult;
				// The checks run in the order error, cancel, post ID, so a reply that carries both
				// an error and a post ID is reported as an error.
				if (!string.IsNullOrEmpty(shareResult.Error))
				{
					result.error = "Share Error: " + shareResult.Error;
					result.status = Enum.Status.Error;
				}
				else if (shareResult.Cancelled)
				{
					result.message = "User canceled to share";
					result.status = Enum.Status.Canceled;
				}
				else if (!string.IsNullOrEmpty(shareResult.PostId))
				{
					result.message = "Facebook Shared with Post ID: " + shareResult.PostId;
					result.status = Enum.Status.Success;
				}
				else
				{
					// A share without a post ID is still reported as Success.
					result.message = "Share with no post ID";
					result.status = Enum.Status.Success;
				}
				result.process = Enum.FacebookProcess.ShareFinished;
			});
			// Waits frame by frame for the share callback, which is the only code here that
			// changes process.
			while ((int)result.process < 4)
			{
				yield return new WaitForEndOfFrame();
			}
			if (callback != null)
			{
				callback(result);
			}
			yield break;
		}

		/// <summary>
		/// Opens an app-request dialog with message and title but no recipient list or filters, and
		/// reports the recipients that were picked. callback must not be null.
		/// </summary>
		public static IEnumerator Invite(string title, string message, Action<FacebookInviteResponse> callback)
		{
			FacebookInviteResponse result = new FacebookInviteResponse
			{
				facebookUsers = new List<FacebookUser>()
			};
			FB.AppRequest(message, null, null, null, null, string.Empty, title, delegate(IAppRequestResult appRequestResult)
			{
				result.rawResult = appRequestResult.RawResult;
				if (!string.IsNullOrEmpty(appRequestResult.Error))
				{
					result.error = "App request error: " + appRequestResult.Error;
					result.status = Enum.Status.Error;
				}
				else if (appRequestResult.Cancelled)
				{
					result.message = "User canceled to make app request";
					result.status = Enum.Status.Canceled;
				}
				else
				{
					result.requestId = appRequestResult.RequestID;
					// Each recipient comes back only as an ID, so each FacebookUser carries
					// facebookId and nothing else.
					foreach (string facebookId in appRequestResult.To)
					{
						result.facebookUsers.Add(new FacebookUser
						{
							facebookId = facebookId
						});
					}
					result.status = Enum.Status.Success;
				}
				result.process = Enum.FacebookProcess.AppRequestFinished;
			});
			while ((int)result.process < 5)
			{
				yield return new WaitForEndOfFrame();
			}
			callback(result);
			yield break;
		}

		/// <summary>
		/// Reads /me/friends and returns each listed friend's id and name plus the summary's total
		/// count. callback must not be null.
		/// </summary>
		public static IEnumerator GetFriendsPlayingThisGame(Action<FacebookGetFriendsPlayingThisGameResponse> callback)
		{
			FacebookGetFriendsPlayingThisGameResponse result = new FacebookGetFriendsPlayingThisGameResponse
			{
				facebookUsers = new List<FacebookUser>()
			};
			FB.API("/me/friends", HttpMethod.GET, delegate(IGraphResult getFriendsResult)
			{
				result.rawResult = getFriendsResult.RawResult;
				if (!string.IsNullOrEmpty(getFriendsResult.Error))
				{
					result.error = "Get friends error: " + getFriendsResult.Error;
					result.status = Enum.Status.Error;
				}
				else
				{
					// JsonUtility maps the JSON keys data, paging and summary onto
					// FacebookGetFriendsRequestResponse by field name.
					FacebookGetFriendsRequestResponse facebookGetFriendsRequestResponse = JsonUtility.FromJson<FacebookGetFriendsRequestResponse>(getFriendsResult.RawResult);
					using (List<FacebookGetFriendsUser>.Enumerator enumerator = facebookGetFriendsRequestResponse.data.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							FacebookGetFriendsUser facebookGetFriendsUser = enumerator.Current;
							result.facebookUsers.Add(new FacebookUser
							{
								facebookId = facebookGetFriendsUser.id,
								name = facebookGetFriendsUser.name
							});
						}
					}
					// totalFriends is read from summary.total_count, separately from the number of
					// entries in data.
					result.totalFriends = facebookGetFriendsRequestResponse.summary.total_count;
					result.status = Enum.Status.Success;
				}
				result.process = Enum.FacebookProcess.GetFriendsPlayingThisGameFinished;
			}, null);
			while ((int)result.process < 6)
			{
				yield return new WaitForEndOfFrame();
			}
			callback(result);
			yield break;
		}

		public static void LogCompletedRegistrationEvent(string registrationMethod)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["fb_registration_method"] = registrationMethod;
			FB.LogAppEvent("fb_mobile_complete_registration", null, dictionary);
		}

		public static void LogCompletedTutorialEvent(string contentId, bool success)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["fb_content_id"] = contentId;
			// Booleans are sent as 1 or 0.
			dictionary["fb_success"] = ((!success) ? 0 : 1);
			FB.LogAppEvent("fb_mobile_tutorial_completion", null, dictionary);
		}

		public static void LogAchievedLevelEvent(string level)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["fb_level"] = level;
			FB.LogAppEvent("fb_mobile_level_achieved", null, dictionary);
		}

		public static void LogUnlockedAchievementEvent(string description)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["fb_description"] = description;
			FB.LogAppEvent("fb_mobile_achievement_unlocked", null, dictionary);
		}

		public static void LogSpentCreditsEvent(string contentId, string contentType, double totalValue)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["fb_content_id"] = contentId;
			dictionary["fb_content_type"] = contentType;
			// totalValue is narrowed to float for the value-to-sum argument, so large or very
			// precise amounts lose digits.
			FB.LogAppEvent("fb_mobile_spent_credits", (float)totalValue, dictionary);
		}

		public static void LogInitiatedCheckoutEvent(string contentId, string contentType, int numItems, bool paymentInfoAvailable, string currency, double totalPrice)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["fb_content_id"] = contentId;
			dictionary["fb_content_type"] = contentType;
			dictionary["fb_num_items"] = numItems;
			dictionary["fb_payment_info_available"] = ((!paymentInfoAvailable) ? 0 : 1);
			dictionary["fb_currency"] = currency;
			FB.LogAppEvent("fb_mobile_initiated_checkout", (float)totalPrice, dictionary);
		}

		public static void LogPurchasedEvent(int numItems, string contentType, string contentId, string currency, double price)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["fb_num_items"] = numItems;
			dictionary["fb_content_type"] = contentType;
			dictionary["fb_content_id"] = contentId;
			dictionary["fb_currency"] = currency;
			// Purchases go through LogPurchase, which takes the amount and currency directly;
			// currency is also repeated in the parameters.
			FB.LogPurchase((float)price, currency, dictionary);
		}

		public static void LogPurchaseCancelledEvent(int numItems, string contentType, string contentId, string currency, double price)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["fb_num_items"] = numItems;
			dictionary["fb_content_type"] = contentType;
			dictionary["fb_content_id"] = contentId;
			dictionary["fb_currency"] = currency;
			// A cancellation is logged with no value to sum, so price is not sent.
			FB.LogAppEvent("fb_mobile_purchase_cancelled", null, dictionary);
		}

		/// <summary>
		/// Returns the value as text, or null when the dictionary is null, the key is missing or
		/// the value is null. For example, a numeric id 123 becomes "123".
		/// </summary>
		private static string GetField(IDictionary<string, object> dictionary, string key)
		{
			object value;
			if (dictionary != null && dictionary.TryGetValue(key, out value) && value != null)
			{
				return value.ToString();
			}
			return null;
		}

		/// <summary>
		/// Runs when FB.Init finishes and activates the app only if initialization succeeded.
		/// </summary>
		private static void InitCallback()
		{
			if (FB.IsInitialized)
			{
				FB.ActivateApp();
			}
		}

		/// <summary>
		/// Sets timeScale to 0 while the SDK hides the game and to 1 when the game returns, so any
		/// other timeScale in use beforehand is not restored.
		/// </summary>
		private static void OnHideUnity(bool isGameShown)
		{
			if (!isGameShown)
			{
				Time.timeScale = 0f;
			}
			else
			{
				Time.timeScale = 1f;
			}
		}
	}
}
