/*
 * Google profile fields copied from the signed-in user.
 */
namespace FendeVio.Social.Model
{
	public class GoogleUser
	{
		public string googleId;

		public string email;

		public string displayName;

		public string givenName;

		public string familyName;
	}
}
