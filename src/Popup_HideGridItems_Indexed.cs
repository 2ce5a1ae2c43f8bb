/*
 * Shows only the Popup_PassiveToolTip_Node whose 1-based position equals the base information's
 * INDEX; for example, INDEX 2 keeps skills[1] and hides the rest, and INDEX 0 hides every found
 * node.
 */
using UnityEngine;

public class Popup_HideGridItems_Indexed : iPopupSystem {

	public override void UpdateComponent()
	{
		Popup_PassiveToolTip_Node[]	skills = gameObject.GetComponentsInChildren<Popup_PassiveToolTip_Node>();
		if( skills == null )
			return;

		Popup_BaseInformation	baseInfo = GetBaseInfo();
		if( baseInfo == null )
			return;

		for( int i = 0; i < skills.Length; i++ )
		{
			if (i + 1 != baseInfo.INDEX )
				skills[i].gameObject.SetActive(false);
			else
				skills[i].gameObject.SetActive(true);
		}
	}

}
