/*
 * Uses an int base; NONE 0, ALL 1, then HEAD, BODY, BOOTS, WEAPON as 2 to 5.
 */
using UnityEngine;

public enum eMainCharacterCostumeViewType : int
{
	E_MAIN_COSTUME_NONE	= 0,
	E_MAIN_COSTUME_ALL,
	E_MAIN_COSTUME_HEAD,
	E_MAIN_COSTUME_BODY,
	E_MAIN_COSTUME_BOOTS,
	E_MAIN_COSTUME_WEAPON,
}
