/*
 * On an NGUI press event, finds the Popup_UIComponent_EventHandler on this object or, failing
 * that, on a parent. It then asks the nearest parent Popup_Background_EventHandler to destroy the
 * component registered under that handler's name, and does nothing if any piece is missing.
 */
using UnityEngine;

public class Popup_ComponentRemover : MonoBehaviour {

	void OnPress(bool isDown)
	{
		_OnRemove();
	}


	void _OnRemove()
	{
		Popup_Background_EventHandler popupBackgroundEvent = gameObject.GetComponentInParent<Popup_Background_EventHandler>();
		if( popupBackgroundEvent == null )
			return;

		Popup_UIComponent_EventHandler		component = gameObject.GetComponent<Popup_UIComponent_EventHandler>();
		if( component == null )
			component = gameObject.GetComponentInParent<Popup_UIComponent_EventHandler>();
		if( component == null )
			return;

		string		strName = component.GetName();
		popupBackgroundEvent.RemoveComponent(strName);
	}
	

}
