/*
 * JSON model for the paging block of the friends reply.
 */
using System;
using UnityEngine;

namespace FendeVio.Social.Model
{
	[Serializable]
	public class FacebookGetFriendsPaging
	{
		public FacebookGetFriendsPagingCursor cursors;
	}
}
