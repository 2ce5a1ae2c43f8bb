/// <summary>
/// Prefab name, UI name, open condition string and an integer USE value.
/// </summary>
public struct stPromotionData
{
	public string	LOAD_PREFAB_NAME;
	public string	OPEN_UI_NAME;
	public string	OPEN_CONDITION;
	public int		USE;
}
