#region Enums.
// 게임로그 구분.
public enum eGameLogType
{
	/// <summary>
	/// These values are both the base for the log type codes (value × 100 + sub-type) and the keys
	/// of the per-type buffers. Changing one changes every code already stored under it.
	/// </summary>
	ConnectLog = 100,			// 접속로그.
	GoodsLog = 1300,			// 재화로그
	ItemLog = 1400,				// 아이템로그.
	EnchantLog = 1500,			// 강화로그.
	HeroLog = 1600,				// 영웅 스킬로그.
	MasterLog = 1700,			// 마스터 로그.
	StoryLog = 1800,			// 스토리 로그.
	ChallengeLog = 1900,		// 도전(일일) 로그.
	ArenaLog = 11901,			// 아레나 로그.
	RaidLog = 2000,				// 레이드 로그.
	WBossLog = 11002,			// 월드보스 로그
	QuestLog = 2100,			// 퀘스트 로그.
	MailLog = 2200,				// 우편 로그.
	SocialLog = 2300,			// 소셜 로그.
	BillingLog = 2400,			// 결재 로그.
};
#endregion
