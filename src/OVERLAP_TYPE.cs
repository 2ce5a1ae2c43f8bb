/// <summary>
/// Whether a shop item may be bought while one of the same kind is still held; numbered as
/// eShopTemplateOverlapType (ShopInstance casts the template's value to it).
/// </summary>
public enum OVERLAP_TYPE
{
	FORBID = 0,
	ALLOW = 1,
}
