/// <summary>
/// Tutorial kinds; E_TUTORIAL_NONE is zero, so it is the default value.
/// </summary>
public enum eTutorialType
{
	E_TUTORIAL_NONE,
	E_TUTORIAL_BATTLE_ZONE,
	E_TUTORIAL_MASTER_GACHA,
	E_TUTORIAL_SKILL_SHOP
}
