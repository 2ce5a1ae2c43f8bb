/*
 * Moves this object onto the world position of the Popup_IndexPosition whose INDEX equals m_nIndex
 * under the nearest parent background; nothing moves if either is missing.
 */
using UnityEngine;

public class Popup_PositionByIndex : iPopupSystem {

	[SerializeField]
	int		m_nIndex = 0;


	public override void UpdateComponent()
	{
		//bgEvent 찾기
		Popup_Background_EventHandler popupBGEvent = gameObject.GetComponentInParent<Popup_Background_EventHandler>();
		if( popupBGEvent == null )
			return;

		//조건에 맞는 포지션 트랜스폼 찾기
		Popup_IndexPosition indexPosition = popupBGEvent.GetIndexPosition(m_nIndex);
		if( indexPosition == null )
			return;

		//같은 위치로 옮기기
		gameObject.transform.position = indexPosition.gameObject.transform.position;
	}

}
