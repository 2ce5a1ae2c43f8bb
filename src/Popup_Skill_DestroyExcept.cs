/*
 * Keeps this popup element only for its own skill: the skill id at the configured property and
 * array index must equal the popup's SKILL_INDEX, or the GameObject is destroyed.
 */
using UnityEngine;

public class Popup_Skill_DestroyExcept : iPopupSystem
{
    [SerializeField] private int nArrayIndex;
    [SerializeField] private eCharacterSkillProperty m_eCharacterSkillProperty = eCharacterSkillProperty.SKILL;

    public override void UpdateComponent()
    {
        CharacterInstanceData oCharacterInstanceData = null;

        Popup_BaseInformation oPopBase = (Popup_BaseInformation)base.gameObject.GetComponentInParent<Popup_BaseInformation>();
        if (oPopBase == null)
            return;

        oCharacterInstanceData = oPopBase.CHARACTER_INSTANCE_DATA;

        if (oCharacterInstanceData == null)
            return;

        int nSkillIndex = GetSkillIndex(oCharacterInstanceData, m_eCharacterSkillProperty, nArrayIndex);
        // For example, a slot resolving to 1203 while the popup shows 1203 keeps the element; any
        // other id removes it.
        if (nSkillIndex != oPopBase.SKILL_INDEX)
        {
            Destroy(base.gameObject);
        }
    }
}
