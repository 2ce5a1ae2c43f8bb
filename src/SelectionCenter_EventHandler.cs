/*
 * Holds one character instance data reference, readable and writable through TROOP_INSTANCE_DATA.
 */
using UnityEngine;

public class SelectionCenter_EventHandler : MonoBehaviour
{
	private CharacterInstanceData m_troopInstanceData = null;
	public CharacterInstanceData TROOP_INSTANCE_DATA { get{ return m_troopInstanceData; } set{ m_troopInstanceData = value; } }
}
