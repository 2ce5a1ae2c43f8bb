/*
 * Hides both the area-damage and single-damage indicators when the object wakes, and carries the
 * inspector-chosen skill property and array index for this slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_SkillDamageRange : iPopupSystem
{
    [SerializeField] private GameObject m_objAreaDamage;
    [SerializeField] private GameObject m_objSingleDamage;
    [SerializeField] private int m_nArrayIndex;
    [SerializeField] private eCharacterSkillProperty m_eCharacterSkillProperty = eCharacterSkillProperty.MAIN_OPEN_SKILL;

    void Awake()
    {
        if (m_objAreaDamage != null)
            m_objAreaDamage.SetActive(false);

        if (m_objSingleDamage != null)
            m_objSingleDamage.SetActive(false);
    }
    public override void UpdateComponent()
    {
    }

    /// <summary>
    /// Returns true when any template in the list has MAX_TARGET equal to exactly 1. For example,
    /// maximum targets of 3 then 1 give true, and an empty list gives false.
    /// </summary>
    private bool IsSingleDamage(List<Skill_TemplateData> listSkillTemplateData)
    {
        foreach (Skill_TemplateData oSkillData in listSkillTemplateData)
        {
            int nMaxTarget = oSkillData.GetInteger(eSkillTemplateProperty.MAX_TARGET);

            if (nMaxTarget == 1)
                return true;
        }
        return false;
    }
}
