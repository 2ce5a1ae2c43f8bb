/*
 * Plays a list of Animation components one after another, each after its own start delay, then
 * either restarts the list or ends it. OnEnable arms the sequence, and Update drives it each frame
 * through three flags: waiting to start, playing, and ended. Play and Stop act on single entries,
 * while AllStop forces the ended state. Entry 0's delay counts from the start; each later entry's
 * delay counts from the moment the previous entry stopped. After the last entry, the list loops if
 * m_bLoop is set; otherwise it idles and destroys its GameObject if m_bAutoDelete is set.
 */
using UnityEngine;
using System;

public class AnimationAutoPlay : MonoBehaviour
{
    [SerializeField] private bool m_bLoop;
    [SerializeField] private bool m_bAutoDelete;
    [SerializeField] private AnimationData [ ] m_arrAnimationInfo;

    /// <summary>
    /// When false, OnEnable leaves the sequence unarmed, and nothing plays until an outside call to
    /// Play.
    /// </summary>
    [SerializeField] private bool m_bStartOnAwake = true;

    /// <summary>
    /// Index of the entry being played or waited on. Play sets it to the entry it actually started,
    /// which can be later than the one requested.
    /// </summary>
    int m_nCurrentAnimationIndex;
    /// <summary>
    /// True while the entry at m_nCurrentAnimationIndex is playing. m_bEnd marks a finished
    /// sequence, m_bStart marks the wait for entry 0's delay, and m_fElapsedTime sums
    /// smoothDeltaTime for whichever delay is running.
    /// </summary>
    bool m_bPlay;
    bool m_bEnd;
    bool m_bStart;
    float m_fElapsedTime;
    // Use this for initialization
    void OnEnable ( )
    {
        // An empty or unset list leaves every flag false, so Update returns early and simply
        // idles.
        if ( m_arrAnimationInfo == null || m_arrAnimationInfo.Length == 0 )
            return;

        // Playback is left to this script, so the components do not start by themselves when
        // enabled.
        for ( int i = 0 ; i < m_arrAnimationInfo.Length ; i++ )
            m_arrAnimationInfo [ i ].animation.playAutomatically = false;

        if ( m_bStartOnAwake )
        {
            m_bPlay = false;
            m_bStart = true;
            m_bEnd = false;
            m_nCurrentAnimationIndex = 0;
        }
    }

    /// <summary>
    /// Plays entry index, or the first later entry that can play. An entry with no Animation, or
    /// whose GameObject is inactive while m_bOnActiveAtStart is false, is skipped by recursing to
    /// index + 1. Returns false once the index runs past the list. Example: with entry 0 empty and
    /// entry 1 ready, Play(0) plays entry 1 and sets the index to 1.
    /// </summary>
    public bool Play ( int index = 0 )
    {
        if ( m_arrAnimationInfo == null || m_arrAnimationInfo.Length == 0 )
            return false;

        if ( m_arrAnimationInfo.Length <= index )
            return false;

        if ( m_arrAnimationInfo [ index ].animation != null )
        {
            GameObject obj = m_arrAnimationInfo [ index ].animation.gameObject;
            if ( !obj.activeSelf )
            {
                if ( m_arrAnimationInfo [ index ].m_bOnActiveAtStart )
                    obj.SetActive ( true );
                else
                    return Play ( index + 1 );
            }


            // Plays the component's default clip by name.
            m_arrAnimationInfo [ index ].animation.Play ( m_arrAnimationInfo [ index ].animation.clip.name );
            m_nCurrentAnimationIndex = index;
            m_bPlay = true;
        }
        else
            return Play ( index + 1 );

        return true;
    }

    /// <summary>
    /// Stops one entry and, when m_bHideAfterEnd is set, deactivates its GameObject. Indexes past
    /// the list are ignored.
    /// </summary>
    public void Stop ( int index )
    {
        if ( m_arrAnimationInfo == null || m_arrAnimationInfo.Length == 0 )
            return;

        if ( m_arrAnimationInfo.Length <= index )
            return;

        m_arrAnimationInfo [ index ].animation.Stop ( );
        if ( m_arrAnimationInfo [ index ].m_bHideAfterEnd && m_arrAnimationInfo [ index ].animation != null )
            m_arrAnimationInfo [ index ].animation.gameObject.SetActive ( false );
    }

    /// <summary>
    /// Marks the sequence ended after stopping every entry, so the next Update loops or deletes
    /// just as after a natural finish.
    /// </summary>
    public void AllStop ( )
    {
        if ( m_arrAnimationInfo == null || m_arrAnimationInfo.Length == 0 )
            return;
        for ( int i = 0 ; i < m_arrAnimationInfo.Length ; i++ )
            Stop ( i );

        m_bPlay = false;
        m_bEnd = true;
    }
    void Update ( )
    {
        if ( m_arrAnimationInfo == null || m_arrAnimationInfo.Length == 0 )
            return;

        if ( m_bEnd )
        {
            if ( m_bLoop )
            {
                // Re-arms entry 0. The last entry was already stopped, so the list plays again
                // from the top after entry 0's delay.
                m_bEnd = false;
                m_bPlay = false;
                m_bStart = true;
                m_nCurrentAnimationIndex = 0;
                return;
            }
            else
            {
                if ( m_bAutoDelete )
                    GameObject.Destroy ( gameObject );
                return;
            }
        }
        if ( m_bStart )
        {
            m_fElapsedTime += Time.smoothDeltaTime;
            // Entry 0 starts on the first frame where elapsed time reaches its delay, so a delay
            // of 0 starts it on the first Update.
            if ( m_arrAnimationInfo [ 0 ].m_fStartDelay > m_fElapsedTime )
                return;

            m_bStart = false;
            if ( !Play ( 0 ) )
            {
                m_bEnd = true;
                // Clearing the loop flag keeps a list with nothing playable from re-arming on
                // every frame.
                m_bLoop = false;
            }
            m_fElapsedTime = 0f;
        }

        Animation anim = m_arrAnimationInfo [ m_nCurrentAnimationIndex ].animation;

        if ( m_bPlay )
        {
            if ( !anim.isPlaying )
            {
                // A finished entry is stopped (and hidden if configured). Elapsed time is reset so
                // the next entry's delay counts from now, and the index advances. Example: with
                // three entries, finishing index 2 wraps the index to 0 and ends the sequence.
                m_bPlay = false;
                m_fElapsedTime = 0f;
                Stop ( m_nCurrentAnimationIndex );
                m_nCurrentAnimationIndex++;
                if ( m_arrAnimationInfo.Length <= m_nCurrentAnimationIndex )
                {
                    m_nCurrentAnimationIndex = 0;
                    m_bEnd = true;
                    return;
                }

            }
        }
        // Entry 0 with nothing playing is a sequence not started yet (start on awake off): only
        // the start above or Play starts it.
        else if ( m_nCurrentAnimationIndex > 0 )
        {
            m_fElapsedTime += Time.smoothDeltaTime;
            // The entry plays once elapsed time is strictly greater than its delay. If Play finds
            // nothing playable from here on, the sequence ends.
            if ( m_fElapsedTime > m_arrAnimationInfo [ m_nCurrentAnimationIndex ].m_fStartDelay && !Play ( m_nCurrentAnimationIndex ) )
            {
                m_bEnd = true;
                m_bPlay = false;
            }
        }
    }

    [Serializable]
    public class AnimationData
    {
        [SerializeField] public Animation animation;
        [SerializeField] public float m_fStartDelay;
        [SerializeField] public bool m_bHideAfterEnd;
        [SerializeField] public bool m_bOnActiveAtStart = true;
    }
}
