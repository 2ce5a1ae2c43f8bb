/*
 * Places the step's actor at a point relative to the movie's local position and resets it for the
 * cutscene. StartMoiveAction runs PlaySpawn and ends the step in the same frame, before the
 * one-frame wait and OnGateKeeper. PlaySpawn moves the actor, turns off its nav agent, sends an
 * enable event, queues idle AI, equips the listed items, and records each material's matcap blend
 * factor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("MovieAction/MovieAction_SPAWN")]
public class MovieAction_SPAWN : MovieAction_Base
{
    /// <summary>
    /// 스폰할 위치
    /// </summary>
    public Vector3 m_SpawnPosition = Vector3.zero;

    /// <summary> 장착 아이템 TID 리스트 </summary>
    [HideInInspector]
    public List<int> EquipTIDlist = new List<int>();

    public override IEnumerator StartMoiveAction()
    {
        yield return StartCoroutine(base.StartMoiveAction());

        PlaySpawn();
        // Ending comes right after PlaySpawn because all of its work is done synchronously.
        EndMovieAction();

        yield return null;

        OnGateKeeper();
    }

    public override void EndMovieAction()
    {
        base.EndMovieAction();
    }

    public void PlaySpawn()
    {
        if (m_ActorHaObject == null)
        {
            return;
        }

        Vector3 poistion = new Vector3((m_SpawnPosition.x + m_CurMovie.transform.localPosition.x),
                                       (m_SpawnPosition.y + m_CurMovie.transform.localPosition.y),
                                       (m_SpawnPosition.z + m_CurMovie.transform.localPosition.z));

        PlaySpawn(m_ActorHaObject, poistion);
    }

    private void EquipItem(HaObject haObject)
    {
        if (EquipTIDlist == null || haObject == null)
        {
            return;
        }

        List<ItemInstanceInfo> equipItemList = new List<ItemInstanceInfo>();

        for (int i = 0; i < EquipTIDlist.Count; ++i)
        {
            var itemTID = EquipTIDlist[i];

            // Item IDs that CreateItem returns null for are skipped; an empty list is still sent.
            var item = BaseManager<ItemManager>.Instance.CreateItem(itemTID);

            if (item != null)
            {
                equipItemList.Add(item);
            }
        }

        // BT_Character에서 아이템 장착 처리
        stGetCustomData message;
        message = new stGetCustomData();

        message.Temp_Object1 = equipItemList;
        message.Temp_Bool1 = true;
        BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_USE_LIST_ITEM, message);
    }

    void PlaySpawn(HaObject haObject, Vector3 spawnPosition)
    {
        haObject.transform.position = spawnPosition;

        haObject.MOVE_COMPONENT.Init();
        haObject.MOVE_COMPONENT.MoveTo(spawnPosition);

        // The nav agent is left disabled here. The MOVE and SKILL_ANI steps turn it back on before
        // they drive the actor.
        var agent = haObject.GetComponent<UnityEngine.AI.NavMeshAgent>();

        if (agent != null)
        {
            agent.enabled = false;
        }

        stGetCustomData message;
        message = new stGetCustomData();

        message.Temp_Bool1 = false;
        BaseObject.ThrowObject(haObject, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE, message);

        // Pending AI is cleared and idle queued so the spawned actor does not carry on with an
        // earlier action.
        haObject.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
        haObject.AI.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, new stGetCustomData());

        EquipItem(haObject);

        // Cleared first so the table holds only values read from the current materials.
        haObject.DicMovieCharacterDefaultLightVaule.Clear();

        if (m_ActorHaObject != null)
        {
            // The true argument includes renderers on inactive children.
            SkinnedMeshRenderer[] mSkin = m_ActorHaObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);

            // With no skinned meshes the method stops here, after the items are equipped, leaving
            // the table empty.
            if(mSkin == null || mSkin.Length <= 0)
            {
                return;
            }

            int propertyMatCapLight = HavanaGlobal.GetShaderPropertyID("_MatCapBlendFactor");
            for (int i = 0; i < mSkin.Length; ++i)
            {
                var mData = mSkin[i].materials;
                for (int j = 0; j < mData.Length; j++)
                {
                    if (mData[j].HasProperty(propertyMatCapLight))
                    {
                        float mCapLightValue = mData[j].GetFloat(propertyMatCapLight);

                        // Materials sharing a name keep the first value found.
                        if (!haObject.DicMovieCharacterDefaultLightVaule.ContainsKey(mData[j].name))
                           haObject.DicMovieCharacterDefaultLightVaule.Add(mData[j].name, mCapLightValue);
                    }
                }

            }
        }
    }
}
