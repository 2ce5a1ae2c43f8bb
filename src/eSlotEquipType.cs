/// <summary>
/// Two slot states: NONE_EQUIP = 0 and EQUIP = 1.
/// </summary>
public enum eSlotEquipType
{
    NONE_EQUIP,
    EQUIP
}
