/// <summary>
/// There are only two members, 0 and 1, so the default is the float curve.
/// </summary>
public enum eTrailMaterialPropertyType
{
	E_TRAIL_MAT_PROPERTY_FLOAT_CURVE,
	E_TRAIL_MAT_PROPERTY_COLOR_GRADIENT
}
