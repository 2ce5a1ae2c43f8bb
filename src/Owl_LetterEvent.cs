/*
 * Shows the letter object while the local user's post box holds anything and hides it otherwise.
 * The state is set once in Awake, then rechecked in Update about every half second instead of
 * every frame.
 */
using UnityEngine;

public class Owl_LetterEvent : MonoBehaviour
{
    [SerializeField]
    GameObject m_LetterObject = null;

    /// <summary>
    /// Accumulated smoothed frame time. It is reset to zero after each check, so any overshoot is
    /// dropped; at 60 fps a check runs roughly every 30 frames.
    /// </summary>
    float m_ElapsedTime = 0f;
    float m_fUpdateTime = 0.5f;

    void Awake()
    {
        if (m_LetterObject == null)
            return;

        int nPostBoxCount = BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.GetPostBoxCount();
        if (nPostBoxCount > 0)
        {
            // SetActive is called only when the state actually has to change.
            if (m_LetterObject.activeSelf == false)
                m_LetterObject.SetActive(true);
        }
        else
        {
            if (m_LetterObject.activeSelf == true)
                m_LetterObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_LetterObject == null)
            return;

        m_ElapsedTime += Time.smoothDeltaTime;
        if (m_ElapsedTime < m_fUpdateTime)
            return;

        int nPostBoxCount = BaseManager<UserManager>.Instance.GetSelf().PostBox_Instance.GetPostBoxCount();
        if (nPostBoxCount > 0)
        {
            if (m_LetterObject.activeSelf == false)
                m_LetterObject.SetActive(true);
        }
        else
        {
            if (m_LetterObject.activeSelf == true)
                m_LetterObject.SetActive(false);
        }

        m_ElapsedTime = 0f;
    }
}
