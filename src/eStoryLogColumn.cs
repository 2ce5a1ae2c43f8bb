/// <summary>
/// Twenty-eight log columns valued 0 to 27 in declaration order, so reordering members shifts every
/// later column's value.
/// </summary>
public enum eStoryLogColumn
{
	EventDate, LogType, PlayerKey, NickName, AccLevel, HeroName, HeroLevel, GetHExp, AfterHExp, AfterHLevel,
	UseAP, AfterAP, StageGrade, StageEpisode, StageNo, Result, Star, GetGold, AfterGold, GetItem,
	GetItemCount, ItemGrade, Resurrection, UseCrystal, AfterCrystal, DetectBoss, BossLevel, Etc
}
