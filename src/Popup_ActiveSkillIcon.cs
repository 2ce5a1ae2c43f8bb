/*
 * Shows the main open skill of the character held by the nearest Popup_BaseInformation ancestor:
 * the skill's localized name goes to the label and its icon name to the sprite.
 */
using UnityEngine;

public class Popup_ActiveSkillIcon : iPopupSystem
{
    [SerializeField]
    private UISprite m_spriteIcon;

    [SerializeField]
    private UILabel m_labelSkillName;

    public override void UpdateComponent()
    {
        if (m_spriteIcon == null) return;
        if (m_labelSkillName == null) return;

        CharacterInstanceData pInstance = null;

        Popup_BaseInformation pParentPopup = gameObject.GetComponentInParent<Popup_BaseInformation>();
        if (pParentPopup == null) return;
        pInstance = pParentPopup.CHARACTER_INSTANCE_DATA;

        if (pInstance == null) return;
        SkillDataSet sSkillData = new SkillDataSet();

        // GetSkillInfo fills sSkillData by ref; on a false return, as on any earlier null, both
        // widgets keep their previous contents.
        if (GetSkillInfo(pInstance, eCharacterSkillProperty.MAIN_OPEN_SKILL, 0, ref sSkillData) == false) return;

        string name = sSkillData.NAME;
        string path = sSkillData.ICON;

        m_labelSkillName.text = BaseManager<StringTable>.Instance.GetString(name);
        m_spriteIcon.spriteName = path;
    }
}
