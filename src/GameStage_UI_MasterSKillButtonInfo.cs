/*
 * Sets up a skill button from a skill instance and its owning character, caching the template
 * values that the base button logic reads later. SetGUIData is overridden to do nothing, so this
 * button adds no GUI of its own. SetSkillDataInfo stores the references first and fills the
 * remaining fields only when the instance has data; otherwise, earlier values stay in place.
 */
using UnityEngine;

public class GameStage_UI_MasterSKillButtonInfo : GameStage_UI_SkillButtonInfo
{
    #region Type Define.

    #endregion

    #region Variables & Properties.
    #endregion

    #region Monobehaviour Functions.
    #endregion

    #region Virtual
    public override void SetGUIData()
    {
    }

    public override void SetSkillDataInfo(SkillInstance _instance, GameCharacter _character)
    {
        m_SkillInstance = _instance;
        m_Character = _character;

        // The owner is refreshed only when a character is given, and it becomes null if the
        // character's Parent is not a HaObject.
        if (null != m_Character)
            m_OwnerObject = m_Character.Parent as HaObject;

        if (null != m_SkillInstance)
        {
            if (true == m_SkillInstance.DataSet.HasValue)
            {
                m_SkillFireFunction[(int)eSkillMode.E_SKILL_MODE_NONE] = _SkillNone;
                m_SkillFireFunction[(int)eSkillMode.E_SKILL_MODE_IMMEDIATE] = _SkillImmediateFire;
                m_SkillFireFunction[(int)eSkillMode.E_SKILL_MODE_DRAG] = _SkillDragFire;
                m_SkillFireFunction[(int)eSkillMode.E_SKILL_MODE_CANCEL] = _SkillCancel;
                 
                Skill_TemplateData td = m_SkillInstance.GetSkillTemplate();
                nSkillType = td.GetInteger(eSkillTemplateProperty.TYPE);
                m_nSkillRangeType = td.GetInteger(eSkillTemplateProperty.RANGE_TYPE);

                m_ToggleType = m_SkillInstance.SkillToggleType;
                // The template TYPE integer is cast directly to eSkillReady, so both enums rely on
                // the same numbering.
                m_SkillReady = (eSkillReady)nSkillType;

                // 기술 범위가 필요한 경우, 
                if ((int)eSkillTemplateRangeType.E_RANGE_TYPE_TARGET_CIRCLE == m_nSkillRangeType ||
                    (int)eSkillTemplateRangeType.E_RANGE_TYPE_SELF_CIRCLE == m_nSkillRangeType)
                {
                    // RANGE_DATA_2 is read only for circle ranges, and other range types keep the
                    // prior m_fRangeData2; RANGE_DATA_3 is read for every type.
                    m_fRangeData2 = td.GetFloat(eSkillTemplateProperty.RANGE_DATA_2);
                }
                m_fRangeData3 = td.GetFloat(eSkillTemplateProperty.RANGE_DATA_3);

                m_fSkillRange = m_SkillInstance.DataSet.Value.RANGE; // 사거리 
                m_nSkillTargetType = m_SkillInstance.DataSet.Value.TARGET; // target 의 유형
            }

        }
    }
    #endregion
    #region Member Functions.
    #endregion
}
