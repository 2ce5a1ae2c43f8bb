/*
 * Selection flag paired with the item detail popup type.
 */
using UnityEngine;

public struct stSelectedinfo
{
	public bool bSelect;

	public eItemDetailPopupType popuptype;
}
