/// <summary>
/// Five instance states numbered zero to four, with NONE as the default zero.
/// </summary>
public enum eItemInstanceState
{
	E_ITEM_INSTANCE_STATE_NONE = 0,
	E_ITEM_INSTANCE_STATE_EQUIP = 1,
	E_ITEM_INSTANCE_STATE_EXP = 2,
	E_ITEM_INSTANCE_STATE_ACCOUNT_EXP = 3,
	E_ITEM_INSTANCE_STATE_CHARACTER = 4,
}
