/// <summary>
/// Troop tutorial kinds, with E_TROOP_TUTORIALTYPE_NONE at zero as the default value.
/// </summary>
public enum eTroopTutorialType
{
	E_TROOP_TUTORIALTYPE_NONE,
	E_TROOP_TUTORIALTYPE_JOEL_SUMMON,
	E_TROOP_TUTORIALTYPE_GO_TO_JOEL_RANKUP,
	E_TROOP_TUTORIALTYPE_TROOP_AWEAKING,
	E_TROOP_TUTORIALTYPE_TROOP_RUNE
}
