/// <summary>
/// Item kinds for tutorial item creation; MAX equals three, the number of kinds before it.
/// </summary>
public enum eTutorialCreateItemInfoDataType
{
	ETC,
	EQUIP,
	ITEM_PACKAGE,
	MAX
}
