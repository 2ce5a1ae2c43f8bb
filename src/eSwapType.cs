/// <summary>
/// Three swap kinds, none at 0, sequence at 1 and random at 2.
/// </summary>
public enum eSwapType
{
	E_SWAP_TYPE_NONE,
	E_SWAP_TYPE_SEQUENCE,
	E_SWAP_TYPE_RANDOM
}
