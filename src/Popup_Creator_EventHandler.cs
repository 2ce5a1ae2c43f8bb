/*
 * Serves the dummy UI spawned by Popup_Background_EventHandler.ShowDummyUI. CreatePopBackground
 * clones a background prefab chosen by name under m_transformPopupComponents, records it in
 * m_dicPopupBackgrounds and lets the clone attach its own components. DestroyPopupBackground
 * destroys such a clone by key. ResetComponentPositions copies the clones' current component
 * positions back into the original background that ShowDummyUI stored through ORIGINAL_BACKGROUND.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_Creator_EventHandler : iPopupSystem {

	#region Field
	[SerializeField]
	private Transform		m_transformPopupComponents;

	private Popup_Background_EventHandler		m_originalBackgroundEvent;
	// background 를 찾기 위한 리스트
	private Dictionary<string, GameObject>		m_dicPopupBackgrounds = new Dictionary<string, GameObject>();


	#endregion


	#region Property

	public Popup_Background_EventHandler ORIGINAL_BACKGROUND
	{
		set { m_originalBackgroundEvent = value; }
	}

	#endregion


	#region Function


	public void DestroyPopupBackground(string strPrefabName)
	{
		GameObject removed = null;
		if( m_dicPopupBackgrounds.TryGetValue(strPrefabName, out removed) )
		{
			Destroy(removed);
			m_dicPopupBackgrounds.Remove(strPrefabName);
		}
	}


	public override void UpdateComponent()
	{
		// Forwards the refresh to every active DynamicInfo_EventHandler on this object and below
		// it.
		DynamicInfo_EventHandler[]		items = gameObject.GetComponentsInChildren<DynamicInfo_EventHandler>();
		if( items == null )
			return;

		foreach( DynamicInfo_EventHandler item in items )
			item.UpdateComponent();
	}


	public void CreatePopBackground(string strPrefabName)
	{
		Popup_List_EventHandler popupList = gameObject.GetComponent<Popup_List_EventHandler>();
		if( popupList == null )
			return;

		GameObject pBackgroundPrefab = null;
		pBackgroundPrefab = popupList.GetBackgroundPrefab(strPrefabName);
		if( pBackgroundPrefab == null )
			return;

		// ui 붙이기
		GameObject	objCloned = BaseManager<UIManager>.Instance.AttachUI(m_transformPopupComponents, pBackgroundPrefab, ref m_dicPopupBackgrounds, strPrefabName + "(Clone)");


		Popup_Background_EventHandler popupBG = objCloned.GetComponent<Popup_Background_EventHandler>();
		if( popupBG == null )
			return;
		popupBG.AttachUIComponents();
	}

	public void ResetComponentPositions()
	{
		if( m_originalBackgroundEvent == null )
			return;

		Popup_UIComponent_EventHandler[]		components = m_transformPopupComponents.GetComponentsInChildren<Popup_UIComponent_EventHandler>();
		if( components == null )
			return;

		foreach( Popup_UIComponent_EventHandler component in components )
		{
			Vector3			changedV3 = component.gameObject.transform.localPosition;
			Vector3			oldV3 = new Vector3(0, 0, 0);

			var PopComPositions = m_originalBackgroundEvent.GetCustomUIPositions();
			// Only types already in the original map are updated, so no new entries are added. For
			// example, a Testing_Prefab_1 component dragged to (10, 20, 0) stores (10, 20, 0),
			// which the next AttachUIComponents uses.
			if (PopComPositions.TryGetValue(component.COMPONENT_TYPE, out oldV3))
			{
				PopComPositions[component.COMPONENT_TYPE] = changedV3;
			}
		}
	}

	#endregion



}
