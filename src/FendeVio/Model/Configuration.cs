/*
 * Serializable root settings: app credentials, version, language and api string, plus content data
 * and progress.
 */
namespace FendeVio.Model
{
	[System.Serializable]
	public class Configuration
	{
		public string appId;
		public string appCode;
		public string version;
		public string language;
		public string api;
		public Data data;
		public Progress progress;
	}
}
