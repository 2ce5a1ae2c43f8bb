/*
 * Shows a timed message popup. init sets the label, shows or hides the background and restarts the
 * fade and move tweens. Update then adds up unscaled time, and once lifetime seconds have passed
 * it asks PopupManager to delete SelfObject.
 */
using UnityEngine;

public class Popup_Message : PopupWindow
{
    [SerializeField]
    private UILabel m_strMainLabel;

    [SerializeField]
    private GameObject m_BackGroundObject;

    // 투명도 조절
    private string strExplanationLabel = string.Empty;
    [SerializeField]
    private TweenAlpha m_TweenAlpha;

    // 위치 조절
    [SerializeField]
    private TweenPosition m_TweenPosition;
    /// <summary>
    /// How long the message stays up, in seconds. Unscaled time is used, so it still expires while
    /// Time.timeScale is 0.
    /// </summary>
    [SerializeField]
    float lifetime = 2.0f;
    float m_elapsedtime = 0.0f;

    /// <summary>
    /// Gates the countdown in Update; init sets it and the expiry step clears it.
    /// </summary>
    private bool binit = false;
    public bool BINIT
    {
        get
        {
            return binit;
        }
        set
        {
            binit = value;
        }
    }

    public void init(string _LabelValue, bool bBackGroundUse = false)
    {
        if (m_TweenAlpha != null)
        {
            m_TweenAlpha.ResetToBeginning();
            m_TweenAlpha.PlayForward();
        }

        if (m_TweenPosition != null)
        {
            m_TweenPosition.ResetToBeginning();
            m_TweenPosition.PlayForward();
        }

        strExplanationLabel = _LabelValue;

        if (m_strMainLabel != null)
        {
            m_strMainLabel.text = strExplanationLabel;
        }
        if (m_BackGroundObject != null)
        {
            m_BackGroundObject.SetActive(bBackGroundUse);
        }

        // Resetting the timer means a second init during display restarts the full lifetime.
        m_elapsedtime = 0.0f;
        binit = true;

    }

    void Update()
    {
        if (binit)
        {
            m_elapsedtime += Time.unscaledDeltaTime;
            if (m_elapsedtime >= lifetime)
            {
                // The flag is cleared before the delete request, so the request is made once even
                // if the object stays alive.
                binit = false;
                m_elapsedtime = 0.0f;
                BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
            }
        }
    }

}
