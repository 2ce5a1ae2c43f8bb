/*
 * Tracks the GameObjects attached to one item instance, grouped by item sub-type, and destroys
 * them when they are replaced or removed. CheckObject swaps a sub-type's set for a new one and
 * destroys only the objects absent from the new set. DeleteObject destroys and forgets one
 * sub-type, and DeleteObjectAll does the same for every sub-type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uLink;
using uZone;
using uLobby;

public class ItemClientInfo
{
	ItemInstanceInfo						m_ItemInstanceInfo;
	Dictionary<eItemSubTypeData, List<GameObject>>	m_dicAttachObject		= new Dictionary<eItemSubTypeData, List<GameObject>>();

	//--------------------------------------------------------------------------------
	public		ItemInstanceInfo						ItemInstance
	{
		get{ return m_ItemInstanceInfo; }
		set{ m_ItemInstanceInfo = value; }
	}

	//--------------------------------------------------------------------------------
	public		Dictionary<eItemSubTypeData, List<GameObject>>	DicAttachObject
	{
		get{ return m_dicAttachObject; }
	}

	//--------------------------------------------------------------------------------
	public		void						DeleteObjectAll()
	{
		foreach (KeyValuePair<eItemSubTypeData, List<GameObject>> pair in m_dicAttachObject)
		{
			if (pair.Value != null)
			{
				foreach(GameObject loadObject in pair.Value)
				{
					// Unity's null check also skips objects already destroyed elsewhere;
					// GameObject.Destroy takes effect at the end of the frame.
					if (loadObject == null)
						continue;

					GameObject.Destroy(loadObject);
				}
			}

		}

		m_dicAttachObject.Clear();
	}

	//--------------------------------------------------------------------------------
	public		void						DeleteObject(eItemSubTypeData itemSubType)
	{
		if (m_dicAttachObject.ContainsKey(itemSubType) == false)
			return;

		List<GameObject> loadObject = m_dicAttachObject[ itemSubType ];

		if (loadObject == null)
			return;

		foreach (GameObject loadData in loadObject)
		{
			if (loadData == null)
				continue;

			GameObject.Destroy(loadData);
		}

		// The entry is removed even when its list is empty, but an entry holding a null list
		// returns early above and stays in the dictionary.
		m_dicAttachObject.Remove( itemSubType );
	}

	//------------------------------------------------------------------------------
	public		void						CheckObject( eItemSubTypeData itemSubType, List<GameObject> arrayAttach )
	{
		List<GameObject> arrayObject = null;
		GameObject tempObject = null;

		if( m_dicAttachObject.ContainsKey( itemSubType ) == false )
		{
			// 생성
			arrayObject = new List<GameObject>();
		}
		else
		{
			// 있으면 가져와서 사용되지 않는 것은 버린다.
			arrayObject = m_dicAttachObject[ itemSubType ];

			if( arrayObject == null )
				arrayObject = new List<GameObject>();

			// Objects present in both lists are taken out of the old list first so the destroy
			// loop spares them. For example, old [A,B] and new [B,C] destroy only A and store
			// [B,C].
			for (int j=0; j<arrayAttach.Count; ++j)
			{
				tempObject = arrayAttach[j];

				if( arrayObject.Contains( tempObject ) == true )
					arrayObject.Remove( tempObject );
			}

			for (int j=0; j<arrayObject.Count; ++j)
			{
				GameObject.Destroy( arrayObject[j] );
			}

			arrayObject.Clear();
		}


		for (int j=0; j<arrayAttach.Count; ++j)
		{
			tempObject = arrayAttach[j];

			arrayObject.Add( tempObject );
		}

		m_dicAttachObject[ itemSubType ] = arrayObject;
	}
}
