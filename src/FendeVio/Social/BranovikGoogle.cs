/*
 * Wraps the Google Sign-In plugin for Unity. Initialize stores a sign-in configuration once. Login
 * runs as a coroutine: it starts sign-in, lets the task continuation fill a GoogleLoginResponse,
 * and polls each frame until the continuation marks process finished before calling the caller
 * back. Logout signs the default instance out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Google;
using UnityEngine;
using FendeVio.Social.Model;

namespace FendeVio.Social
{
	public class BranovikGoogle : MonoBehaviour
	{
		/// <summary>
		/// Any configuration already set is kept, so a later call with a different webClientId has
		/// no effect.
		/// </summary>
		public static void Initialize(string webClientId)
		{
			if (GoogleSignIn.Configuration == null)
			{
				GoogleSignIn.Configuration = BranovikGoogle.GetConfiguration(webClientId);
			}
		}

		public static IEnumerator Login(string webClientId, Action<GoogleLoginResponse> callback)
		{
			GoogleLoginResponse result = new GoogleLoginResponse();
			GoogleSignIn.DefaultInstance.SignIn().ContinueWith(delegate(Task<GoogleSignInUser> loginResult)
			{
				if (loginResult.IsFaulted)
				{
					using (IEnumerator<Exception> enumerator = loginResult.Exception.InnerExceptions.GetEnumerator())
					{
						if (enumerator.MoveNext())
						{
							// Only the first inner exception is reported, read as a
							// SignInException to get its Status.
							GoogleSignIn.SignInException ex = (GoogleSignIn.SignInException)enumerator.Current;
							result.error = string.Concat(new object[]
							{
								"Got Error: ",
								ex.Status,
								" ",
								ex.Message
							});
						}
						else
						{
							result.error = "Got Unexpected Exception?!?" + loginResult.Exception;
						}
						result.status = Enum.Status.Error;
					}
				}
				else if (loginResult.IsCanceled)
				{
					result.message = "Google Signin canceled";
					result.status = Enum.Status.Canceled;
				}
				else
				{
					// Copies the profile fields from the signed-in user.
					result.googleUser = new GoogleUser
					{
						googleId = loginResult.Result.UserId,
						email = loginResult.Result.Email,
						displayName = loginResult.Result.DisplayName,
						givenName = loginResult.Result.GivenName,
						familyName = loginResult.Result.FamilyName
					};
					result.status = Enum.Status.Success;
				}
				result.process = Enum.GoogleProcess.LoginFinished;
			});
			// process starts at 0, the enum default, and only the continuation changes it.
			while ((int)result.process < 1)
			{
				yield return new WaitForEndOfFrame();
			}
			callback(result);
			yield break;
		}

		public static void Logout()
		{
			GoogleSignIn.DefaultInstance.SignOut();
		}

		private static GoogleSignInConfiguration GetConfiguration(string webClientId)
		{
			// Requests an ID token and the email address, with game sign-in turned off.
			return new GoogleSignInConfiguration
			{
				WebClientId = webClientId,
				UseGameSignIn = false,
				RequestIdToken = true,
				RequestEmail = true
			};
		}
	}
}
