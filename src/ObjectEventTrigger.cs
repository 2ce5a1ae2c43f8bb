/*
 * Applies a list of one-time object events: it sets animator states, spawns objects, opens UI
 * prefabs and increases the wave count. The first running UpdateTrigger marks the event complete
 * and applies every entry by its type, then returns OK. The next update applies the animation
 * entries again and returns END. Objects spawned by SPAWN_AUTO_DELETE entries are kept in a list
 * and destroyed when the component is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ObjectEventTrigger : HavanaTrigger
{
    [System.Serializable]
    public class ObjectEventData
    {
        public GameObject m_ObjectData;
        public int m_nAniState;
        public eObjectEventTriggerType m_TriggerType = eObjectEventTriggerType.E_OBJECT_EVENT_TRIGGER_TYPE_ANIMATION;
        public bool m_bInstantiate = true;
    }

    [SerializeField]
    public List<ObjectEventData> m_listObjectEventData = new List<ObjectEventData>();
    /// <summary>
    /// Filled only by SPAWN_AUTO_DELETE entries and emptied in OnDisable.
    /// </summary>
    private List<GameObject> m_listSpawnObject = new List<GameObject>();

    /// <summary>
    /// Counts the updates that applied the events.
    /// </summary>
    int callTime = 0;
    /// <summary>
    /// Counts the updates that ran after completion.
    /// </summary>
    int endTime = 0;

    public override eHavanaTriggerType GetTriggerType()
    {
        return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_OBJECT_EVENT;
    }

    public override void InitTrigger()
    {
        base.InitTrigger();

        DestroyTrigger();
    }

    public override eHavanaTriggerUpdateResult UpdateTrigger()
    {
        eHavanaTriggerUpdateResult result = base.UpdateTrigger();
        if (result != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
        {
            return result;
        }

        // bEndAll starts true and nothing sets it false, so this branch applies the animation
        // entries again and then returns END.
        if (EventComplete)
        {
            endTime++;
            bool bEndAll = true;

            foreach (ObjectEventData data in m_listObjectEventData)
            {
                // Entries with no object are skipped in both passes, including wave-icon entries,
                // which do not use the object.
                if (data.m_ObjectData == null)
                {
                    continue;
                }

                switch (data.m_TriggerType)
                {
                    case eObjectEventTriggerType.E_OBJECT_EVENT_TRIGGER_TYPE_ANIMATION:
                        Animator animator = data.m_ObjectData.GetComponent<Animator>();
                        if (animator != null)
                        {
                            animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), data.m_nAniState);
                        }

                        NavMeshObstacle obstacle = data.m_ObjectData.GetComponent<NavMeshObstacle>();
                        if (obstacle)
                        {
                            obstacle.carving = true;
                        }

                        break;
                }


                if (bEndAll == false)
                {
                    break;
                }
            }

            if (bEndAll == true)
            {
                return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
            }

            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
        }

        // The event is marked complete before the entries are applied, so an early return below
        // still leaves it finished.
        EventComplete = true;

        RunCallTime = true;
        PlayDataDecrease();
        callTime++;

        foreach (ObjectEventData data in m_listObjectEventData)
        {
            if (data.m_ObjectData == null)
            {
                continue;
            }

            switch (data.m_TriggerType)
            {
                case eObjectEventTriggerType.E_OBJECT_EVENT_TRIGGER_TYPE_ANIMATION:
                    Animator animator = data.m_ObjectData.GetComponent<Animator>();
                    if (animator != null)
                    {
                        animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), data.m_nAniState);
                    }

                    NavMeshObstacle obstacle = data.m_ObjectData.GetComponent<NavMeshObstacle>();
                    if (obstacle)
                    {
                        obstacle.carving = true;
                    }
                    break;

                case eObjectEventTriggerType.E_OBJECT_EVENT_TRIGGER_TYPE_SPAWN:
                    {
                        GameObject tempObject = null;
                        // When m_bInstantiate is false, the scene object itself is activated
                        // instead of a clone.
                        if (data.m_bInstantiate == true)
                        {
                            tempObject = Instantiate(data.m_ObjectData, data.m_ObjectData.transform.position, data.m_ObjectData.transform.rotation);
                        }
                        else
                        {
                            tempObject = data.m_ObjectData;
                        }

                        if (tempObject == null)
                        {
                            break;
                        }

                        NavMeshObstacle tempObstacle = tempObject.GetComponent<NavMeshObstacle>();
                        if (tempObstacle)
                        {
                            tempObstacle.carving = true;
                        }
                        tempObject.SetActive(true);
                    }

                    break;

                case eObjectEventTriggerType.E_OBJECT_EVENT_TRIGGER_TYPE_SPAWN_AUTO_DELETE:
                    {
                        GameObject tempObject = null;
                        if (data.m_bInstantiate == true)
                        {
                            tempObject = Instantiate(data.m_ObjectData, data.m_ObjectData.transform.position, data.m_ObjectData.transform.rotation);
                        }
                        else
                        {
                            tempObject = data.m_ObjectData;
                        }

                        if (tempObject == null)
                        {
                            break;
                        }

                        NavMeshObstacle tempObstacle = tempObject.GetComponent<NavMeshObstacle>();
                        if (tempObstacle)
                        {
                            tempObstacle.carving = true;
                        }
                        tempObject.SetActive(true);
                        // Recorded so that OnDisable destroys it. With m_bInstantiate false, this
                        // is the original scene object, which is then destroyed too.
                        m_listSpawnObject.Add(tempObject);
                    }
                    break;

                case eObjectEventTriggerType.E_OBJECT_EVENT_TRIGGER_TYPE_UI:
                    {
                        // NGUITools.AddChild creates the prefab. The handler is looked for on the
                        // root first and then on its children.
                        GameObject go = NGUITools.AddChild(null, data.m_ObjectData);
                        UI_GameStart_EventHandler tempComponent = go.GetComponent<UI_GameStart_EventHandler>();
                        if (tempComponent == null)
                        {
                            tempComponent = go.GetComponentInChildren<UI_GameStart_EventHandler>();
                        }

                        if (tempComponent)
                        {
                            tempComponent.WavePrefab = true;
                        }
                    }
                    break;

                case eObjectEventTriggerType.E_OBJECT_EVNET_TRIGGER_TYPE_WAVE_ICON_CALL:
                    {
                        GameGUI gameGUI = BaseManager<UIManager>.Instance.GAME_GUI;
                        if (gameGUI == null)
                        {
                            // Without the game GUI, the remaining entries are not processed and
                            // the trigger ends at once.
                            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
                        }

                        gameGUI.AddWaveCount();
                    }
                    break;
            }
        }

        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
    }

    public override void DestroyTrigger()
    {
    }

    /// <summary>
    /// Destroys every object recorded by SPAWN_AUTO_DELETE and clears the list, so a later disable
    /// does not destroy them again.
    /// </summary>
    void OnDisable()
    {
        foreach (GameObject spawnObject in m_listSpawnObject)
        {
            Destroy(spawnObject);
        }
        m_listSpawnObject.Clear();
    }
}
