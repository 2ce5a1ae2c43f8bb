/*
 * Spawns the lobby's camera rig and turns a character to face it. Awake stores this instance in a
 * static field, spawns the default camera and hands the scene's guild flag to the guild manager;
 * OnDestroy spawns the default camera again. ChangeDetailCamera follows the same steps with the
 * second prefab and the rotator under the detail position.
 */
using UnityEngine;

public class UI_Lobby_Stage_EventHandler : CacheObject
{
    /// <summary>
    /// Each Awake overwrites this with the newest instance.
    /// </summary>
    private static UI_Lobby_Stage_EventHandler s_Instance = null;

    [SerializeField] private GameObject m_triggerOriginalCamera = null;
    [SerializeField] private GameObject m_triggerKeiCamera = null;

    [SerializeField] private GameObject m_TriggerIreneCamera = null;    
    [SerializeField] private GameObject m_triggerLeahCamera = null;
    [SerializeField] private Transform m_CharacterViewTransform = null;
    [SerializeField] private GameObject m_ObjectKei = null;
    [SerializeField] private Transform m_DetailPos = null;
    [SerializeField] private GuildFlag m_MyGuildFlag = null;

    private void Awake()
    {
        s_Instance = this;
        // 초기 카메라를 세팅해준다.
        ChangeDefaultCamera();

        if(m_MyGuildFlag != null)
            ClientGuildManager.Instance.MyGuildFlag = m_MyGuildFlag;
    }

    private void OnDestroy()
    {
        if (this == null)
            return;
        ChangeDefaultCamera();
    }

    public void ChangeDefaultCamera()
    {
        // Fog is switched off before the default camera is spawned.
        if (CameraController.Instance != null)
            CameraController.Instance.FOG_ENABLE = false;

        if (m_triggerOriginalCamera != null)
        {
        
            GameObject triggerOriginalCameraIns = (GameObject)GameObject.Instantiate(m_triggerOriginalCamera);
            if (triggerOriginalCameraIns != null)
            {
                // Passing false keeps the prefab's local offset, so the camera is placed relative
                // to the character view transform.
                triggerOriginalCameraIns.transform.SetParent(m_CharacterViewTransform, false);
            }

            if (m_ObjectKei != null)
            {
                CharacterRotator kei_obj_rotator = m_ObjectKei.GetComponentInChildren<CharacterRotator>();
                if (kei_obj_rotator != null)
                {
                    Vector3 vLookAt = triggerOriginalCameraIns.transform.position;
                    // Copying the rotator's own height into the target keeps the turn horizontal:
                    // a camera at (2, 5, 3) and a rotator at height 0 give a target of (2, 0, 3).
                    vLookAt.y = kei_obj_rotator.transform.position.y;
                    kei_obj_rotator.SetLookAt(vLookAt);
                }
            }
        }
    }

    public void ChangeDetailCamera()
    {
        if (m_triggerKeiCamera != null)
        {
            GameObject triggerOriginalCameraIns = (GameObject)GameObject.Instantiate(m_triggerKeiCamera);
            if (triggerOriginalCameraIns != null)
            {
                triggerOriginalCameraIns.transform.SetParent(m_CharacterViewTransform, false);
            }

            if (m_DetailPos != null)
            {
                // The rotator is searched for under the detail position rather than under the Kei
                // object.
                CharacterRotator kei_obj_rotator = m_DetailPos.gameObject.GetComponentInChildren<CharacterRotator>();
                if (kei_obj_rotator != null)
                {
                    Vector3 vLookAt = triggerOriginalCameraIns.transform.position;
                    vLookAt.y = kei_obj_rotator.transform.position.y;
                    kei_obj_rotator.SetLookAt(vLookAt);
                }
            }
        }
    }
}
