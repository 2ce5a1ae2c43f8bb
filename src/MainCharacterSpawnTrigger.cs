/*
 * Trigger, polled repeatedly, that brings the player's main character into a stage once its party
 * is ready. UpdateTrigger returns WAIT until the main swap reports its formation loaded. On the
 * first pass after that, it warps the current swap character to the trigger and points the game
 * camera at it, and m_bSpawn keeps that step from repeating. It then returns WAIT while the stage
 * start animation (unless m_bIgnoreComplateAnimaion is set) or a camera animation is running.
 * Finally it readies the party's skills, resets the main character in HavanaFactorManager, starts
 * the GUI alpha tween and returns END; setting LOCK makes every update return CONDITION_FALSE
 * before any of this.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainCharacterSpawnTrigger : HavanaTrigger
{
    public bool m_bIgnoreComplateAnimaion = false;

    private bool m_bSpawn = false;
    private HaObject m_MainCharacter = null;
    private bool m_bLock = false;


    public override eHavanaTriggerType GetTriggerType()
    {
        return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_MAIN_CHARACTER_SPAWN;
    }

    public override eHavanaTriggerMode GetTriggerMode()
    {
        return eHavanaTriggerMode.E_HAVANA_TRIGGER_MODE_NONE;
    }

    public bool LOCK
    {
        set
        {
            m_bLock = value;
        }
    }


    public override void InitTrigger()
    {
    }

    public override eHavanaTriggerUpdateResult UpdateTrigger()
    {
        if (m_bLock)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_CONDITION_FALSE;
        }

        // The base class result is passed through unless it is OK, so its conditions gate
        // everything below.
        eHavanaTriggerUpdateResult updateResult = base.UpdateTrigger();
        if (updateResult != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
        {
            return updateResult;
        }

        BaseSwapCharacter mainSwap = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

        if (mainSwap == null || mainSwap.IS_LOAD_FORMATION == false)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }

        if (m_bSpawn == false)
        {
            m_MainCharacter = SpawnPlayerCharacter();


            // If no character is found, m_bSpawn stays false and the spawn is retried on the next
            // update.
            if (m_MainCharacter == null)
            {
                return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_CONDITION_FALSE;
            }

            SpawnGameCamera(m_MainCharacter);
            m_bSpawn = true;
        }

        if (m_bIgnoreComplateAnimaion == false && BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation == false)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }

        if (CameraController.Instance != null && CameraController.Instance.IS_ANIMATION == true)
        {
            return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
        }

        PlaySpawnCharacter();

        BaseManager<HavanaFactorManager>.Instance.ResetMainChar();
        if (BaseManager<UIManager>.Instance.GAME_GUI != null)
        {
            BaseManager<UIManager>.Instance.GAME_GUI.StartTweenAlpha(0, 1, 1, 0, false);
        }
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
    }

    private HaObject SpawnPlayerCharacter()
    {

        GameCharacter mainCharacter = null;
        BaseSwapCharacter mainSwap = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

        if (mainSwap != null)
        {
            mainCharacter = mainSwap.GetCurrentSwapCharacter();

            //방어
            if (mainCharacter == null)
            {
                return null;
            }

            // The warp goes through the movable custom data on the character's parent object, so
            // positioning is skipped when there is none; facing is still copied from the trigger.
            BaseMove move = mainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE, null, null, null) as BaseMove;

            if (move != null)
            {
                Vector3 swapOffset = Vector3.zero;
                SwapCharacterPosition formationPosition = mainSwap.GetFormation();
                if (formationPosition != null)
                {
                    swapOffset = formationPosition.GetOffsetMainPoint();
                }
                // The formation offset is rotated into the trigger's frame. An offset of (0, 0, 2)
                // on a trigger turned 90 degrees about Y lands 2 units along world X from the
                // trigger.
                Vector3 spawnPos = SelfTransform.position + (SelfTransform.rotation * swapOffset);
                move.Warp(spawnPos);
            }
            mainCharacter.SelfTransform.forward = SelfTransform.forward;
            mainSwap.WarpActiveSubCharacter(false);
            BaseManager<CharacterManager>.Instance.SetDefaultMaterialColor(mainCharacter);
            // Returns the parent cast to HaObject, which is null when the parent is of another
            // type.
            return mainCharacter.Parent as HaObject;
        }

        return null;
    }

    private void PlaySpawnCharacter()
    {
        GameCharacter mainCharacter = null;
        BaseSwapCharacter mainSwap = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

        if (mainSwap == null)
        {
            return;
        }
        mainCharacter = mainSwap.GetCurrentSwapCharacter();

        //방어
        if (mainCharacter == null)
        {
            return;
        }
        mainSwap.ModeChange(eSwapCharacterModeType.E_SWAP_CHARACTER_MODE_GAME);
        mainCharacter.CompleteRefreshSkill(false);
        // Only the sub-characters get the stage damage factor and an initial cooldown; the current
        // main character only has its skills refreshed.
        BaseObject[] subCharacter = mainSwap.GetSubCharacter();

        if (subCharacter != null)
        {
            GameCharacter gameChar = null;
            for (int i = 0; i < subCharacter.Length; i++)
            {
                gameChar = subCharacter[i] as GameCharacter;

                if (gameChar == null)
                {
                    continue;
                }
                BaseManager<CharacterManager>.Instance.SetDefaultMaterialColor(gameChar);
                gameChar.CompleteRefreshSkill(false);

                // Attribute stages apply the stage's setting data as a damage factor when it is
                // present; every other stage type resets the factor to 1.
                if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE)
                {
                    StageSettingData stageAttributeBonus = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageSettingData;

                    if (stageAttributeBonus != null)
                    {
                        BaseManager<CharacterManager>.Instance.SetApplyStageDamageFactor(gameChar, stageAttributeBonus);
                    }
                }
                else
                {
                    gameChar.StageDamageFactor = 1;
                }
                // The cooldown is looked up by the stage grade id as a string and passed to
                // UseSkill for each non-null skill-tagged instance.
                float nInitCoolTime = BaseManager<SkillManager>.Instance.GetSkillInitCoolTime(BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.GRADE_ID.ToString());

                List<SkillInstance> subSkillList = gameChar.GetSkillsBySkillTag(eSkillInstanceType.E_SKILL_INSTANCE_SKILL);

                if (subSkillList != null)
                {
                    foreach (SkillInstance skill in subSkillList)
                    {
                        if (skill == null)
                        {
                            continue;
                        }
                        skill.UseSkill(nInitCoolTime);
                    }
                }
            }
        }
    }



    private void SpawnGameCamera(HaObject targetCharacter)
    {
        if (targetCharacter == null)
        {
            return;
        }

        // An existing CameraController is reused; otherwise the GameCamera resource is
        // instantiated at the trigger's position.
        CameraController cameraController = CameraController.Instance;

        if (cameraController == null)
        {
            GameObject go = Instantiate(DataLoader.Load<UnityEngine.Object>("GameCamera"), transform.position, Quaternion.identity) as GameObject;
            cameraController = go.GetComponent<CameraController>();
        }

        cameraController.m_target = targetCharacter.SelfObject;
        // The target transform gets the character's world position as its localPosition, and
        // CharacterManager then records this character as the main one.
        cameraController.TargetTransform.localPosition = targetCharacter.SelfTransform.position;
        BaseManager<CharacterManager>.Instance.MainCharacter = targetCharacter;
    }
}
