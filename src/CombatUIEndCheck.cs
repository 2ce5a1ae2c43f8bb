/*
 * Holds the end-check state that CombatUIAnimationEvent writes, and starts the animation by
 * activating the object and setting the Animator's RUN flag.
 */
using UnityEngine;

public class CombatUIEndCheck : CacheObject
{
    private Animator                m_Animator;

    private eCombatUIEndCheckState  m_EndCheckState;

    public eCombatUIEndCheckState END_CHECK_STATE
    {
        get { return m_EndCheckState; }
    }

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    public void Running()
    {
        // Activating first also runs Awake on a never-activated object, so m_Animator is assigned
        // before SetBool.
        SelfObject.SetActive(true);
        m_Animator.SetBool("RUN", true);
    }

    public void ChangeState(eCombatUIEndCheckState checkState)
    {
        m_EndCheckState = checkState;
    }
}
