/// <summary>
/// Five tabs numbered from E_LOSE_TAP_TYPE_EQUIP at 0 through E_LOSE_TAP_TYPE_MASTER at 4.
/// </summary>
public enum eLoseTapType
{
    E_LOSE_TAP_TYPE_EQUIP = 0,
    E_LOSE_TAP_TYPE_GACHA,
    E_LOSE_TAP_TYPE_ITEM,
    E_LOSE_TAP_TYPE_SKILL,
    E_LOSE_TAP_TYPE_MASTER,
}
