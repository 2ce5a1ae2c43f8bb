/*
 * JSON model of the whole /me/friends reply, which JsonUtility fills by field name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FendeVio.Social.Model
{
	[Serializable]
	public class FacebookGetFriendsRequestResponse
	{
		public List<FacebookGetFriendsUser> data;

		public FacebookGetFriendsPaging paging;

		public FacebookGetFriendsSummary summary;
	}
}
