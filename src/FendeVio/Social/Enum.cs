/*
 * Nested enums for social features: a shared result status and process markers for Google and
 * Facebook flows, each with Default as its first value.
 */
namespace FendeVio.Social
{
	public class Enum
	{
		public enum Status {

			Default,

			Success,
			Error,
			Canceled,
		}
		public enum GoogleProcess {

			Default,

			LoginFinished,
			LinkFinished,
		}

		public enum FacebookProcess {

			Default,

			LoginStep,
			LoginFinished,
			LinkFinished,
			ShareFinished,
			AppRequestFinished,
			GetFriendsPlayingThisGameFinished,
		}

	}
}
