/*
 * Holds a voice group name and lists of player and enemy actor names. Both getters replace a null
 * serialized list with an empty one, so they never return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovieActorSet : MonoBehaviour
{
	public string VoiceGroupName;

	[SerializeField]
	private List<string> m_PlayerActors = new List<string>();
	public List<string> PlayerActors
	{
		get
		{
			if (m_PlayerActors == null)
			{
				m_PlayerActors = new List<string>();
			}

			return m_PlayerActors;
		}
	}

	[SerializeField]
	private List<string> m_EnemyActors = new List<string>();
	public List<string> EnemyActors
	{
		get
		{
			if (m_EnemyActors == null)
			{
				m_EnemyActors = new List<string>();
			}

			return m_EnemyActors;
		}
	}
}
