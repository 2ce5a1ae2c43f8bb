/*
 * JSON model of one friend entry, holding only id and name.
 */
using System;
using UnityEngine;

namespace FendeVio.Social.Model
{
	[Serializable]
	public class FacebookGetFriendsUser
	{
		public string id;

		public string name;
	}
}
