/*
 * Summons a character for a limited time as a skill. Init spawns the spawn effects that match the
 * current combo and reads the summon template id and lifetime from the template. It places this
 * skill's transform and then starts the MakeSpawn coroutine. MakeSpawn builds character data from
 * the caster parent's rank and the skill level, waits for the character manager to produce the
 * object, and then moves, parents and links it into the skill. UpdateSkill counts the lifetime
 * only while a summon is held. When the lifetime runs out it sends the summon into its die state,
 * and it ends the skill once that death animation has played through.
 */
using UnityEngine;
using System.Collections;

public class SkillSpawn : SkillBase
{
    /// <summary>
    /// Template id of the character to summon; 0 disables summoning.
    /// </summary>
    private int m_nCharTemplateID;
    private GameObject m_SpawnObject;
    /// <summary>
    /// Seconds the summon lives. UpdateSkill compares it with m_fElapsedTime.
    /// </summary>
    private float m_fLifeTime;

    /// <summary>
    /// The summoned object. It stays null until MakeSpawn finishes, and UpdateSkill uses null to
    /// tell that no summon exists yet.
    /// </summary>
    private HaObject haObjectData;
    /// <summary>
    /// Set once the summon has been ordered to die. It is only set while haObjectData is non-null,
    /// which UpdateSkill relies on when it reads the animator.
    /// </summary>
    private bool m_bdie;
    private AnimatorStateInfo currentInfo;
    public override eSkillType GetSkillType()
    {
        return eSkillType.E_SKILL_TYPE_SPAWN;
    }

    /// <summary>
    /// Zeroing the lifetime makes the next UpdateSkill with a live summon see elapsed &gt;= 0 and
    /// start the death sequence.
    /// </summary>
    public void SetLifeTime()
    {
        m_fLifeTime = 0.0f;
    }

    public override void Init()
    {
        base.Init();

        // Without client data the method returns before the template is read, so no effect or
        // summon is made.
        if(Skill_Instance == null
            || !Skill_Instance.ClientDataSet.HasValue)
        {
            return;
        }

        System.Collections.Generic.List<stSkillEffectData?> effectList = new System.Collections.Generic.List<stSkillEffectData?>();
        Skill_Instance.ClientDataSet.Value.GetSkillEffectList(eSkillClientDataProperty.EFFECT_SPAWN,
            ref effectList);

        foreach (stSkillEffectData? effectData in effectList)
        {
            if(!effectData.HasValue)
            {
                continue;
            }
            stSkillEffectData converted;
            BaseManager<SkillManager>.Instance.FindBoneTrans(effectData.Value,
                            null,
                            out converted);

            // A combo type of -1 matches every combo. Any other value must equal this skill's
            // ComboType, or the effect is skipped.
            int comboValue = (int)effectData.Value.nComboType;
            if(comboValue != -1
                && comboValue != (int)ComboType)
            {
                continue;
            }

            // The bone found above is replaced by this skill's own transform, so spawn effects
            // follow the skill object.
            converted.BoneTransform = (Transform)SelfTransform;
            MakeEffect(converted);
        }

        m_bdie = false;
        m_fElapsedTime = 0.0f;
        haObjectData = null;
        m_nCharTemplateID = Template.GetInteger(eSkillTemplateProperty.SUMMON_ID);
        m_fLifeTime = Template.GetFloat(eSkillTemplateProperty.SUMMON_TIME);
        // With a zero id or zero lifetime no coroutine starts. The first UpdateSkill then sees
        // elapsed 0 >= lifetime 0 and ends the skill.
        if (0 == m_nCharTemplateID || m_fLifeTime == 0)
            return;

        if (AttachSkill > 0 && Owner != null) 
        {
            Transform snap = null;
            // Falls back to the owner's own position and facing when no bone name is given or the
            // bone is not found.
            if (!string.IsNullOrEmpty(AttachBoneName))
            {
                snap = BaseObject.GetChildByName(Owner.SelfTransform, AttachBoneName);
            }

            if (snap == null)
            {
                SelfTransform.position = Owner.SelfTransform.position;
                SelfTransform.forward = Owner.SelfTransform.forward;
            }
            else
            {
                SelfTransform.position = snap.position;
                SelfTransform.forward = snap.forward;
            }
        }
        else
        {
            // Without an attach skill the summon point sits 1.5 units to the owner's right, facing
            // the same way.
            SelfTransform.position = Owner.SelfTransform.position + (Owner.SelfTransform.right * 1.5f);
            SelfTransform.forward = Owner.SelfTransform.forward;
        }

        // haObjectData is assigned only later, inside the coroutine, so the first updates run in
        // UpdateSkill's null branch.
        StartCoroutine(MakeSpawn());
    }

    public override eSkillUpdateResult UpdateSkill()
    {
        eSkillUpdateResult result = base.UpdateSkill();
        if (result != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK) 
            return result;

        
        if (m_bdie == true)
        {
            // Layer 0 normalized time above 1 means the current state has played at least once
            // fully; for example 1.2 is one pass plus 20%.
            currentInfo = haObjectData.CharacterAnimator.GetCurrentAnimatorStateInfo(0);
            if (currentInfo.normalizedTime > 1.0f)
            {
                return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
            }
        }
        if (haObjectData != null)
        {
            // The lifetime timer advances only here, so counting starts when the summon exists,
            // not when the skill starts.
            m_fElapsedTime += Time.smoothDeltaTime;
            if (m_fElapsedTime >= m_fLifeTime && m_bdie == false)
            {
                m_bdie = true;
                // If the summon has no AI, the die state is not set, yet m_bdie is still true, so
                // ending waits on the animator check above.
                if (haObjectData.AI != null)
                {
                    haObjectData.AI.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
                    haObjectData.AI.AddNextAI(eAIStatus.E_AI_STATUS_DIE);
                    haObjectData.SetState(eBaseObjectState.E_OBJECT_STATE_DIE);
                }
                
            }

            return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
        }
        else
        {
            // Reached with no summon. Elapsed time does not advance in this branch, so it ends
            // only if elapsed already met the lifetime, as with a zero lifetime.
            if (m_fElapsedTime >= m_fLifeTime)
            {
                m_bdie = false;
                m_fElapsedTime = 0.0f;
                return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
            }

        }

        

        return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
    }

    public IEnumerator MakeSpawn()
    {
        CharTreeNode charNodeData = BaseManager<CharTreeManager>.Instance.GetCharTreeByTemplateID(m_nCharTemplateID);
        if(charNodeData == null)
        {
            yield break;
        }
        // Rank, awakening rank and team are all taken from the owner's parent, cast to HaObject.
        HaObject parent = Owner.Parent as HaObject;
        int nRank = parent.FactorTable.RANK;
        int nAwakeningRank = parent.FactorTable.AWAKENING_RANK;
        int nCreateLevel = m_instance.SkillLevel;
        // Skill levels of -1 or 0 are raised to 1, so the summon is created at level 1 or above.
        if (nCreateLevel == -1 || nCreateLevel == 0)
            nCreateLevel = 1;

        eHavanaTeamType _teamtype = parent.TeamType;

        // Registers new character data under a freshly generated id in the local user's character
        // instance data.
        CharacterInstanceData charInsData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.AddCharacterData(HavanaGlobal.GenerateID(),
                         charNodeData.m_nIndex,
                         nCreateLevel,
                         0,
                         nRank,
                         null,
                         false,
                         nAwakeningRank);

        if (charInsData != null)
        {
            // Created at (100,100,100) with no AI type, then warped to the summon point below once
            // it exists.
            HaObjectResult summonResult = BaseManager<HaObjectManager>.Instance.MakeCharacter(charInsData,            //_charinstancedata
                                                           _teamtype,            //_team 
                                                           Vector3.one * 100,   //_vPosition
                                                           SelfTransform.rotation,
                                                           eAIType.E_AI_TYPE_NONE);          //_eAIType

            // Polls once per frame end for as long as the manager's result has no object.
            while (summonResult.m_Data == null)
            {
                yield return new WaitForEndOfFrame();
            }

            haObjectData = summonResult.m_Data;
            if (haObjectData != null)
            {
                haObjectData.RenderDisableObject();
                
                haObjectData.SelfTransform.forward = SelfTransform.forward;
                haObjectData.MOVE_COMPONENT.Warp(SelfTransform.position);
                // Keeps the warped world pose while parenting, so the summon then moves with this
                // skill's transform.
                haObjectData.SelfTransform.SetParent(SelfTransform, true);

                    HaObject owner = Owner.Parent as HaObject;
                    if (owner != null)
                    {
                        // In test mode the summon AI is linked only to a SkillTestAI owner;
                        // otherwise it is linked to any BaseAI the owner has.
                        if (StateManager.GameMode == eGameMode.E_GAME_MODE_TEST)
                        {
                            SkillTestAI skilltestAI = owner.GetAI() as SkillTestAI;
                            SummonAI summonAI = null;

                            if (haObjectData != null)
                            {
                                summonAI = haObjectData.GetAI() as SummonAI;
                                if (summonAI != null && skilltestAI != null)
                                {
                                    summonAI.Parent_AI = skilltestAI;
                                }
                            }
                        }
                        else
                        {
                            BaseAI ownerAi = owner.GetAI();
                            SummonAI summonAI = null;
                            if (haObjectData != null)
                            {
                                summonAI = haObjectData.GetAI() as SummonAI;
                                if (summonAI != null && ownerAi != null)
                                {
                                    summonAI.Parent_AI = ownerAi;
                                }
                            }
                        }
                    }

                // Queues the spawn status as the summon's next AI step.
                haObjectData.AI.AddNextAI(eAIStatus.E_AI_STATUS_SPAWN);
            }
        }
        yield return null;
    }

}
