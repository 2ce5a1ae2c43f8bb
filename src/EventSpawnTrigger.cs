/*
 * Spawns a copy of every monster placed under this trigger when the stage's goblin spawn flag is
 * set, then waits for the copies to die. InitTrigger hides the placed children, so they serve only
 * as templates. UpdateTrigger clones them, initialises each clone as a monster from its template
 * data and registers it with HaObjectManager and m_SpawnMonster. EventComplete then turns later
 * updates into a death check, which ends the trigger once every clone has died and m_PlayCount is
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventSpawnTrigger : HavanaTrigger
{
    [SerializeField]
    private GameObject m_ParticlePrefab = null;
    private Dictionary<GameObject, GameObject> m_dicArea = new Dictionary<GameObject, GameObject>();
    /// <summary>
    /// Clones spawned by this trigger; the death check reads their states, and the list is cleared
    /// when the trigger ends.
    /// </summary>
    private List<HaObject> m_SpawnMonster = new List<HaObject>();

    public List<ItemInstanceInfo> m_listPackageInstance = new List<ItemInstanceInfo>();
    public bool m_RandomReward = true;

	public override eHavanaTriggerType GetTriggerType()
	{
		return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_EVENT_SPAWN_GROUP;
	}

	public override eHavanaTriggerMode GetTriggerMode()
	{
		return eHavanaTriggerMode.E_HAVANA_TRIGGER_MODE_NONE;
	}

    public GameObject ParticlePrefab
    {
        set { m_ParticlePrefab = value; }
        get { return m_ParticlePrefab; }
    }

    /// <summary>
    /// Every direct child is deactivated, including objects that carry a nested trigger; the spawn
    /// pass activates only the clones it makes.
    /// </summary>
    public override void InitTrigger()
    {
        base.InitTrigger();

        foreach (Transform trans in SelfTransform)
        {
            GameObject monster = trans.gameObject;
            if (monster != null)
            {
                monster.SetActive(false);
            }
        }
    }

    public override eHavanaTriggerUpdateResult UpdateTrigger()
    {
        eHavanaTriggerUpdateResult baseResult = base.UpdateTrigger();
        if (baseResult != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
            return baseResult;

        // Ends right away, before spawning or checking deaths, when the stage has no template or
        // its goblin flag is off.
        bool bChecked = _CheckSpawnGoldenGoblin();

        if (bChecked == false)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
        }

        // After the spawn pass, every update lands here; any living clone keeps the result at
        // WAIT.
        if (EventComplete == true)
        {
            bool useEvent = true;
            foreach (HaObject haMonster in m_SpawnMonster)
            {
                if (haMonster == null)
                    continue;

                if (haMonster.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
                {
                    useEvent = false;
                }
                else if (m_PlayCount == 0)
                {
                    string name = haMonster.name.Replace("(Clone)", string.Empty);
                    Transform child = BaseObject.GetChildByName(SelfTransform, name);
                    if ( child != null )
                    {
                        HaObject haSrc = child.GetComponent<HaObject>();
                        if ( haSrc != null )
                        {
                            haSrc.SetState(eBaseObjectState.E_OBJECT_STATE_DIE);
                        }
                    }
                }
            }

            // Ends only when every non-null clone is dead and no plays remain; an empty list also
            // ends here when m_PlayCount is zero.
            if (useEvent && m_PlayCount == 0)
            {
                m_SpawnMonster.Clear();

                return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
            }

            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }

        int monsterCount = _GetMonsterCount();
        List<int> listbossIndex = new List<int>();
        int i = 0;

        foreach (Transform trans in SelfTransform)
        {
            HavanaTrigger spawnTrigger = trans.GetComponent<HavanaTrigger>();
            if (spawnTrigger != null)
                continue;

            GameObject entry = trans.gameObject;
            if (entry != null)
            {
                HaObject haMonster = entry.GetComponent <HaObject>();
                if (haMonster == null)
                {
                    i++;
                    continue;
                }

                CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetTemplate(haMonster.CharacterTemplateID);
                if (templateData == null)
                {
                    i++;
                    continue;
                }

                eCharacterGrade eGrade = (eCharacterGrade)templateData.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
                if (eGrade == eCharacterGrade.E_CHARACTER_GRADE_BOSS)
                {
                    listbossIndex.Add(i);    
                }
            }

            i++;
        }

        int playIndex = 0;

        if (listbossIndex.Count > 0 )
        {
            int randIndex = UnityEngine.Random.Range(0, listbossIndex.Count);
            playIndex = listbossIndex[randIndex];    
        }
        else
        {
            playIndex = UnityEngine.Random.Range(0, monsterCount);
        }


        i = 0;

        // Children carrying their own HavanaTrigger are skipped. Each other child is cloned at its
        // own position and rotation and then activated, because the template itself was
        // deactivated in InitTrigger.
        foreach (Transform trans in SelfTransform)
        {
            HavanaTrigger spawnTrigger = trans.GetComponent<HavanaTrigger>();
            if (spawnTrigger != null)
                continue;

            GameObject entry = trans.gameObject;
            if (entry != null)
            {
                GameObject obj = Instantiate(entry, entry.transform.position, entry.transform.rotation) as GameObject;
                obj.SetActive(true);
                Vector3 position = obj.transform.position;
                Quaternion rotation = obj.transform.rotation;

                HaObject haMonster = obj.GetComponent<HaObject>();
                if (haMonster == null)
                {
                    continue;
                }

                // Stats come from the character template's grow template id combined with the
                // placed object's level, difficulty and attribute. The clone is then initialised
                // on the monster team with the AI index from its monster template.
                MonsterTemplateData monsterData = MonsterTemplates.Get(haMonster.MonsterTemplateID);
                CharacterTemplateData templaeData = BaseManager<CharacterManager>.Instance.GetTemplate(haMonster.CharacterTemplateID);
                string growTemplateId = templaeData.GetString(eCharacterTemplateDataType.GROW_TEMPLATE_ID);

                CharacterFactorTable factorTable = new CharacterFactorTable(growTemplateId,
                                                                            haMonster.MonsterLevel,
                                                                            0,
                                                                            1,
                                                                            (List<stEnhanceLevelGroup>)null,
                                                                            (List<stEnhanceLevelGroup>)null,
                                                                            haMonster.MonsterDifficulty,
                                                                            1);
                factorTable.ChangeAttribute(haMonster.MonsterAttribute);

                haMonster.InitObject(factorTable,
                                    haMonster.CharacterTemplateID,
                                    eHavanaTeamType.E_TEAM_MONSTER,
                                    eLanlefenObjectType.E_OBJECT_TYPE_MONSTER,
                                    monsterData.AI_INDEX,
                                    true,
                                    true,
                                    true);
                // Add
                BaseManager<HaObjectManager>.Instance.AddObject(haMonster);
                m_SpawnMonster.Add(haMonster);

                BaseManager<TriggerManager>.Instance.MonsterHPInvokeSet(entry.GetComponent<HaObject>(), haMonster);

                BaseObject.ThrowObject(haMonster, eThrowEventType.E_THROW_EVENT_TYPE_GAME_MODE, new stGetCustomData());

                if (m_ParticlePrefab != null)
                {
                    GameObject particle = Instantiate(m_ParticlePrefab) as GameObject;
                    if (particle != null)
                    {
                        particle.transform.position = position;
                    }
                }
            }
            i++;
        }

        // EventComplete makes every later update take the death check above, so the clones are
        // spawned once per pass.
        EventComplete = true;
        RunCallTime = true;
        PlayDataDecrease();

        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
    }

    /// <summary>
    /// Counts direct children without a HavanaTrigger component, the same filter the spawn loops
    /// use.
    /// </summary>
    int _GetMonsterCount()
    {
        int iCount = 0;
        foreach (Transform trans in SelfTransform)
        {
            HavanaTrigger spawnTrigger = trans.GetComponent<HavanaTrigger>();
            if (spawnTrigger != null)
                continue;

            iCount++;
        }

        return iCount;
    }

    /// <summary>
    /// Returns false when the play stage has no template, otherwise the stage info's goblin spawn
    /// flag; UpdateTrigger ends the trigger on false.
    /// </summary>
    private bool _CheckSpawnGoldenGoblin()
    {
        StageBaseTemplateData stageTemplate = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        if( stageTemplate == null )
        {
            return false;
        }

        return BaseManager<UserManager>.Instance.PlayStageInfo.m_bSpawnGoblin;
    }
}
