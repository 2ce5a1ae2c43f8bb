/*
 * Facebook profile. Login fills the text fields and pictureTex, Invite fills only facebookId, and
 * the friends query fills facebookId and name.
 */
using UnityEngine;

namespace FendeVio.Social.Model
{
	public class FacebookUser
	{
		public string facebookId;

		public string email;

		public string firstName;

		public string lastName;

		public string name;

		public string nameFormat;

		public string shortName;

		public string picture;

		public Texture2D pictureTex;
	}
}
