/*
 * JSON model for the before and after paging cursors.
 */
using System;
using UnityEngine;

namespace FendeVio.Social.Model
{
	[Serializable]
	public class FacebookGetFriendsPagingCursor
	{
		public string before;

		public string after;
	}
}
