/*
 * Common fields of Facebook results; process is the counter the coroutines poll.
 */
using System;
using UnityEngine;

namespace FendeVio.Social.Model
{
	public class FacebookResponse
	{
		public Enum.Status status;

		public string error;

		public string message;

		public string rawResult;

		public Enum.FacebookProcess process;
	}
}
