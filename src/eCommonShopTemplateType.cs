/// <summary>
/// Two implicit kinds, template ID 0 and group ID 1, for shop entries.
/// </summary>
public enum eCommonShopTemplateType
{
	E_ITEM_TEMPLATE_ID,
	E_ITEM_GROUP_ID,
}
