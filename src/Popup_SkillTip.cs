/*
 * Holds an inspector-set tooltip label and a skill slot (property plus array index); its refresh
 * hook leaves the popup unchanged.
 */
using UnityEngine;

public class Popup_SkillTip : iPopupSystem
{
    [SerializeField] private UILabel m_labelToolTip;
    [SerializeField] private int nArrayIndex;
    [SerializeField] private eCharacterSkillProperty m_eCharacterSkillProperty = eCharacterSkillProperty.SKILL;

    public override void UpdateComponent()
    {
    }
}
