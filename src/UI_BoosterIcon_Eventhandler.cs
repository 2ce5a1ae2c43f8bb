/*
 * Shows a booster icon with a countdown. SetBoosterIcon looks up the booster's UI template, sets
 * the sprite and starts the time checker. While the checker is running, Update writes the
 * remaining time to the label every frame. When the time runs out, or was already over, the label
 * and sprite are cleared and updates stop. OnDisable stops the countdown, so an icon that is
 * enabled again needs a new SetBoosterIcon call.
 */
using UnityEngine;

public class UI_BoosterIcon_Eventhandler : CacheObject
{
    [SerializeField]
    private UISprite        m_BoosterIcon;
    [SerializeField]
    private UILabel         m_BoosterRestTime_Label;
    [SerializeField]
    private TimeChecker     m_TimeChecker;

    private bool            m_bTimeCheck;

    private BoosterUITemplate m_uiTemplate;

    #region unity event function

    void OnDisable()
    {
        if (m_uiTemplate != null)
        {
            m_uiTemplate = null;
        }

        m_bTimeCheck = false;
    }

    #endregion

    public void SetBoosterIcon(long lStartTime, long lRemainTime , int boosterUITemplateKey)
    {
        // The integer key is used as a string. An unknown key returns at once and leaves the
        // sprite and label as they were.
        m_uiTemplate = BoosterManager.Instance.GetBoosterUITemplate(boosterUITemplateKey.ToString());
        if (m_uiTemplate == null)
            return;

        if (m_BoosterIcon != null)
        {
            m_BoosterIcon.spriteName = m_uiTemplate.LOBBY_ICON;
        }


        if (m_TimeChecker != null)
        {
            m_TimeChecker.SetTimeChecker(lStartTime, lRemainTime);

            if (m_TimeChecker.IsTimeChecking())
            {
                m_bTimeCheck = true;
            }
            else
            {
                // The time was already over, so the icon is blanked straight away instead of
                // counting down.
                m_BoosterRestTime_Label.text = string.Empty;

                if (m_BoosterIcon != null)
                {
                    m_BoosterIcon.spriteName = string.Empty;
                }

                m_bTimeCheck = false;
            }
        }
    }

    void Update()
    {
        if( m_bTimeCheck && m_BoosterRestTime_Label != null)
        {
            // The label is refreshed before the check, so it is overwritten with an empty string
            // on the frame the time runs out.
            m_BoosterRestTime_Label.text = m_TimeChecker.CustomTimeLabel(eCustomLabelType.CustomLabel_HH_MM_SS);
            if( !m_TimeChecker.IsTimeChecking())
            {
                m_BoosterRestTime_Label.text    = string.Empty;

                if (m_BoosterIcon != null)
                {
                    m_BoosterIcon.spriteName = string.Empty;
                }

                m_bTimeCheck            = false;
            }
        }
    }
}
