/*
 * Removes the popup background it sits under, on a condition chosen in the inspector. The
 * condition is the release of a press on this object, the release of the left mouse button
 * anywhere, or the release of Escape or the up arrow key. Removal goes through the parent
 * Popup_Creator_EventHandler, keyed by the background object's name.
 */
using UnityEngine;

public class Popup_Destroyer : MonoBehaviour {

	[SerializeField]
	eDestroyType		m_eDestroyType;
	
	enum eDestroyType
	{
		DESTOY_ON_CLICK = 0,
		DESTROY_ON_MOUSEUP,
		DESTROY_ON_BACKBUTTON,
	}



	void Update()
	{
		switch( m_eDestroyType )
		{
		case eDestroyType.DESTROY_ON_MOUSEUP:
			if( Input.GetMouseButtonUp(0) )
				_DestroyPopup();
			break;
		case eDestroyType.DESTROY_ON_BACKBUTTON:
			if (Input.GetKeyUp(KeyCode.Escape)
				|| Input.GetKeyUp(KeyCode.UpArrow))
				_DestroyPopup();
			break;
		}
	}
	

	void OnPress(bool isDown)
	{
		//can be expanded to other types
		switch( m_eDestroyType )
		{
		case eDestroyType.DESTOY_ON_CLICK:
			// Only the release of the press destroys the popup, not the press itself.
			if (!isDown)
			_DestroyPopup();
			break;
		}
	}

    public void DestroyPopup()
    {
        _DestroyPopup();
    }
	
	void _DestroyPopup()
	{
		//popupEvent 찾기
		Popup_Creator_EventHandler popupEvent = gameObject.GetComponentInParent<Popup_Creator_EventHandler>();
		if( popupEvent == null )
			return;


		//background 를 찾아
		Popup_Background_EventHandler popup_BG = gameObject.GetComponentInParent<Popup_Background_EventHandler>();
		if( popup_BG == null )
			return;


		//이름을 통해 popup list에서 background 를 삭제
		string		strPrefabName = popup_BG.gameObject.name;
		popupEvent.DestroyPopupBackground(strPrefabName);

	}

}
