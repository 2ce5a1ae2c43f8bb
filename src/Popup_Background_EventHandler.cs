/*
 * Builds and removes the child UI components of one popup background. AttachUIComponents walks
 * m_customUIPositions and hands each type and local position to _AttachComponent. That method
 * resolves the prefab through the Popup_List_EventHandler above this object and clones it under
 * m_transformComponents; RemoveComponent destroys a clone by name. ShowDummyUI spawns a dummy UI
 * that rebuilds this background by name and keeps this handler as its source, so positions edited
 * there flow back into m_customUIPositions.
 */
using System.Collections.Generic;
using UnityEngine;



using SPStudios.SerializableDictionary;

public class Popup_Background_EventHandler : MonoBehaviour {

	#region field

	[SerializeField]
	/// <summary>
	/// ui가 붙을 위치
	/// </summary>
	private Transform				m_transformComponents;

	/// <summary>
	/// 특정 컴포넌트가 생성될 때 자연스럽게 보여지게끔 하는 dummy 컴포넌트.
	/// </summary>
	[SerializeField]
	private GameObject				m_objDummyUI;

	[Inspectionary("Component Enum", "Local Position")]
	[SerializeField]
	/// <summary>
	/// 컴포넌트가 생성될 때의 위치값 리스트
	/// </summary>
	private PopComEnumVector3Dictionary	m_customUIPositions = new PopComEnumVector3Dictionary();
	/// <summary>
	/// 생성된 컴포넌트의 리스트
	/// </summary>
	private Dictionary<string, GameObject>	m_dicPopupComponents = new Dictionary<string, GameObject>();


	#endregion

	/// <summary>
	/// Returns the field itself rather than a copy, so
	/// Popup_Creator_EventHandler.ResetComponentPositions writes straight into this background's
	/// positions.
	/// </summary>
	public PopComEnumVector3Dictionary GetCustomUIPositions()
	{
		return m_customUIPositions;
	}

	/// <summary>
	/// dummy UI 생성
	/// </summary>
	public void ShowDummyUI()
	{
        if (m_objDummyUI == null)
			return;

		///////////////////////////
		// CurrentUICamera OFF
		///////////////////////////
		UICamera currentUICamera = gameObject.GetComponentInParent<UICamera>();
		if( currentUICamera != null )
			currentUICamera.gameObject.SetActive(false);

		///////////////////////////
		// dummy UI create
		///////////////////////////
		GameObject dummyUIInstance = null;
		dummyUIInstance = Instantiate(m_objDummyUI);
		if( dummyUIInstance == null )
			return;

		Popup_Creator_EventHandler popupEvent = dummyUIInstance.GetComponent<Popup_Creator_EventHandler>();
		if( popupEvent == null )
			return;


		// The background is looked up by this object's name, so the name must equal a background
		// prefab name in the dummy's Popup_List_EventHandler; ResetComponentPositions writes
		// through the back-reference set on the next line.
		popupEvent.CreatePopBackground(gameObject.name);
		popupEvent.ORIGINAL_BACKGROUND = this;
	}

	public void AttachUIComponents()
	{
		if( m_dicPopupComponents == null )
			return;

		if( m_transformComponents == null )
			return;

		foreach( KeyValuePair<Pop_Component_Types, Vector3> enumVector in m_customUIPositions )
		{
			Pop_Component_Types		componentType = Pop_Component_Types.Testing_Prefab_1;
			componentType = enumVector.Key;

			Vector3					v3LocalPos = enumVector.Value;
			_AttachComponent(componentType, v3LocalPos);
		}
	}

	public void _AttachComponent(Pop_Component_Types componentType, Vector3 localPos)
	{
		Popup_List_EventHandler popupListEvent = gameObject.GetComponentInParent<Popup_List_EventHandler>();
		if( popupListEvent == null )
			return;

		GameObject componentPrefab = popupListEvent.GetComponentPrefab(componentType);
		if( componentPrefab == null )
			return;

		GameObject objCloned = BaseManager<UIManager>.Instance.AttachUI(m_transformComponents, componentPrefab, ref m_dicPopupComponents, componentPrefab.name);
		// Applied to the clone after AttachUI returns, which places it at the configured local
		// position relative to its parent.
		objCloned.transform.localPosition = localPos;
    }

    public void RemoveComponent(string strName)
	{
		GameObject removed = null;
		// An unknown name is ignored; the entry is removed after Destroy so the dictionary keeps
		// no destroyed object.
		if( m_dicPopupComponents.TryGetValue(strName, out removed) )
		{
			Destroy(removed);
			m_dicPopupComponents.Remove(strName);
		}
	}


	public Popup_IndexPosition GetIndexPosition(int nIndex)
	{
		// GetComponentsInChildren searches this object and its active children. The loop returns
		// the first match, so a duplicate INDEX later in the array is never returned, and null
		// means no match.
		Popup_IndexPosition[] result = gameObject.GetComponentsInChildren<Popup_IndexPosition>();
		if( result == null )
			return null;

		for( int i = 0; i < result.Length; i++ )
		{
			if( result[i].INDEX == nIndex )
				return result[i];
		}

		return null;
	}

}
