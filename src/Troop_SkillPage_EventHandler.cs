/*
 * On enable, reloads the current character's skill instances by UUID and refreshes every skill
 * node. Nothing is refreshed when no character is selected or when the list is null or empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class Troop_SkillPage_EventHandler : MonoBehaviour
{
	[SerializeField]
	private List<SkillNode> m_listSkillNode = new List<SkillNode>();
	private List<SkillInstanceData> m_listSkillInstData = new List<SkillInstanceData>();

	public List<SkillInstanceData> LIST_SKILL_INST_DATA { get { return m_listSkillInstData; } }

	void OnEnable()
	{
		RefreshSkillNodes();
	}

	void RefreshSkillNodes()
	{
		if(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null) 
			return;

		// 스킬 데이터 갱신
		m_listSkillInstData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.UUID);

		if (m_listSkillInstData == null)
			return;

		// The previous list is already replaced by this point, so LIST_SKILL_INST_DATA exposes the
		// null or empty result.
		if (m_listSkillInstData.Count == 0)
			return;

		for (int i = 0; i < m_listSkillNode.Count; i++)
		{
			m_listSkillNode[i].RefreshSkill();
		}
	}
}
