/*
 * Sets up a troop model in the lobby. Awake reparents the model under the lobby trigger's master
 * position, disables the model's own camera and spawns a shadow. It then switches the lobby master
 * camera to either the default view or a custom trigger. TROOP_CHARACTER lazily finds the HaObject
 * child and moves the shadow onto it.
 */
using UnityEngine;

public class TroopView_EventHandler : CacheObject {

	[SerializeField] GameObject m_TroopCameraTrigger;
	[SerializeField] bool m_bCameraTriggerApplay = false;
	private GameObject m_TroopCharacter;


	private GameObject m_ShadowObject;
	public GameObject TROOP_CHARACTER
	{
		get 
		{ 
			// On the first successful lookup the shadow is moved under the character. The field is
			// set first, so the nested TROOP_CHARACTER read returns immediately instead of
			// searching again.
			if(m_TroopCharacter == null)
			{
				HaObject haObject = SelfTransform.GetComponentInChildren<HaObject>();
				if( haObject != null)
				{
					m_TroopCharacter = haObject.SelfObject;
					if(m_ShadowObject != null)
					{
						m_ShadowObject.transform.SetParent( TROOP_CHARACTER.transform );
					}
				}
			}
			return m_TroopCharacter; 
		}
		set
		{
			m_TroopCharacter = value;
		}
	}

    void Awake()
    {
		// The lobby trigger is dereferenced here before the null check further down, so it must
		// already exist when Awake runs.
		Transform trsMasterPosition = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.MASTER_POSITION;
		// Passing false keeps the local pose, so the model snaps to the master position.
		SelfTransform.SetParent(trsMasterPosition , false );

		Camera camChar = SelfTransform.GetComponentInChildren<Camera> ();
		if (camChar != null ) 
		{
			camChar.gameObject.SetActive(false);
		}

		// Shadow
		m_ShadowObject = GameObject.Instantiate<GameObject>( LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.SHADOW_PREFAB);
		if( m_ShadowObject != null )
		{
			HavanaGlobal.ReAllocShader( m_ShadowObject );
			// The shadow is first parented to this object, so it stays attached even when no
			// character is found yet.
			m_ShadowObject.transform.SetParent( SelfTransform ,false);
			if( TROOP_CHARACTER != null)
			{
				m_ShadowObject.transform.SetParent( TROOP_CHARACTER.transform );
			}
		}

		eLobbyMasterCameType eCameType = eLobbyMasterCameType.E_LOBBY_MASTER_DEFAULT_CAM;
		bool bChangeSkybox = false;
		// The custom camera, along with a skybox change, is used only when the flag is set and a
		// trigger is assigned.
		if( m_bCameraTriggerApplay && m_TroopCameraTrigger != null)
		{
			eCameType = eLobbyMasterCameType.E_LOBBY_MASTER_CUSTOM_CAM;
			bChangeSkybox = true;
		}

		if( LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER != null)
		{
			LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.ChangeMasterDetailCamera( eCameType , bChangeSkybox , m_TroopCameraTrigger );
		}
    }

	public void ChangeCharacterCamera()
	{
		if( CameraController.Instance != null)
		{
			Vector3 TgPosition = CameraController.Instance.CameraTransform.position;
			// Flattening the target's height to this object's height limits LookAt to a turn
			// around the vertical axis.
			TgPosition.y = SelfTransform.position.y;
			SelfTransform.LookAt(TgPosition);
		}
	}
}
