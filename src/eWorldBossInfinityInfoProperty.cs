/// <summary>
/// World boss infinity info properties: grade at zero, grade tooltip at one.
/// </summary>
public enum eWorldBossInfinityInfoProperty
{
	WORLD_BOSS_GRADE,
	GRADE_TOOLTIP
}
