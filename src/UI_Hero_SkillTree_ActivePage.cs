/*
 * Fills three groups of skill tree slots with the current character's templates and saved skill
 * state, and marks the chosen slot as selected. Refresh runs _RefreshGroup for groups 1 to 3, each
 * tied to its own serialized array. RefreshSelect reports the choice through the base class, then
 * updates every slot's flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Hero_SkillTree_ActivePage : UI_Hero_SkillTree_BasePage
{
	[SerializeField]
	private UI_Hero_SkillTree_InstanceInfo[] m_arrActive_1;
	[SerializeField]
	private UI_Hero_SkillTree_InstanceInfo[] m_arrActive_2;
	[SerializeField]
	private UI_Hero_SkillTree_InstanceInfo[] m_arrActive_3;

	/// <summary>
	/// Links every non-null slot in all three groups back to this page when the component awakes.
	/// </summary>
	private void Awake()
	{
		if (m_arrActive_1 != null)
		{
			for (int i = 0; i < m_arrActive_1.Length; ++i)
			{
				if (m_arrActive_1[i] != null)
				{
					m_arrActive_1[i].PARENT_PAGE = this;
				}
			}
		}
		if (m_arrActive_2 != null)
		{
			for (int i = 0; i < m_arrActive_2.Length; ++i)
			{
				if (m_arrActive_2[i] != null)
				{
					m_arrActive_2[i].PARENT_PAGE = this;
				}
			}
		}
		if (m_arrActive_3 != null)
		{
			for (int i = 0; i < m_arrActive_3.Length; ++i)
			{
				if (m_arrActive_3[i] != null)
				{
					m_arrActive_3[i].PARENT_PAGE = this;
				}
			}
		}
	}

	public override void Refresh()
	{
		CharacterInstanceData instanceData = EVENT_HANDLER.CHAR_INSTANCE_DATA;
		if (instanceData == null)
		{
			return;
		}
		_RefreshGroup(instanceData, 1);
		_RefreshGroup(instanceData, 2);
		_RefreshGroup(instanceData, 3);
	}

	private void _RefreshGroup(CharacterInstanceData instanceData, int nGroupID)
	{
		List<SkillTreeTemplate> skillTreeTemplates = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplates(instanceData.TreeIndex, nGroupID);
		if (skillTreeTemplates == null)
		{
			return;
		}

		// Only group IDs 1, 2 and 3 map to an array; any other ID leaves this null, and the method
		// returns with nothing drawn.
		UI_Hero_SkillTree_InstanceInfo[] m_TargetPage = null;
		if (nGroupID == 1)
		{
			m_TargetPage = m_arrActive_1;
		}
		else if (nGroupID == 2)
		{
			m_TargetPage = m_arrActive_2;
		}
		else if (nGroupID == 3)
		{
			m_TargetPage = m_arrActive_3;
		}

		if (m_TargetPage == null)
		{
			return;
		}

		// Every slot is cleared and redrawn first, so slots past the template count end up empty;
		// for example, 5 slots and 3 templates leave slots 3 and 4 blank.
		for (int j = 0; j < m_TargetPage.Length; ++j)
		{
			m_TargetPage[j].SKILL_TREE_INSTANCE = null;
			m_TargetPage[j].SKILL_TREE_TEMPLATE = null;
			m_TargetPage[j].OWNER = null;
			m_TargetPage[j].PARENT_PAGE = this;
			m_TargetPage[j].Refresh();
		}
		// Stops at the shorter of the template list and the slot array; each skill's saved state
		// is looked up by the character UUID and the template's SKILL_DATA_ID.
		for (int j = 0; j < skillTreeTemplates.Count && j < m_TargetPage.Length; ++j)
		{
			SkillTreeInstance skillTreeInstance =
					BaseManager<UserManager>.Instance
					.GetSelf().Skill_Tree_Instance.GetSkillTreeData(instanceData.UUID, skillTreeTemplates[j].SKILL_DATA_ID);
			m_TargetPage[j].SKILL_TREE_INSTANCE = skillTreeInstance;
			m_TargetPage[j].SKILL_TREE_TEMPLATE = skillTreeTemplates[j];
			m_TargetPage[j].OWNER = instanceData;
			m_TargetPage[j].PARENT_PAGE = this;
			m_TargetPage[j].Refresh();
		}
	}

	public override void RefreshSelect(UI_Hero_SkillTree_InstanceInfo selectInstanceInfo)
	{
		// A null selection falls back to the first slot of group 1.
		if (selectInstanceInfo == null)
		{
			selectInstanceInfo = m_arrActive_1[0];
		}
		base.RefreshSelect(selectInstanceInfo);
		
		// Each slot's flag becomes true only when it is the selected object, which clears the
		// highlight from the previously chosen slot in any group.
		UI_Hero_SkillTree_InstanceInfo InstanceInfo = null;
		if (m_arrActive_1 != null)
		{
			for (int j = 0; j < m_arrActive_1.Length; ++j)
			{
				InstanceInfo = m_arrActive_1[j];
				if (InstanceInfo == null)
				{
					continue;
				}
				InstanceInfo.SELECT_SKILL_TREE = (InstanceInfo == selectInstanceInfo);
			}
		}
		if (m_arrActive_2 != null)
		{
			for (int j = 0; j < m_arrActive_2.Length; ++j)
			{
				InstanceInfo = m_arrActive_2[j];
				if (InstanceInfo == null)
				{
					continue;
				}
				InstanceInfo.SELECT_SKILL_TREE = (InstanceInfo == selectInstanceInfo);
			}
		}
		if (m_arrActive_3 != null)
		{
			for (int j = 0; j < m_arrActive_3.Length; ++j)
			{
				InstanceInfo = m_arrActive_3[j];
				if (InstanceInfo == null)
				{
					continue;
				}
				InstanceInfo.SELECT_SKILL_TREE = (InstanceInfo == selectInstanceInfo);
			}
		}
	}
}
