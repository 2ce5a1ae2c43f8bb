/*
 * Login result that carries the profile and the square 128-pixel picture.
 */
using UnityEngine;

namespace FendeVio.Social.Model
{
	public class FacebookLoginResponse : FacebookResponse
	{
		public FacebookUser facebookUser;
	}
}
