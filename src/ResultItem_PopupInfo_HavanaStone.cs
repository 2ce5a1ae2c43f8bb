using UnityEngine;

/// <summary>
/// Reward popup variant that also shows the item's first skill: when the instance has a skill at
/// index 0, the skill panel is activated and given that data.
/// </summary>
public class ResultItem_PopupInfo_HavanaStone : ResultItem_PopupInfo_Base
{
    [SerializeField]
    UI_Hero_ItemSkill_EventHandler m_ItemSkillEventHandler = null;

    public override void RefreshSkillInfo()
    {
        if (m_ItemSkillEventHandler == null)
            return;

        stItemSkillData stSkillData = new stItemSkillData();
        // When there is no skill at index 0, the panel's active state is left as it is in the
        // prefab.
        if (m_itemInstanceInfo.GetSkill(0, ref stSkillData) == true)
        {
            m_ItemSkillEventHandler.SelfObject.SetActive(true);
            m_ItemSkillEventHandler.ITEM_SKILL_DATA = stSkillData;
        }
    }
}
