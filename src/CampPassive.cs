/*
 * Keeps a deduplicated list of passive skill instances for one slot, addressed by Column and Row,
 * and raises m_bChange whenever the position or the list changes. Skills are added per character
 * through AddSkillByCharacter and removed per character by matching each instance's Owner.
 * ApplyPassive walks the stored skills and asks SkillManager to create every template listed for
 * the requested combo type.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampPassive
{
    /// <summary>
    /// Dirty flag set by the Row and Column setters and by adding or removing a skill; this class
    /// never clears it, so whoever reads it has to reset it.
    /// </summary>
    public bool m_bChange = false;
    /// <summary>
    /// Stays -1 until a position is assigned; m_nRow works the same way.
    /// </summary>
    public int m_nColumn = -1;

    public int Column
    {
        get
        {
            return m_nColumn;
        }
        set
        {
            m_nColumn = value;
            m_bChange = true;
        }
    }

    public int m_nRow = -1;
    public int Row
    {
        get
        {
            return m_nRow;
        }
        set
        {
            m_nRow = value;
            m_bChange = true;
        }
    }

    /// <summary>
    /// Holds each instance at most once, because every addition goes through AddSkill's IsSkill
    /// check.
    /// </summary>
    protected List<SkillInstance> m_listSkillInstance = new List<SkillInstance>();

    public void AddSkillByCharacter(BaseObject characterObject)
    {
        // Any object that is not a GameCharacter is ignored.
        GameCharacter gameCharacter = characterObject as GameCharacter;
        if (gameCharacter == null)
            return;

        // Skills are added in this order: the camp passive, then the passive skills, then the team
        // passives. AddSkill drops any instance already held, so a skill that appears in more than
        // one list is stored once.
        SkillInstance campPassive = gameCharacter.GetCampPassive();
        if (campPassive != null)
            AddSkill(campPassive);

        List<SkillInstance> passiveSkills = gameCharacter.GetPassiveSkills();
        for (int i = 0; i < passiveSkills.Count; i++)
        {
            AddSkill(passiveSkills[i]);
        }

        List<SkillInstance> PassiveTeamSkills = gameCharacter.GetTeamPassiveSkills();
        for (int i = 0; i < PassiveTeamSkills.Count; i++)
        {
            AddSkill(PassiveTeamSkills[i]);
        }
    }

    public void AddSkill(SkillInstance skillInstance)
    {
        if (IsSkill(skillInstance) == false)
        {
            m_listSkillInstance.Add(skillInstance);
            m_bChange = true;
        }
    }

    public void RemoveSkill(SkillInstance skillInstance)
    {
        // Sets m_bChange even when the instance was not held, since the result of List.Remove is
        // not checked.
        m_listSkillInstance.Remove(skillInstance);
        m_bChange = true;
    }

    public void RemoveSkillByCharacter(BaseObject characterObject)
    {
        // Matches are gathered first because removing items from m_listSkillInstance inside its
        // own foreach would throw InvalidOperationException.
        List<SkillInstance> listSkill = new List<SkillInstance>();
        foreach (SkillInstance skillInstance in m_listSkillInstance)
        {
            if (skillInstance.Owner == characterObject)
            {
                listSkill.Add(skillInstance);
            }
        }

        foreach (SkillInstance skillInstance in listSkill)
        {
            RemoveSkill(skillInstance);
        }
    }

    public List<SkillInstance> GetSkill(BaseObject characterObject)
    {
        // Returns a new list, so callers can change it without touching the stored set; the
        // instances themselves are shared.
        List<SkillInstance> list = new List<SkillInstance>();

        foreach (SkillInstance skillInstance in m_listSkillInstance)
        {
            if (skillInstance.Owner == characterObject)
            {
                list.Add(skillInstance);
            }
        }

        return list;
    }

    public List<SkillInstance> GetAllSkill()
    {
        List<SkillInstance> list = new List<SkillInstance>();

        foreach (SkillInstance skillInstance in m_listSkillInstance)
        {
            list.Add(skillInstance);
        }

        return list;
    }

    public bool IsSkill(SkillInstance instanceData)
    {
        return m_listSkillInstance.Contains(instanceData);
    }

    public void ClearSkill()
    {
        m_listSkillInstance.Clear();
    }

    public void ApplyPassive(eSkillComboType comboType)
    {
        foreach (SkillInstance skillInstance in m_listSkillInstance)
        {
            // Entries with no DataSet are skipped before DataSet.Value is read.
            if (skillInstance == null || skillInstance.DataSet == null)
                continue;

            // Lists the template ids for the requested combo type; a null list means that skill
            // has none.
            List<int> listSkillStart = skillInstance.DataSet.Value.GetPropertyList(comboType);
            if (listSkillStart != null)
            {
                foreach (int skillStart in listSkillStart)
                {
                    Skill_TemplateData templates = BaseManager<SkillManager>.Instance.GetTemplateData(skillStart);
                    if (templates != null)
                    {
                        // Each found template is created as SKILL_START, with the passive's
                        // instance as its source and no character, whichever comboType was
                        // requested.
                        BaseManager<SkillManager>.Instance.CreateSkill(
                            eSkillComboType.SKILL_START, skillInstance, templates, (GameCharacter) null, false, false, 0f);
                    }
                }
            }

        }
    }

}
