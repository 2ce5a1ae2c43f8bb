/// <summary>
/// Three help template properties numbered zero to two in declaration order.
/// </summary>
public enum eHelpTemplateProperty
{
	TextureName = 0,
	Tooltip_Title = 1,
	ListTooltip = 2,
}
