/*
 * Shows one skill's buff icon and removes it when the buff ends. Init binds a SkillStat, activates
 * the object and looks up the sprite name through SkillManager, using the template's
 * SKILL_BUFF_ICON integer converted to a string as the key. Each UpdateBuff call returns true once
 * the icon has destroyed itself and false while it stays. Once two seconds or less remain, it
 * starts the alpha tween.
 */
using UnityEngine;

public class BuffIconBoard : MonoBehaviour {
    public SkillStat m_SkillStat;
    public UISprite m_BuffSprite;

    public TweenAlpha m_TweenAlpha;

    // 종료시간 2초
    const float LIMIT_RESTTIME = 2.0f;

    void Start() {
        if (m_BuffSprite == null)
            m_BuffSprite = GetComponent<UISprite>();

        if (m_TweenAlpha == null)
            m_TweenAlpha = GetComponent<TweenAlpha>();
    }

    public void Init(SkillStat skillStat) {

        m_SkillStat = skillStat;

        gameObject.SetActive(true);

        SkillManager.stSkillBuffIconData PlayerSkillBuffData;

        BaseManager<SkillManager>.Instance.GetSkillBuffIconData(skillStat.Template.GetInteger(eSkillTemplateProperty.SKILL_BUFF_ICON).ToString(), out PlayerSkillBuffData);

        m_BuffSprite.spriteName = PlayerSkillBuffData.BuffIconName;
        m_BuffSprite.color = Color.white;

    }

    public bool UpdateBuff() {
        if (m_SkillStat == null) {
            ReSet();
            return true;
        }
        
        if (_IsEnd()) {
            ReSet();
            return true;
        }

       
        if (m_SkillStat.RestTime <= LIMIT_RESTTIME) {
            // The tween is restarted only while its component is disabled, so calls made while it
            // is already enabled leave it running instead of rewinding it.
            if (m_TweenAlpha.enabled == false) {
                m_TweenAlpha.ResetToBeginning();
                m_TweenAlpha.PlayForward();
            }
            return false;
        }

        return false;
    
    }

    /// <summary>
    /// Destroys the whole game object, so the icon cannot be reused once this runs.
    /// </summary>
    public void ReSet() {
        m_SkillStat = null;
       
        m_TweenAlpha.enabled = false;

        Destroy(gameObject);
    }

    /// <summary>
    /// The buff ends when the stat is gone, its rest time is at or below zero, its DIE flag is set,
    /// or it is a shield buff whose shield value is at or below zero.
    /// </summary>
    bool _IsEnd() {

        if (m_SkillStat == null)
            return true;

        if (m_SkillStat.RestTime <= 0)
            return true;

        if(m_SkillStat.Skill_Stat_Type == eSkillStatType.E_SKILL_STAT_TYPE_SHIELD){
             if(m_SkillStat.ShieldValue <= 0){
                 return true;
             }
        }

        if (m_SkillStat.DIE)
            return true;

        return false;
    }

}
