/*
 * Weapon reward popup that shows the item's first skill: when index 0 holds a skill, the skill
 * panel is activated and filled.
 */
using UnityEngine;

public class ResultItem_PopupInfo_Weapone : ResultItem_PopupInfo_Base
{
    [SerializeField]
    UI_Hero_ItemSkill_EventHandler m_ItemSkillEventHandler = null;

    public override void RefreshSkillInfo()
    {
        if (m_ItemSkillEventHandler == null)
            return;

        stItemSkillData stSkillData = new stItemSkillData();
        if (m_itemInstanceInfo.GetSkill(0, ref stSkillData) == true)
        {
            m_ItemSkillEventHandler.SelfObject.SetActive(true);
            m_ItemSkillEventHandler.ITEM_SKILL_DATA = stSkillData;
        }
    }
}
