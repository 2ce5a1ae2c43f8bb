/*
 * Serializable request and response bodies. ActionRequest and CodeRequest add an action or a code
 * to the shared appId, userId and version. RequestResponse adds ProgressEventDesc entries to the
 * status, code and message of Response.
 */
using System.Collections.Generic;

namespace FendeVio.Model
{
	[System.Serializable]
	public class Request
	{
		public string appId;
		public string userId;
		public string version;
	}
	[System.Serializable]
	public class ActionRequest : Request
	{
		public string action;
	}
	[System.Serializable]
	public class CodeRequest : Request
	{
		public string code;
	}

	[System.Serializable]
	public class Response
	{
		public string status;
		public int code;
		public string message;
	}
	[System.Serializable]
	public class RequestResponse : Response
	{
		public List<ProgressEventDesc> data;
	}
}
