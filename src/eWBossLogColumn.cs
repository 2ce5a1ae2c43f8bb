/// <summary>
/// World boss log columns in order, numbered zero to seventeen from EventDate to Etc.
/// </summary>
public enum eWBossLogColumn
{
	EventDate,
	LogType,
	PlayerKey,
	NickName,
	AccLevel,
	HeroName,
	HeroLevel,
	TryNo,
	Stage,
	BossName,
	Wave,
	RemainBossHP,
	GetGold,
	AfterGold,
	GetItem,
	GetItemCount,
	ItemGrade,
	Etc
}
