/*
 * JSON model of the friends summary; total_count matches the JSON key.
 */
using System;
using UnityEngine;

namespace FendeVio.Social.Model
{
	[Serializable]
	public class FacebookGetFriendsSummary
	{
		public int total_count;
	}
}
