/*
 * Promotion popup base that links its child buy buttons back to itself and closes itself on exit.
 */
using UnityEngine;

public class UI_Promotion_Base : BasePopup
{

	protected override void Awake()
	{
		base.Awake();
		UI_Promotion_Button_EventHandler[] eventHandler = SelfObject.GetComponentsInChildren<UI_Promotion_Button_EventHandler>();

		if(eventHandler != null)
		{
			for (int i=0 ; i < eventHandler.Length ;++i)
			{
				// A null entry stops the loop, so buttons after it stay unlinked.
				if(eventHandler[i] == null)
				{
					return;
				}
				eventHandler[i].PromotionEventHandler = this;
			}
		}
	}



	protected override void Refresh()
	{


    }

	public void OnClickExit()
	{
		BaseManager<PopupManager>.Instance.DeletePopupPrefab( SelfObject );
	}
}
