/// <summary>
/// Six popup kinds valued 0 to 5, with NONE as the zero default.
/// </summary>
public enum eSummonPopupType
{
	NONE,
	GACHA_SUMMON_MASTER,
	GACHA_SUMMON_STONE,
	TROOP_SUMMON,
	TROOP_RANKUP,
	TROOP_AWAKENING
}
