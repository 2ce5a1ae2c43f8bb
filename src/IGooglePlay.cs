/// <summary>
/// The market's game service (sign-in and achievements) a publisher hands out as GooglePlayGame;
/// NoneGooglePlay answers every call with DISABLED.
/// </summary>
public interface IGooglePlay
{
	bool IsLoggedIn();
	void LoginGooglePlay(PublisherCB cbMethod = null);
	void LogoutGooglePlay(PublisherCB cbMethod = null);
	void UnlockAchieve(string achieveID, PublisherCB cbMethod = null);
	void RevealAchieve(string achieveID, PublisherCB cbMethod = null);
	void IncreaseAchieveStep(string achieveID, int numSteps, PublisherCB cbMethod = null);
	void SetAchieveStep(string achieveID, int numSteps, PublisherCB cbMethod = null);
	void ShowAchieveView(PublisherCB cbMethod = null);
}
