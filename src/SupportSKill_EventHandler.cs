/*
 * Fills a support-skill row from a leader, a skill index and a troop. It shows the leader's crest,
 * the skill's icon and translated name, and the enhancement level. The skill parts are drawn only
 * when the skill manager finds the index; otherwise they keep their previous content.
 */
using UnityEngine;

public class SupportSKill_EventHandler : MonoBehaviour {

	public UISprite m_LeaderPropertyIcon;
	public UISprite m_SupportSkillIcon;
	public UILabel m_SkillName;
	public UILabel m_SkillEnhancement;

	private int m_nSkillIndex;

	private CharacterInstanceData m_LeaderCharacterInstanceData;
	private CharacterInstanceData m_troopINSTANCE_DATA;
	
	public void OnClick_TroopSupportSkill()
	{

	}

	public void UpdateSupportSkill(CharacterInstanceData leaderCharacterInstanceData, int skillIndex, CharacterInstanceData troopInstanceData, bool bShowCurrentSkillData = true)
	{
		m_nSkillIndex = skillIndex;
		m_LeaderCharacterInstanceData = leaderCharacterInstanceData;
		m_troopINSTANCE_DATA = troopInstanceData;

		// The leader is dereferenced before any check, so it must be non-null.
		string leaderIconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(leaderCharacterInstanceData.CharacterTemplate, eCharacterInfoDataType.FLAG_ICON);
		// Unity's bool conversion on a component is false for both unassigned and destroyed
		// objects.
		if (m_LeaderPropertyIcon)
		{
			m_LeaderPropertyIcon.spriteName = leaderIconName;
		}

		SkillDataSet skillDataSet;
		if ( BaseManager<SkillManager>.Instance.TryGetSkillDataSet (skillIndex, out skillDataSet) )
		{
			if( m_SupportSkillIcon )
			{
				string iconName = skillDataSet.ICON;
				m_SupportSkillIcon.spriteName = iconName;
			}

			if (m_SkillName)
			{
				string skillName = skillDataSet.NAME;
				m_SkillName.text = BaseManager<StringTable>.Instance.GetString(skillName);
			}

			if (m_SkillEnhancement)
			{
				// The troop must be non-null whenever the enhancement label is assigned.
				int reinforceValue = troopInstanceData.Reinforce;
				Transform parentTransform = this.gameObject.transform.parent;
				// Rows placed under this specific grid show the next enhancement level, so a
				// Reinforce of 2 is displayed as "+3".
				if (parentTransform && parentTransform.gameObject.name == "Grid_Hor_NextSupportSkillsUpperPart")
				{
					//+1로 그려줍니다.
					reinforceValue++;
				}
				m_SkillEnhancement.text = "+" + reinforceValue;
			}
		}
	}
}
