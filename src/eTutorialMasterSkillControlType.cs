/// <summary>
/// Master-skill control kinds used by tutorials; E_TYPE_NONE is zero, the default value.
/// </summary>
public enum eTutorialMasterSkillControlType
{
	E_TYPE_NONE,
	E_TYPE_AUTO_SKILL_OPEN,
	E_TYPE_SOCIAL_TOUCH,
	E_TYPE_SOCIAL_DRAG
}
