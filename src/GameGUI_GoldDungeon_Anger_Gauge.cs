/*
 * Keeps two sliders in one place: an anger slider that fills up and a stun slider that drains.
 * When SetGageUp reaches 1, StunGaugeLoading fills the stun slider over about a second, hides the
 * anger slider and pops the stun thumb with a scale tween. SetGageDown drains the stun slider. At
 * 0 it returns to an empty anger gauge and tells GoldDungeonManager to start the anger bar again.
 */
#pragma warning disable 1591

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 @brief 골드던전 분노게이지 클래스 ( GameGUI_GoldDungeon의 보스체력 부분의 핸들러 클래스 )
*/
public class GameGUI_GoldDungeon_Anger_Gauge : CacheObject {
    [SerializeField]    
    UISlider m_AngerSlider = null;
    [SerializeField]
    UISlider m_StunSlider = null;
    [SerializeField]
    UISprite m_AngerIconGauge = null;
    [SerializeField]
    GameObject m_AngerThumb;
    [SerializeField]
    GameObject m_StunThumb;
    [SerializeField]
    TweenScale m_StunThumbTweenScale;

    /// <summary>
    /// Only swaps which slider is visible. Unlike InitAngerGauge, it leaves the slider values as
    /// they are.
    /// </summary>
    public void InitAngerGaugeReset() {
        m_StunSlider.gameObject.SetActive(false);
        m_AngerSlider.gameObject.SetActive(true);
    }

    public void InitAngerGauge() {
        if (m_StunSlider == null || m_AngerSlider == null) {
            return;
        }
        m_StunSlider.gameObject.SetActive(false);

        m_AngerSlider.value = 0f;
        m_AngerIconGauge.fillAmount = 0f;

        m_AngerSlider.gameObject.SetActive(true);
    }

    public void InitStunGauge() {
        if (m_StunSlider == null || m_AngerSlider == null) {
            return;
        }
        m_AngerSlider.gameObject.SetActive(false);

        m_AngerSlider.value = 0f;
        m_AngerIconGauge.fillAmount = 0f;

        m_StunSlider.value = 1f;
        m_StunSlider.gameObject.SetActive(true);
    }

    public void SetGageUp(float _GageValue)
    {
        m_AngerSlider.value = _GageValue;
        m_AngerIconGauge.fillAmount = _GageValue;
        // The this != null test relies on Unity's overloaded equality, which is false once the
        // component has been destroyed. Each call with a value at or above 1 starts another
        // coroutine.
        if (_GageValue >= 1.0f && this != null) {
            StartCoroutine(StunGaugeLoading());
        }
    }

    public void SetGageDown(float _GageValue)
    {
        m_StunSlider.value = _GageValue;

        if (_GageValue <= 0.0f) {
            InitAngerGauge();
            BaseManager<GoldDungeonManager>.Instance.StartAngerGageBar();
        }
    }

    void SetStunGage(float _GageValue)
    {
        m_StunSlider.value = _GageValue;
    }

    // 이거는 내부에서 분노게이지 다 채웠을 때 기절게이지 나옴 연출용
    public IEnumerator StunGaugeLoading() {
        // 일단 초기화와 AnimationTime값 입력해줌
        m_StunSlider.value = 0f;
        m_StunThumb.SetActive(false);
        m_StunSlider.gameObject.SetActive(true);
        float AnimationTime = 1f;
        float tempTime = 0f;

        // 가상으로 기절게이지 채우기
        while (tempTime < AnimationTime) {
            // Dividing by AnimationTime makes the fill take AnimationTime seconds. At 60 fps and a
            // time of 1, that is about 60 frames.
            tempTime += Time.deltaTime / AnimationTime;
            SetStunGage(tempTime);
            yield return null;
        }
        // Forces the exact end value, since the last increment can overshoot 1.
        SetStunGage(1f);
        StartCoroutine(StunThumbTweenScale());
        m_StunThumbTweenScale.PlayForward();
        m_AngerSlider.gameObject.SetActive(false);
    }

    // 기절게이지가 채워졌을 때 나오게끔 설정해둔 Thumb의 TweenScale 출력 및 초기화 코루틴
    IEnumerator StunThumbTweenScale() {
        m_StunThumb.SetActive(true);        
        m_StunThumbTweenScale.PlayForward();
        // Waits out the tween's duration and then plays it back, so the thumb pops up once and
        // shrinks again.
        yield return new WaitForSeconds(m_StunThumbTweenScale.duration);
        m_StunThumbTweenScale.PlayReverse();
    }
}
