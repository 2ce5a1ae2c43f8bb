/*
 * Tutorial step that lets the player use one kind of main character skill, chosen by
 * m_eControlType, and ends when the main character's AI reports SKILL complete. InitState stops
 * all characters unless m_bUnLockOnInit is set, then unlocks only the chosen skill kind. For the
 * Havana type it takes the first LANLEFEN-tagged skill and starts a coroutine that drains its
 * cooldown. The first update after start restores the main character's forced state, registers the
 * SKILL watch, calls AllCharacterMoveLock with false for the exception list, clears the main
 * character's move lock and applies the auto-search setting. For the Havana type, completion is
 * not checked until the coroutine finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleTutorialMainCharacterSkillControlState : BaseBattleTutorialTriggerState
{
    /// <summary>
    /// E_TYPE_NONE leaves every skill lock as it was.
    /// </summary>
    [SerializeField] private eTutorialSkillControllType m_eControlType;
    [SerializeField] private float m_fHavanaSkillCoolChargingCount = 5f;
    [SerializeField] private bool m_bMainCharacterAutoSearchEnemy = true;
    /// <summary>
    /// Set only for the Havana type; stays null when the main character has no matching skill.
    /// </summary>
    private SkillInstance m_MainSkillInstance;

    /// <summary>
    /// Set by the coroutine once the cooldown is drained or no skill was found; UpdateState waits
    /// on it only for the Havana type.
    /// </summary>
    private bool m_bEndHavanaChaging;

    public override eBattleTutorialStateType GetState()
    { return eBattleTutorialStateType.E_BATTLE_TUTORIAL_MAIN_SKILL_CONTROL; }
    public override void InitState()
    {
        base.InitState();

        //멈추는걸 이벤트로 처리하지 않은 튜토리얼은 여기서 멈춤
        if (!m_bUnLockOnInit)
        {
            BaseManager<BattleTutorialManager>.Instance.AllCharacterStop(null, true);
        }

        switch (m_eControlType)
        {
            case eTutorialSkillControllType.E_TYPE_NONE:
                break;
            case eTutorialSkillControllType.E_TYPE_TOUCH:
                BaseManager<BattleTutorialManager>.Instance.LockMainCharacterTouchSkill(false);
                BaseManager<BattleTutorialManager>.Instance.LockMainCharacterDragSkill(true);
                BaseManager<BattleTutorialManager>.Instance.LockHavanaSkill(true);
                break;
            case eTutorialSkillControllType.E_TYPE_DRAG:
                BaseManager<BattleTutorialManager>.Instance.LockMainCharacterTouchSkill(true);
                BaseManager<BattleTutorialManager>.Instance.LockMainCharacterDragSkill(false);
                BaseManager<BattleTutorialManager>.Instance.LockHavanaSkill(true);
                break;
            case eTutorialSkillControllType.E_TYPE_HAVANA:
                BaseManager<BattleTutorialManager>.Instance.LockMainCharacterTouchSkill(true);
                BaseManager<BattleTutorialManager>.Instance.LockMainCharacterDragSkill(true);
                BaseManager<BattleTutorialManager>.Instance.LockHavanaSkill(false);
                HaObject objectMain = BaseManager<CharacterManager>.Instance.MainCharacter;
                // Only the first matching skill is charged; a null or empty result leaves
                // m_MainSkillInstance unchanged.
                List<SkillInstance> skillInstances = objectMain.OBJECT_DATA.GetSkillsBySkillTag(eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL);
                if (skillInstances != null && skillInstances.Count > 0)
                {
                    m_MainSkillInstance = skillInstances[0];
                }
                // This must be reset before StartCoroutine. The coroutine runs up to its first
                // yield inside that call, so with no skill it sets the flag to true at once, and a
                // reset afterwards would leave the step waiting forever.
                m_bEndHavanaChaging = false;

                StartCoroutine(HavanaGageFullCharging());
                break;
        }
    }

    public override bool UpdateState()
    {
        bool checker = base.UpdateState();
        if (!checker)
        { return false; }

        HaObject objectMain = BaseManager<CharacterManager>.Instance.MainCharacter;

        if (m_bStart)
        {
            //강제 이동시키고 
            objectMain = BaseManager<CharacterManager>.Instance.MainCharacter;
            BaseManager<HaObjectManager>.Instance.SetRestoreForceState(objectMain);
            BaseManager<BattleTutorialManager>.Instance.RegistCharacterStatus(objectMain.OBJECT_DATA, eAIStatus.E_AI_STATUS_SKILL);
            //옵션을 설정해주는게 생각보다 이슈 발생이 많아서 추가함.
            m_listException.Add(objectMain);
            BaseManager<BattleTutorialManager>.Instance.AllCharacterMoveLock(m_listException, false, true);

			BaseManager<HaObjectManager>.Instance.SetMoveLock(objectMain, false);
			stGetCustomData throwdata = new stGetCustomData();
			throwdata.Temp_Bool1 = m_bMainCharacterAutoSearchEnemy;
			BaseObject.ThrowObject(objectMain, eThrowEventType.E_THROW_EVENT_TYPE_AUTO_ENEMY_SEARCH_MODE, throwdata);
			m_bStart = false;
        }

        // For the Havana type, the SKILL check is held back until the cooldown is drained, so the
        // skill is usable before completion counts.
        if (m_eControlType == eTutorialSkillControllType.E_TYPE_HAVANA)
        {
            if (!m_bEndHavanaChaging)
            {   return true;    }
        }

        // The SKILL status registered at start is polled each frame; the step ends on the first
        // frame the manager reports it complete.
        if (   BaseManager<BattleTutorialManager>.Instance.RegistCharacterAIComplate(objectMain.OBJECT_DATA, eAIStatus.E_AI_STATUS_SKILL) )
        {
            m_bEnd = true;
        }

        return true;
    }

    /// <summary>
    /// Each frame it lowers the remaining cooldown by m_fHavanaSkillCoolChargingCount and waits for
    /// the end of the frame, looping while GetRestCooltime is above 0. With a rest of 12 and the
    /// default 5, three calls are made if each subtracts the full amount.
    /// </summary>
    System.Collections.IEnumerator HavanaGageFullCharging()
    {
        //예외처리
        if (m_MainSkillInstance == null)
        {
            // With no skill found, the flag is raised at once so the Havana wait does not block
            // the step.
            m_bEndHavanaChaging = true;
            yield break;
        }

        while (m_MainSkillInstance.GetRestCooltime() > 0)
        {
            m_MainSkillInstance.DecreaseCooltime(m_fHavanaSkillCoolChargingCount);
            yield return new WaitForEndOfFrame();
        }

        m_bEndHavanaChaging = true;
    }


    public override void DestoryState()
    {
        base.DestoryState();
    }
}
