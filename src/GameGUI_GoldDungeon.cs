/*
 * Drives the gold dungeon's top UI: a gold counter, an anger/stun gauge, anger and stun message
 * animations, and a group of objects shown or hidden together. Awake resets the label, the gauge
 * and the messages through Init. SettingInfo stores the boss and reveals the gauge. SetGageUp,
 * SetGageDown and InitStunGauge forward to the gauge handler. CountGold animates the label from
 * the displayed value toward a new total over m_fduration seconds, using the m_fcurrent, m_fTotal
 * and m_delta fields shared with its coroutine.
 */
#pragma warning disable 1591

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 @brief 골드던전 상단UI 관리하는 클래스
*/
public class GameGUI_GoldDungeon : CacheObject {

    [SerializeField]
    UISprite m_AngerBar;
    [SerializeField]
    UILabel m_GoldLabel;
    /// <summary>
    /// Only used to write the starting value 0 into the gold label in Init.
    /// </summary>
    int m_nGold = 0;

    HaObject m_BossHaObject;
    public HaObject BOSS_HAOBJECT
    {
        get { return m_BossHaObject; }
        set { m_BossHaObject = value; }
    }
    
    [SerializeField]
    float m_fAngerGage_AnimationInitTime = 2.0f;
    public float ANGER_BAR_INIT_TIME
    {
        get { return m_fAngerGage_AnimationInitTime; }
    }

    public GUI_GoldDungeon_MessageAnimation AngerMessageAnimation
    {
        get { return m_AngerMessageAnimationHandler; }
    }
    public GUI_GoldDungeon_MessageAnimation StunMessageAnimation
    {
        get { return m_StunMessageAnimationHandler; }
    }

    /// <summary>
    /// Extra objects switched on and off together with this object by OnableObject and
    /// DisableObject. Null entries are skipped.
    /// </summary>
    [SerializeField]
    GameObject[] m_arrDisableObject;

    [SerializeField]
    GUI_GoldDungeon_GoldAnimationEvent m_GoldAnimationHandler;
    [SerializeField]
    GUI_GoldDungeon_MessageAnimation m_AngerMessageAnimationHandler;
    [SerializeField]
    GUI_GoldDungeon_MessageAnimation m_StunMessageAnimationHandler;
    [SerializeField]
    GameGUI_GoldDungeon_Anger_Gauge m_GaugeEventHandler;

    float m_fLimitTime = 1.0f;
    /// <summary>
    /// Seconds the counter animation takes to cover the gap between the old and the new total.
    /// </summary>
    float m_fduration = 0.5f;
    List<int> m_listAddGold = new List<int>();
    
    int m_nTotalGold = 0;
    float m_fprevGold = 0;
    float m_delta = 0;
    /// <summary>
    /// Value currently shown on the label. The coroutine moves it toward m_fTotal at m_delta per
    /// second.
    /// </summary>
    float m_fcurrent = 0;
    float m_fTotal = 0;

    void Awake()
    {
        m_nGold = 0;        
        Init();        
    }


    public void SettingInfo(HaObject goblinBossHaObject) {
        BOSS_HAOBJECT = goblinBossHaObject;
        if (m_GaugeEventHandler != null) {
            m_GaugeEventHandler.gameObject.SetActive(true);
        }
    }

    void Init()
    {
        if (m_AngerBar != null) {
            m_AngerBar.fillAmount = 0.0f;
        }
        if (m_GoldLabel != null) {
            m_GoldLabel.text = m_nGold.ToString();
        }
        if (m_GaugeEventHandler != null) { 
            m_GaugeEventHandler.gameObject.SetActive(false);
        }

        if (AngerMessageAnimation != null) {
            AngerMessageAnimation.SelfObject.SetActive(false);
        }
        if (StunMessageAnimation != null) {
            StunMessageAnimation.SelfObject.SetActive(false);
        }

        // Resets the anger slider and icon to zero and keeps the stun slider hidden, so a new run
        // starts in anger mode.
        m_GaugeEventHandler.InitAngerGauge();
    }

    void Disable() {
        if (m_GaugeEventHandler != null) {
            m_GaugeEventHandler.gameObject.SetActive(false);
        }
    }

    public void OnableObject()
    {
        SelfObject.SetActive(true);
        if (null == m_arrDisableObject) return;

        for (int i = 0; i < m_arrDisableObject.Length; ++i)
        {
            if (null == m_arrDisableObject[i]) continue;

            m_arrDisableObject[i].SetActive(true);
        }
    }

    public void DisableObject()
    {
        SelfObject.SetActive(false);
        if (null == m_arrDisableObject) return;

        for (int i = 0; i < m_arrDisableObject.Length; ++i)
        {
            if (null == m_arrDisableObject[i]) continue;

            m_arrDisableObject[i].SetActive(false);
        }
    }

    /// <summary>
    /// The argument is the new total, not an increment. Example: old total 100, new 200, duration
    /// 0.5 gives a delta of 200 per second, about 3.3 per frame at 60 fps, reaching 200 after
    /// roughly half a second.
    /// </summary>
    public void CountGold(int nAddGold)
    {
        int oldGold = m_nTotalGold;
        m_nTotalGold = nAddGold;

        m_fTotal = m_nTotalGold;

        // When the total is unchanged the previous delta is kept. The coroutine then exits at once
        // if the display already matches.
        if (m_nTotalGold != oldGold)
            m_delta = (m_nTotalGold - oldGold) / m_fduration;

        StartCoroutine(CountGold(m_GoldLabel));
    }

    IEnumerator CountGold(UILabel _label)
    {
        //이미 빠져나왔으면 스킵
        if (IsDone())
            yield break;

        // Exact float equality is reached because each step clamps any overshoot to m_fTotal.
        while (m_fcurrent != m_fTotal)
        {
            m_fcurrent += m_delta * Time.deltaTime;

            //마이너스 방향라면 <> 검사 반대로
            if (m_delta < 0)
            {
                if (m_fcurrent < m_fTotal)
                    m_fcurrent = m_fTotal;
            }
            else
            {
                if (m_fcurrent > m_fTotal)
                    m_fcurrent = m_fTotal;
            }

            // The value is truncated to int and shown with group separators, e.g. 12345 becomes
            // "12,345" under a culture that uses commas.
            _label.text = ((int)m_fcurrent).ToString("#,##0");

            // Resumes once per frame, so the increment above scales with that frame's deltaTime.
            yield return new WaitForEndOfFrame();
        }
    }

    bool IsDone()
    {
        return m_fcurrent == m_fTotal;
    }

    public void SetGageUp(float _GageValue) {
        if (m_GaugeEventHandler != null) {
            m_GaugeEventHandler.SetGageUp(_GageValue);
        }
    }
    public void SetGageDown(float _GageValue) {
        if (m_GaugeEventHandler != null) {
            m_GaugeEventHandler.SetGageDown(_GageValue);
        }
    }

    public void StartGoldAnimation()
    {
        if(m_GoldAnimationHandler != null)
            m_GoldAnimationHandler.Play();
    }


    /// <summary>
    /// Switches the gauge to stun mode with the stun slider full.
    /// </summary>
    public void InitStunGauge() {
        m_GaugeEventHandler.InitStunGauge();
    }
}
