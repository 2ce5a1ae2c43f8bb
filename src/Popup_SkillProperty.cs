/*
 * Validates what the skill-property popup needs: its six UI references, the parent base
 * information and the character's data. It then resolves the character's skill set. The
 * CHARACTER_SKILL id from the character template goes to CharacterManager, and the MAIN_OPEN_SKILL
 * list of the result is read. The method returns early when any of these is missing or the list is
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_SkillProperty : iPopupSystem
{
    [SerializeField] private UISprite m_spriteProperty;
    [SerializeField] private UILabel m_labelPropertyDesc;
    [SerializeField] private GameObject m_objInitiatorTip;
    [SerializeField] private UISprite m_spriteInitiatorEffect;
    [SerializeField] private GameObject m_objReceiverTip;
    [SerializeField] private UISprite m_spriteReceiverEffect;

    public override void UpdateComponent()
    {
        if (m_spriteProperty == null)
            return;

        if (m_labelPropertyDesc == null)
            return;

        if (m_objInitiatorTip == null)
            return;

        if (m_objReceiverTip == null)
            return;

        if (m_spriteInitiatorEffect == null)
            return;

        if (m_spriteReceiverEffect == null)
            return;

        // GetBaseInfo's result is cast to Popup_BaseInformation to reach the character data.
        Popup_BaseInformation oPopBase = (Popup_BaseInformation)GetBaseInfo();
        if (oPopBase == null)
            return;

        CharacterInstanceData oCharacterInstanceData = null;

        oCharacterInstanceData = oPopBase.CHARACTER_INSTANCE_DATA;

        if (oCharacterInstanceData == null)
            return;

        // The template stores only a skill-set id; an empty id stops the update before any manager
        // lookup.
        string szSkill = oCharacterInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);

        if (string.IsNullOrEmpty(szSkill))
            return;

        CharacterSkillData oCharacterSkillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(szSkill);
        if (oCharacterSkillData == null)
            return;

        List<string> listInt = oCharacterSkillData.GetListString(eCharacterSkillProperty.MAIN_OPEN_SKILL);
        if (listInt == null)
            return;

        if (listInt.Count < 1)
            return;
    }
}
