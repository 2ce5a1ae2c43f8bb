/// <summary>
/// The float curve is 0, so it is the type's default value; NONE (2) changes no material property.
/// </summary>
public enum eTrailMaterialPropertyType
{
	E_TRAIL_MAT_PROPERTY_FLOAT_CURVE,
	E_TRAIL_MAT_PROPERTY_COLOR_GRADIENT,
	E_TRAIL_MAT_PROPERTY_NONE
}
