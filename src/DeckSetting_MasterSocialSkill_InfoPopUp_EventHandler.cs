/*
 * Skill info popup. Show moves it to a world position, fills the name, level and description
 * labels, and activates it. Close deactivates it.
 */
using UnityEngine;

public class DeckSetting_MasterSocialSkill_InfoPopUp_EventHandler : CacheObject 
{
    [SerializeField] private UILabel m_SkillNameLabel;
    [SerializeField] private UILabel m_SkillLVLabel;
    [SerializeField] private UILabel m_SkillDescLabel;

    public void Show(Vector3 position, string name, string level, string desc)
    {
        SelfTransform.position = position;

        if (m_SkillNameLabel != null)
        {
            m_SkillNameLabel.text = name;
        }

        if (m_SkillLVLabel != null)
        {
            // A level of "3" displays as "Lv 3".
            m_SkillLVLabel.text = StringUtils.Append("Lv ", level);          
        }

        if (m_SkillDescLabel != null)
        {
            m_SkillDescLabel.text = desc;      
        }

        SelfObject.SetActive(true);
    }
    
    public void Close()
    {
        SelfObject.SetActive(false);
    }

}
