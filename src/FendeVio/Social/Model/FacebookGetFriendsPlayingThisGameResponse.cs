/*
 * Friends-query result: the listed friends with id and name, plus the summary total.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FendeVio.Social.Model
{
	public class FacebookGetFriendsPlayingThisGameResponse : FacebookResponse
	{
		public List<FacebookUser> facebookUsers;

		public int totalFriends;
	}
}
