/*
 * Fills one own-skill slot of the character popup with the skill's localized name and icon, and
 * shows a lock overlay when the character has not acquired that skill.
 */
using UnityEngine;

public class Popup_SelfSkillIcon : iPopupSystem
{
    [SerializeField] private UISprite m_spriteIcon;
    [SerializeField] private UILabel m_labelSkillName;
    [SerializeField] private GameObject m_objLock;

    /// <summary>
    /// Slot numbers start at 1 and UpdateComponent subtracts one, so ONE reads array index 0 of
    /// SKILL and TWO reads index 1.
    /// </summary>
    private enum eSelfSkills { ONE = 1, TWO = 2 }
    [SerializeField] private eSelfSkills m_eSelfSkillCount = eSelfSkills.ONE;

    public override void UpdateComponent()
    {
        if (m_spriteIcon == null)
            return;

        if (m_labelSkillName == null)
            return;

        if (m_objLock == null)
            return;

        CharacterInstanceData oCharacterInstanceData = null;

        Popup_BaseInformation oPopBase = base.gameObject.GetComponentInParent<Popup_BaseInformation>();
        if (oPopBase == null)
            return;

        //캐릭터 기본정보 가져오기
        oCharacterInstanceData = oPopBase.CHARACTER_INSTANCE_DATA;

        if (oCharacterInstanceData == null)
            return;

        SkillDataSet Result;
        Result = new SkillDataSet();

        // When the skill data for the slot cannot be fetched, nothing is changed, so the previous
        // name, icon and lock state stay.
        if (false == GetSkillInfo(oCharacterInstanceData, eCharacterSkillProperty.SKILL, (int)m_eSelfSkillCount - 1, ref Result))
            return;

        bool isAcquired = false;

        isAcquired = SkillIsAcquired(oCharacterInstanceData, eCharacterSkillProperty.SKILL, (int)m_eSelfSkillCount - 1);

        string strName = Result.NAME;
        string strIcon = Result.ICON;

        // NAME is a string table key, while ICON is used directly as the sprite name.
        m_labelSkillName.text = BaseManager<StringTable>.Instance.GetString(strName);
        m_spriteIcon.spriteName = strIcon;

        if (isAcquired == true)//습득됐다.
        {
            m_objLock.SetActive(false);
        }
        else//습득되지 않았다.
        {
            m_objLock.SetActive(true);
        }
    }
}
