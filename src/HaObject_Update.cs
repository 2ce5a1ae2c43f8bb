/*
 * Runs the per-frame update for this object: it copies a non-free global frozen mode, syncs change
 * data during multiplayer, and stops there if the object is inactive. While active, it moves the
 * object along any pending knockbacks, spawns queued animation and skill effects once their
 * prefabs are available, and starts at most one queued equipment job. It then drives the hit
 * colour feedback and ticks the AI. Every queue is a list that this method drains: knockbacks
 * leave when their end time passes, effects leave once spawned or once their load finishes, and
 * equipment jobs leave one per frame.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class HaObject : BaseObject {
    void Update() {
        // isFrozen is only overwritten while the manager's mode is not free, so a return to free
        // mode does not reset it here.
        if (HaObjectManager.Instance.FrozenMode != eFrozenMode.e_FREE) {
            isFrozen = HaObjectManager.Instance.FrozenMode;
        }


        // This runs before the Active check, so inactive objects still sync their change data.
        if (UserManager.Instance.MultiPlaying) {
            UpdateChangeData();
        }

        if (!Active)
            return;

        // This is a diagnostic only; the update carries on with the animator disabled.
        if ((CharacterAnimator != null) && !CharacterAnimator.enabled) {
            DebugCustom.Log("Animator off ", DebugColor.grey);
        }

        // Each knockback entry moves the object by its own share, and several entries in one frame
        // add together.
        if (m_listKnockBackData.Count > 0) {
            for (int i = 0; i < m_listKnockBackData.Count; i++) {
                stKnockBackData knockbackData = m_listKnockBackData[i];

                // The resistance is treated as a percentage cut of the distance. For example,
                // distance 4 with resistance 25 becomes 3. A duration of 0.5 gives speed 2, so
                // with smoothDeltaTime 0.02 the object moves 3 × 0.02 × 2 = 0.12 this frame.
                float fResistance = FactorTable.GetValue(eGrowStatusType.KNOCKBACK_RESISTANCE);
                float duration = knockbackData.fTime;
                float speed = 1 / duration;

                float fDistance = knockbackData.fDistance;
                fDistance -= fDistance * (fResistance * 0.01f);

                float progress = fDistance * Time.smoothDeltaTime * speed;

                Vector3 movePos = (knockbackData.dir * progress);
                SelfTransform.position += movePos;

                // Once past EndTime, deltaTime × rate is the distance covered after the knockback
                // should have ended. Continuing the example, if EndTime passed 0.01 s ago, the
                // missing move is 3 × 0.01 × 2 = 0.06. That is under 0.12, so 0.06 is taken back.
                if (knockbackData.EndTime < Time.time) {
                    float deltaTime = Time.time - knockbackData.EndTime;
                    Vector3 missingMovePos = knockbackData.dir * fDistance * deltaTime * speed;

                    //실제 이동했어야 하는 거리에서 더 이동됐다면 보상하기
                    if (movePos.magnitude > missingMovePos.magnitude)
                        SelfTransform.position -= missingMovePos;

                    // The index is decremented after RemoveAt so the entry that shifted into slot
                    // i is not skipped.
                    m_listKnockBackData.RemoveAt(i);
                    i--;
                }
            }
        }

        // Entries without a prefab wait on their async operation. When it finishes, the asset is
        // pooled with count 1 and attached. The entry is dropped even if the asset came back null,
        // so a failed load is never retried.
        if (listMakeAnimationEffectData.Count > 0) {
            stMakeAnimationEffectData effectData;
            for (int i = 0; i < listMakeAnimationEffectData.Count; i++) {
                effectData = listMakeAnimationEffectData[i];
                if (effectData.PrefabData == null) {
                    if (effectData.operation.IsDone()) {
                        GameObject effect = effectData.operation.GetAsset<GameObject>();
                        if (effect != null) {
                            BaseManager<EffectPoolManager>.Instance.AddPoolData(effect, 1);
                            SetAnimationEffect(true,
                                               effectData.nState,
                                               effect,
                                               effectData.targetTransform,
                                               effectData.nAttach,
                                               effectData.fDestroyTime);
                        }
                        // Removal goes through a temporary list so the loop index stays valid
                        // during iteration.
                        m_TempDeleteList_Ani.Add(effectData);
                    }
                } else {
                    // Entries that already carry a prefab are spawned on the first frame they are
                    // seen.
                    SetAnimationEffect(true,
                                       effectData.nState,
                                       effectData.PrefabData,
                                       effectData.targetTransform,
                                       effectData.nAttach,
                                       effectData.fDestroyTime);
                    m_TempDeleteList_Ani.Add(effectData);
                }
            }
            for (int i = 0; i < m_TempDeleteList_Ani.Count; i++) {
                listMakeAnimationEffectData.Remove(m_TempDeleteList_Ani[i]);
            }
            m_TempDeleteList_Ani.Clear();
        }

        // Skill effects follow the same pattern as animation effects, with bone, world-space,
        // offset, scale and combo data passed through.
        if (listMakeSkillEffectData.Count > 0) {
            stMakeSkillEffectData effectData;
            for (int i=0;i<listMakeSkillEffectData.Count;i++) {
                effectData = listMakeSkillEffectData[i];
                if (effectData.PrefabData == null) {
                    if (effectData.operation.IsDone()) {
                        GameObject effect = effectData.operation.GetAsset<GameObject>();
                        if (effect != null) {
                            BaseManager<EffectPoolManager>.Instance.AddPoolData(effect, 1);
                            SetSkillEffect(true,
                                           effectData.skillInstance,
                                           effect,
                                           effectData.BoneTransform,
                                           effectData.bWorld,
                                           effectData.offset,
                                           effectData.scale,
                                           effectData.comboType);
                        }
                        m_TempDeleteList_Skill.Add(effectData);
                    }
                }else {
                    SetSkillEffect(true,
                                   effectData.skillInstance,
                                   effectData.PrefabData,
                                   effectData.BoneTransform,
                                   effectData.bWorld,
                                   effectData.offset,
                                   effectData.scale,
                                   effectData.comboType);
                    m_TempDeleteList_Skill.Add(effectData);
                }
            }
            for (int i = 0; i < m_TempDeleteList_Skill.Count; i++) {
                listMakeSkillEffectData.Remove(m_TempDeleteList_Skill[i]);
            }
            m_TempDeleteList_Skill.Clear();
        }

        // Only the head of the queue is handled per frame. Its coroutine is started and the entry
        // is removed at once, so jobs started on successive frames can run at the same time.
        if (m_listEquipWork.Count > 0) {
            m_RunEquipWorkCount++;

            stEquipWork cur = m_listEquipWork[0];
            // A work type with no matching case is removed without any action.
            switch (cur.m_workType) {
                case eEquipWorkType.USE_ITEM:
                    StartCoroutine(EquipWorkOperationUseItem(cur.m_ItemInfo, cur.m_bRefreshDefaultParts));
                    break;
                case eEquipWorkType.USE_LIST_ITEM:
                    StartCoroutine(EquipWorkOperationUseListItem(cur.m_listIteminfo, cur.m_bRefreshDefaultParts));
                    break;
                case eEquipWorkType.CLEAR_ITEM:
                    StartCoroutine(EquipWorkOperationClearItem(cur.m_bRefreshDefaultParts));
                    break;
                case eEquipWorkType.PREVIEW_ITEM:
                    StartCoroutine(EquipWorkOperationPreviewItem(cur.m_ItemInfo));
                    break;
                case eEquipWorkType.DEFAULT_PART_SUBTYPE:
                    StartCoroutine(EquipWorkOperationDefaultPartSubType(cur.m_EquipType));
                    break;
                case eEquipWorkType.REFRESH_DEFAULT_PARTS:
                    StartCoroutine(EquipWorkOperationRefreshDefaultParts());
                    break;
                case eEquipWorkType.UNEQUIP_ITEM_INSTANCE:
                    StartCoroutine(EquipWorkOperationUnEquipItemInstance(cur.m_ItemInfo));
                    break;
                case eEquipWorkType.UNEQUIP_ITEM_SUBTYPE:
                    StartCoroutine(EquipWorkOperationUnEquipItemSubType(cur.m_EquipType));
                    break;
                case eEquipWorkType.COSTUME_REFRESH_SUBTYPE:
                    StartCoroutine(CostumeWorkOperationViewItemSubType(cur.m_EquipType));
                    break;
            }

            m_listEquipWork.RemoveAt(0);
        }

        // The hit colour animation plays while hit values are pending. Afterwards, the restore
        // runs only if the play flag is set.
        if (m_listHitValue.Count > 0) {
            HitColorAnimation();
        } else {
            if (m_bHitAnimationPlay)
                RestoreHitColorAnimation();
        }

        // The AI is ticked only while it exists and has not signalled that it has ended.
        if ((m_AI != null) && (!m_AI.m_bEndAI)) {
            m_AI.UpdateAI();
        }
    }
}
