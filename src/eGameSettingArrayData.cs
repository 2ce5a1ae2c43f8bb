/// <summary>
/// Only index 0 is defined.
/// </summary>
public enum eGameSettingArrayData
{
	ITEM_SUBTYPE = 0 // 무기 서브타입 MELEE, RANGE 등(변경하시려면 매니저에 가셔서변경해 주세요)
}
