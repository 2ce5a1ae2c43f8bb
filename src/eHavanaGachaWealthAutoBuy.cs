/*
 * Declares a two-valued setting, with E_OFF fixed at 0 and E_ON at 1.
 */
using UnityEngine;


internal enum eHavanaGachaWealthAutoBuy
{
	E_OFF	= 0,
	E_ON	= 1,
}
