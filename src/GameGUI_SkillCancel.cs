/*
 * Controls the skill cancel button's look. The scale handlers play the scale and alpha tweens
 * forward or in reverse and switch the label between its Up and Down color pairs. MoveSkill and
 * ResetSkill show and hide the particle effect.
 */
#pragma warning disable 1591

using UnityEngine;

/// <summary>
/// GameGUI에서 도달한 스킬 취소
/// </summary>
public class GameGUI_SkillCancel : MonoBehaviour {

    [SerializeField]
    TweenScale m_tweenscale;
    [SerializeField]
    TweenScale m_Particletweenscale;
    [SerializeField]
    ParticleSystem m_Particle;
    [SerializeField]
    UILabel m_SkillCancelLabel;
    [SerializeField]
    TweenAlpha m_tweenAlpha;

    [Header("[Button Down]")]
    [SerializeField]
    Color m_DownLabelColor;
    [SerializeField]
    Color m_DownLabelEffectColor;

    [Header("[ButtonUp]")]
    [SerializeField]
    Color m_UpLabelColor;
    [SerializeField]
    Color m_UpLabelEffectColor;

    /// <summary>
    /// The Down colors are the resting look until a scale handler changes them.
    /// </summary>
    void Start() {
        if (m_SkillCancelLabel != null) {
            m_SkillCancelLabel.color = m_DownLabelColor;
            m_SkillCancelLabel.effectColor = m_DownLabelEffectColor;
        }
    }

    public void MoveSkill() {
        m_Particle.gameObject.SetActive(true);
        m_Particle.Play();
    }

    /// <summary>
    /// Stops emission before hiding, so the effect does not resume from where it left off when
    /// shown again.
    /// </summary>
    public void ResetSkill() {
        m_Particle.Stop();
        m_Particle.gameObject.SetActive(false);

    }

    /// <summary>
    /// The particle and alpha tweens only play when the main scale tween is assigned. The alpha
    /// tween is optional on its own.
    /// </summary>
    void ButtonScaleUp() {
        if (m_tweenscale != null) {
            m_Particletweenscale.PlayForward();
            m_tweenscale.PlayForward();
            if (m_tweenAlpha != null) { 
                m_tweenAlpha.PlayForward();
            }
        }
    }

    void ButtonScaleDown() {
        if (m_tweenscale != null) {
            m_Particletweenscale.PlayReverse();
            m_tweenscale.PlayReverse();
            if (m_tweenAlpha != null) {
                m_tweenAlpha.PlayReverse();
            }
        }
    }

    /// <summary>
    /// Grows the button and applies the Up colors. OnButtonScaleDown undoes both.
    /// </summary>
    public void OnButtonScaleUp() {
        ButtonScaleUp();
        if (m_SkillCancelLabel != null) { 
            m_SkillCancelLabel.color = m_UpLabelColor;
            m_SkillCancelLabel.effectColor = m_UpLabelEffectColor;
        }
            
    }

    public void OnButtonScaleDown() {
        ButtonScaleDown();
        if (m_SkillCancelLabel != null) { 
            m_SkillCancelLabel.color = m_DownLabelColor;
            m_SkillCancelLabel.effectColor = m_DownLabelEffectColor;
        }
    }
}
