/*
 * Google login result; process marks that the sign-in continuation has finished.
 */
using System;

namespace FendeVio.Social.Model
{
	public class GoogleLoginResponse
	{
		public GoogleUser googleUser;

		public Enum.Status status;

		public string error;

		public string message;

		public string rawResult;

		public Enum.GoogleProcess process;
	}
}
