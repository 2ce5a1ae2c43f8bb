using UnityEngine;
using PathologicalGames;

/// <summary>
/// Per-instance helper for pooled effects that finds its particle systems, animators and DeadTime
/// once, then restarts them each time the instance is handed out again.
/// </summary>
public class EffectSpawnData : MonoBehaviour {

    private GameObject m_CachedGO;
    public GameObject SelfObject {
        get {
            // Unity's overloaded null check makes this return null once the component has been
            // destroyed.
            if (this == null) return null;
            if (m_CachedGO == null) {
                m_CachedGO = this.gameObject;
            }
            return m_CachedGO;
        }
    }

    private bool bTryFindOtherComponents = false;

    private ParticleSystem[] arrParticleSystem = null;
    private Animator[] arrAnimator = null;
    private DeadTime deadTime = null;

    public void FindAndCacheComponents() {
        if (SelfObject == null) return;
        // The flag makes the search run once per instance, so child components added later are not
        // picked up.
        if (bTryFindOtherComponents == false) {
            arrParticleSystem = SelfObject.GetComponentsInChildren<ParticleSystem>();
            arrAnimator = SelfObject.GetComponentsInChildren<Animator>();
            deadTime = SelfObject.GetComponent<DeadTime>();
            bTryFindOtherComponents = true;
        }
    }

    public void InitComponents(bool bUnScale) {
        if (SelfObject == null) return;
        if (bTryFindOtherComponents == false) {
            FindAndCacheComponents();
        }

        if (arrParticleSystem != null) {
            for (int j = 0; j < arrParticleSystem.Length; ++j) {
                if (arrParticleSystem[j] == null) continue;
                arrParticleSystem[j].Stop();
                arrParticleSystem[j].Clear();
                // Stop, Clear and Play restart each system from an empty state rather than
                // resuming leftover particles.
                arrParticleSystem[j].Play();
            }
        }

        //애니메이션 리셋용
        if (arrAnimator != null) {
            for (int j = 0; j < arrAnimator.Length; ++j) {
                Animator animatorData = arrAnimator[j];
                if (animatorData == null) {
                    continue;
                }
                AnimatorStateInfo animatorStateInfo = animatorData.GetCurrentAnimatorStateInfo(0);
                // Cross-fading to the current state on layer 0, with zero duration and at
                // normalized time 0, replays that state from its start.
                animatorData.CrossFade(animatorStateInfo.shortNameHash, 0, 0, 0);
            }
        }

        if (deadTime != null) {
            deadTime.END = false;
            deadTime.ELAPSED_TIME = 0;
            deadTime.UNSCALE_PARTICLE = bUnScale;
            deadTime.InitData();
        }
    }
}
