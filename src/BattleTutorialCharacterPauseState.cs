/*
 * Tutorial step that waits m_fStartDelay seconds of smoothed frame time, then has the object
 * manager pause or resume characters according to m_bPause, passing the exception list, and ends
 * in that same frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleTutorialCharacterPauseState : BaseBattleTutorialTriggerState
{

    [SerializeField] private bool m_bPause;

    [SerializeField] private float m_fStartDelay;
    private float m_fElaspedTime;

    public override eBattleTutorialStateType GetState()
    { return eBattleTutorialStateType.E_BATTLE_TUTORIAL_CHARACTER_PAUSE; }

    public override void InitState()
    {   base.InitState();

        m_fElaspedTime = 0f; 
    }

    public override bool UpdateState()
    {
        bool checker = base.UpdateState();
        if (!checker)
        { return false; }

        // A delay of 0 or less skips the wait, so the pause is applied on the first update that
        // passes the base check.
        if(m_fStartDelay > m_fElaspedTime)
        {
            m_fElaspedTime += Time.smoothDeltaTime;
            return true;
        }

        
        BaseManager<HaObjectManager>.Instance.CharacterPause(m_listException, m_bPause);

        m_bEnd = true;
        return true;
    }
}
