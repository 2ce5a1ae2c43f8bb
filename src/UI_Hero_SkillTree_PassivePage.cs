/*
 * Shows the passive and team passive skill nodes of the character held by the page's event
 * handler. Refresh reads the skill tree templates for the character's TreeIndex, keeps those whose
 * mode is PASSIVE or TEAM_PASSIVE in the order the manager returns them, and hands them one by one
 * to the two serialized node arrays together with the user's saved data for each skill.
 * RefreshSelect keeps at most one node across both arrays marked as selected. The nodes reach back
 * to this page through PARENT_PAGE, which Awake and each refresh set.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Hero_SkillTree_PassivePage : UI_Hero_SkillTree_BasePage
{
    [SerializeField]
    private UI_Hero_SkillTree_InstanceInfo[] m_arrPassive;
    [SerializeField]
    private UI_Hero_SkillTree_InstanceInfo[] m_arrTeamPassive;

    /// <summary>
    /// Links nodes to the page before any click or refresh, skipping empty array slots.
    /// </summary>
    private void Awake()
    {
        if (m_arrPassive != null)
        {
            for (int i = 0; i < m_arrPassive.Length; ++i)
            {
                if (m_arrPassive[i] != null)
                {
                    m_arrPassive[i].PARENT_PAGE = this;
                }
            }
        }

        if (m_arrTeamPassive != null)
        {
            for (int i = 0; i < m_arrTeamPassive.Length; ++i)
            {
                if (m_arrTeamPassive[i] != null)
                {
                    m_arrTeamPassive[i].PARENT_PAGE = this;
                }
            }
        }
    }

    public override void Refresh()
    {
        // EVENT_HANDLER comes from the base page; with no character loaded nothing is redrawn and
        // the nodes keep their last state.
        CharacterInstanceData instanceData = EVENT_HANDLER.CHAR_INSTANCE_DATA;
        if (instanceData == null)
        {
            return;
        }

        // Passive nodes are filled before team passive nodes; each of the two calls fetches the
        // template list on its own.
        _RefreshPassive(instanceData);
        _RefreshTeamPassive(instanceData);
    }

    private void _RefreshPassive(CharacterInstanceData instanceData)
    {
        List<SkillTreeTemplate> treeTemplates = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplates(instanceData.TreeIndex);
        if (treeTemplates == null)
        {
            return;
        }

        if (m_arrPassive == null)
        {
            return;
        }

        // Templates keep the manager's order, so the n-th passive template goes to the n-th node.
        List<SkillTreeTemplate> passiveList = new List<SkillTreeTemplate>();
        for (int i = 0; i < treeTemplates.Count; ++i)
        {
            SkillTreeTemplate template = treeTemplates[i];
            if (template == null)
            {
                continue;
            }
            if (template.MODE_TYPE != eSkillTreeTemplateDataModeType.PASSIVE)
            {
                continue;
            }
            passiveList.Add(template);
        }

        // Every node is first reset and refreshed with no template, so a node left without a
        // matching template ends in the reset, locked look.
        for (int i = 0; i < m_arrPassive.Length; ++i)
        {
            m_arrPassive[i].SKILL_TREE_INSTANCE = null;
            m_arrPassive[i].SKILL_TREE_TEMPLATE = null;
            m_arrPassive[i].OWNER = null;
            m_arrPassive[i].PARENT_PAGE = this;
            m_arrPassive[i].Refresh();
        }

        // Templates beyond the node count are dropped; 7 passive templates and 5 nodes fill nodes
        // 0 to 4. Filled nodes are refreshed a second time here, now with data.
        for (int i = 0; i < passiveList.Count; ++i)
        {
            if (i >= m_arrPassive.Length)
            {
                break;
            }

            // The saved entry may be null for a skill with no saved data; the node then treats its
            // level as 0.
            SkillTreeInstance treeInstance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeData(instanceData.UUID, passiveList[i].SKILL_DATA_ID);

            m_arrPassive[i].SKILL_TREE_INSTANCE = treeInstance;
            m_arrPassive[i].SKILL_TREE_TEMPLATE = passiveList[i];
            m_arrPassive[i].OWNER = instanceData;
            m_arrPassive[i].PARENT_PAGE = this;
            m_arrPassive[i].Refresh();

        }
    }

    private void _RefreshTeamPassive(CharacterInstanceData instanceData)
    {
        List<SkillTreeTemplate> treeTemplates = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplates(instanceData.TreeIndex);
        if (treeTemplates == null)
        {
            return;
        }

        if (m_arrTeamPassive == null)
        {
            return;
        }

        // Same steps as _RefreshPassive, but for TEAM_PASSIVE templates and the team nodes.
        List<SkillTreeTemplate> teamPassiveList = new List<SkillTreeTemplate>();
        for (int i = 0; i < treeTemplates.Count; ++i)
        {
            SkillTreeTemplate template = treeTemplates[i];
            if (template == null)
            {
                continue;
            }
            if (template.MODE_TYPE != eSkillTreeTemplateDataModeType.TEAM_PASSIVE)
            {
                continue;
            }
            teamPassiveList.Add(template);
        }

        for (int i = 0; i < m_arrTeamPassive.Length; ++i)
        {
            m_arrTeamPassive[i].SKILL_TREE_INSTANCE = null;
            m_arrTeamPassive[i].SKILL_TREE_TEMPLATE = null;
            m_arrTeamPassive[i].OWNER = null;
            m_arrTeamPassive[i].PARENT_PAGE = this;
            m_arrTeamPassive[i].Refresh();
        }

        for (int i = 0; i < teamPassiveList.Count; ++i)
        {
            if (i >= m_arrTeamPassive.Length)
            {
                break;
            }

            SkillTreeInstance treeInstance = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreeData(instanceData.UUID, teamPassiveList[i].SKILL_DATA_ID);
            
            m_arrTeamPassive[i].SKILL_TREE_INSTANCE = treeInstance;
            m_arrTeamPassive[i].SKILL_TREE_TEMPLATE = teamPassiveList[i];
            m_arrTeamPassive[i].OWNER = instanceData;
            m_arrTeamPassive[i].PARENT_PAGE = this;
            m_arrTeamPassive[i].Refresh();
        }
    }

    public override void RefreshSelect(UI_Hero_SkillTree_InstanceInfo selectInstanceInfo)
    {
        if (selectInstanceInfo == null)
        {
            // A null selection falls back to the first passive node.
            selectInstanceInfo = m_arrPassive[0];
        }

        // The base handling runs before the check marks are updated.
        base.RefreshSelect(selectInstanceInfo);

        UI_Hero_SkillTree_InstanceInfo instanceInfo = null;
        if (m_arrPassive != null)
        {
            for (int i = 0; i < m_arrPassive.Length; ++i)
            {
                instanceInfo = m_arrPassive[i];
                if (instanceInfo == null)
                {
                    continue;
                }
                // Compared by reference, so only the chosen node shows its check mark; if it is in
                // neither array, none do.
                instanceInfo.SELECT_SKILL_TREE = (instanceInfo == selectInstanceInfo);
            }
        }

        if (m_arrTeamPassive != null)
        {
            for (int i = 0; i < m_arrTeamPassive.Length; ++i)
            {
                instanceInfo = m_arrTeamPassive[i];
                if (instanceInfo == null)
                {
                    continue;
                }
                instanceInfo.SELECT_SKILL_TREE = (instanceInfo == selectInstanceInfo);
            }
        }
    }
}
