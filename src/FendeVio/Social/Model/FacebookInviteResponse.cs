/*
 * Invite result: the request ID and the recipients, each with only facebookId.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FendeVio.Social.Model
{
	public class FacebookInviteResponse : FacebookResponse
	{
		public string requestId;

		public List<FacebookUser> facebookUsers;
	}
}
