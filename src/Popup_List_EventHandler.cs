/*
 * Holds the inspector lists of background and component prefabs and finds one by exact name,
 * returning the first match, or null when the list is unassigned or nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_List_EventHandler : MonoBehaviour
{
	#region Field
	[SerializeField]
	//prefab on bg
	private List<GameObject>		m_listBackgroundPrefabs;
	[SerializeField]
	//prefab on background
	private List<GameObject>		m_listComponentPrefabs;
	#endregion


	#region Function
	public GameObject GetBackgroundPrefab(string strPrefabName)
	{
		if( m_listBackgroundPrefabs == null )
			return null;

		foreach( GameObject backgroundPrefab in m_listBackgroundPrefabs )
		{
			if( backgroundPrefab.name == strPrefabName )
			{
				return backgroundPrefab;
			}
		}

		return null;
	}

	public GameObject GetComponentPrefab(Pop_Component_Types ePopComponentType)
	{
		if( m_listComponentPrefabs == null )
			return null;

		foreach( GameObject componentPrefab in m_listComponentPrefabs )
		{

			// Matches by enum name: Pop_Component_Types.Testing_Prefab_3 selects the prefab named
			// "Testing_Prefab_3", so renaming either side breaks the lookup.
			if( componentPrefab.name == ePopComponentType.ToString() )
			{
				return componentPrefab;
			}
		}

		return null;
	}
	#endregion


}
