/*
 * Extends the timed label popup with an item icon: SetIcon ignores item id 0, and otherwise fills
 * the serialized grid with the id and shows the count.
 */
using UnityEngine;

public class UI_Flexible_Icon_LabelPopup : UI_Flexible_LabelPopup {

	[SerializeField]
	private CommonItemGrid itemeventHandler;

	public override void SetIcon(int nItemID, int nItemCount)
	{
		if(nItemID == 0)
			return;
		
		if(itemeventHandler != null)
		{			
			itemeventHandler.SetData(nItemID, true);
			itemeventHandler.SetCount(true, nItemCount);
		}
	}
}
