/*
 * Plays a list of clips in turn on one Animation component. OnEnable rewinds to the first entry
 * and plays it. Update moves to the next entry once the current entry's m_fLifeTime has run,
 * counting after a non-looping clip stops or while a looping clip plays. An entry with m_fLifeTime
 * 0 is never left, and once the index passes the last entry, Update does nothing more.
 */
using UnityEngine;
using System;

public class AnimationClipAutoPlay : MonoBehaviour
{
    [SerializeField]
    Animation m_animation;
    [SerializeField] private AnimationClipData[] m_arrAnimationClipInfo;

    int m_nCurrentAnimationIndex;
    float m_fElapsedTime;

    /// <summary>
    /// Sets the wrap mode from the entry's loop flag, assigns its clip and plays it. Returns false
    /// past the end of the list, and true otherwise, including when the entry has no clip and
    /// nothing changes.
    /// </summary>
    public bool Play(int index = 0)
    {
        if (m_arrAnimationClipInfo == null || m_arrAnimationClipInfo.Length == 0)
            return false;

        if (m_arrAnimationClipInfo.Length <= index)
            return false;

        if( null != m_arrAnimationClipInfo[index].animationclip )
        {
            // The loop flag is read at m_nCurrentAnimationIndex. The callers in this file set that
            // field to index before calling, so the flag belongs to the clip being played.
            if (m_arrAnimationClipInfo[m_nCurrentAnimationIndex].m_bloop)
            {
                m_animation.wrapMode = WrapMode.Loop;
            }
            else
            {
                m_animation.wrapMode = WrapMode.Once;
            }

            m_animation.clip = m_arrAnimationClipInfo[index].animationclip;
            m_animation.Play();
        }
        return true;
    }
    void OnEnable()
    {
        if (m_arrAnimationClipInfo == null || m_arrAnimationClipInfo.Length == 0)
            return;

        if (m_arrAnimationClipInfo.Length <= m_nCurrentAnimationIndex)
            return;

        m_nCurrentAnimationIndex = 0;
        Play(m_nCurrentAnimationIndex);
    }

    void Update()
    {
        if (m_nCurrentAnimationIndex >= m_arrAnimationClipInfo.Length)
            return;

        // Example: a Once clip with a lifetime of 1.5 advances 1.5 seconds after it stops playing.
        // Elapsed time resets on each advance.
        if (m_animation.isPlaying == false && m_arrAnimationClipInfo[m_nCurrentAnimationIndex].m_fLifeTime != 0f )
        {
            m_fElapsedTime += Time.smoothDeltaTime;
            
            if (m_fElapsedTime >= m_arrAnimationClipInfo[m_nCurrentAnimationIndex].m_fLifeTime)
            {
                m_fElapsedTime = 0f;
                ++m_nCurrentAnimationIndex;

                Play(m_nCurrentAnimationIndex);
            }
        }

        // For a looping clip, the lifetime counts from when it began. Example: a lifetime of 3
        // advances after about 3 seconds of looping.
        if (m_animation.wrapMode == WrapMode.Loop && m_arrAnimationClipInfo[m_nCurrentAnimationIndex].m_fLifeTime != 0f)
        {
            m_fElapsedTime += Time.smoothDeltaTime;

            if( m_fElapsedTime >= m_arrAnimationClipInfo[m_nCurrentAnimationIndex].m_fLifeTime )
            {
                m_fElapsedTime = 0f;

                ++m_nCurrentAnimationIndex;
                Play(m_nCurrentAnimationIndex);
            }
        }

    }

    [Serializable]
    public class AnimationClipData
    {
        [SerializeField]
        public AnimationClip animationclip;
        [SerializeField]
        public float m_fLifeTime;
        [SerializeField]
        public bool m_bloop;
        [SerializeField]
        public bool m_bOnActiveAtStart = true;
    }
}
