/*
 * Serializable progress state, with a boolean status for each tab and, for each described object,
 * its type, status and text, each keyed by id.
 */
using System.Collections.Generic;

namespace FendeVio.Model
{
	[System.Serializable]
	public class Progress
	{
		public List<ProgressEventTab> tab;
		public List<ProgressEventDesc> desc;
	}
	[System.Serializable]
	public class ProgressEventTab
	{
		public string id;
		public bool status;
	}
	[System.Serializable]
	public class ProgressEventDesc
	{
		public string id;
		public string objectType;
		public string status;
		public string text;
	}
}
