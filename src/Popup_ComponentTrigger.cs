/*
 * When pressed, attaches one configured component type at a configured local position to the
 * nearest parent popup background; only BY_CLICK triggers are handled, and other trigger types do
 * nothing.
 */
using UnityEngine;

public class Popup_ComponentTrigger : MonoBehaviour {

	[SerializeField]
	Pop_Component_Types m_eComponentTypes = Pop_Component_Types.Testing_Prefab_3;
	[SerializeField]
	ePopupTriggerType m_ePopupTriggerType = ePopupTriggerType.BY_CLICK;
    [SerializeField]
    Vector3				m_vecLocalPos = new Vector3(0, 0, 0);
	
	
	void OnPress(bool isDown)
	{
		switch( m_ePopupTriggerType )
		{
		case ePopupTriggerType.BY_CLICK:
			_OnShow();
			break;
		}
	}


	void _OnShow()
	{
		Popup_Background_EventHandler bgEvent = gameObject.GetComponentInParent<Popup_Background_EventHandler>();
		if( bgEvent == null )
			return;

		// attachComponent
		bgEvent._AttachComponent(m_eComponentTypes, m_vecLocalPos);
	}

}
