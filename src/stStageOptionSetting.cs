/// <summary>
/// Stage type with auto skill and accel time options and a benefit type.
/// </summary>
public struct stStageOptionSetting
{
	public eStageTemplateTypeData StageType;
	public eOptionType AUTO_SKILL;
	public eOptionType ACCEL_TIME;
	
	public eGameBenefitType BENEFIT_TYPE;
}
