/// <summary>
/// Skill control kinds used by tutorials: none, touch, drag or E_TYPE_HAVANA, numbered zero to
/// three.
/// </summary>
public enum eTutorialSkillControllType
{
	E_TYPE_NONE,
	E_TYPE_TOUCH,
	E_TYPE_DRAG,
	E_TYPE_HAVANA
}
