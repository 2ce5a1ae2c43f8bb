/// <summary>
/// Ten shop view kinds valued 0 to 9, with NONE as the zero default.
/// </summary>
public enum eThai_Shop_View_Type
{
	NONE,
	SET_BANNER_SLOT,
	SET_BANNER_MILEAGE,
	SET_BANNER_TEXTURE,
	SET_SUB_TEXTURE,
	SET_SUB_SLOT,
	SET_GENERAL_SHOP,
	SET_BANNER_TEXUTRE_SLOT,
	SET_SUB_TEXTURE_SLOT,
	SET_ROULETTE
}
