/*
 * Gives other code access to the world map and lobby scene data objects through a static instance,
 * which Awake sets, so the most recently awakened copy is the one reached.
 */
using UnityEngine;

public class Lobby_SerialObject : MonoBehaviour
{
	public static Lobby_SerialObject instance = null;

	[SerializeField] private GameObject m_WorldMapObject;

	// SceneObject
	private GameObject m_LobbySceneData;

	// Property
	public GameObject WORLDMAP_OBJECT { get { return m_WorldMapObject; } set { m_WorldMapObject = value; } }
	public GameObject LOBBY_SCENE_DATA { get { return m_LobbySceneData; } set { m_LobbySceneData = value; } }


	private void Awake()
	{
		instance = this;
	}
}
