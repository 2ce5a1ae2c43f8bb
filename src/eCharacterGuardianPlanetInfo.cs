/// <summary>
/// Two implicit keys, ICON 0 and NAME 1, for planet info lookup.
/// </summary>
public enum eCharacterGuardianPlanetInfo
{		
	ICON,
	NAME,
}
