/*
 * Final tutorial step. After m_fStartDelay seconds of smoothed frame time it marks itself ended
 * and unlocks master auto, touch and drag skills, main character touch and drag skills, and Havana
 * skill. This clears the locks that the earlier steps set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleTutorialEndState : BaseBattleTutorialTriggerState
{

    [SerializeField] private float m_fStartDelay;
    private float m_fElaspedTime;

    public override eBattleTutorialStateType GetState()
    { return eBattleTutorialStateType.E_BATTLE_TUTORIAL_END; }

    public override void InitState()
    {   base.InitState();

        m_fElaspedTime = 0f; 
    }

    public override bool UpdateState()
    {
        bool checker = base.UpdateState();
        if (!checker)
        { return false; }

        if (m_fStartDelay > m_fElaspedTime)
        {
            m_fElaspedTime += Time.smoothDeltaTime;
            return true;
        }


        // m_bEnd is set before the unlock calls, but all of them still run in this same frame.
        m_bEnd = true;

		BaseManager<BattleTutorialManager>.Instance.LockMasterAutoSkill(false);
		BaseManager<BattleTutorialManager>.Instance.LockMasterTouchSkill(false);
		BaseManager<BattleTutorialManager>.Instance.LockMasterDragSkill(false);
		BaseManager<BattleTutorialManager>.Instance.LockMainCharacterTouchSkill(false);
		BaseManager<BattleTutorialManager>.Instance.LockMainCharacterDragSkill(false);
		BaseManager<BattleTutorialManager>.Instance.LockHavanaSkill(false);

		return true;
    }
}
