/*
 * Shows the icon of the skill on a character's equipped Havana stone, and opens a detail popup for
 * that skill. Assigning CHARACTER_INSTANCE_DATA caches the character template and runs Init, which
 * runs Refresh. Refresh and ShowPopUp resolve the skill the same way: they take the stone from the
 * character's part slot, read its first skill, parse SKILL_ID to an int and look up the
 * SkillDataSet in SkillManager.
 */
using UnityEngine;

public class DeckSetting_HavanaSkillGridItem_EventHandler : CacheObject {

	[SerializeField]
	private UISprite												m_SkillSprite;

	[SerializeField]
	private DeckSetting_MasterSocialSkill_InfoPopUp_EventHandler	m_MasterSocialSkillInfoPopUp;

	private CharacterInstanceData									m_CharacterInstanceData;
	private CharacterTemplateData									m_CharacterTemplateData;

	private eCampIndexType m_eCampIndex;

	public eCampIndexType CampIndex
	{
		get { return m_eCampIndex; }
		set { m_eCampIndex = value; }
	}

	public CharacterInstanceData CHARACTER_INSTANCE_DATA
	{
		get { return m_CharacterInstanceData; }
		set
		{
			m_CharacterInstanceData = value;
			// The value must be non-null, because its CharacterTemplate is read right away.
			m_CharacterTemplateData = m_CharacterInstanceData.CharacterTemplate;
			Init();
		}
	}

	void Awake () 
	{
		
	}

	// Use this for initialization
	public void Init () 
	{
		Refresh();
	}
	
	public void Refresh () 
	{
		if(m_CharacterInstanceData == null) 
			return;
		// Hidden first, so the sprite stays hidden when there is no stone, no skill at index 0, or
		// no skill data.
		m_SkillSprite.enabled = false;
		ItemInstanceInfo HavanaStone = CHARACTER_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
		if(HavanaStone == null)
			return;
		stItemSkillData skill = new stItemSkillData();
		if(HavanaStone.GetSkill(0, ref skill))
		{
			int skillId = 0;
			// If parsing fails, skillId stays 0 and that id goes to the lookup.
			int.TryParse(skill.SKILL_ID, out skillId);
			SkillDataSet skillData;
			if(BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillId, out skillData) && m_SkillSprite != null)
			{
				m_SkillSprite.enabled = true;
				m_SkillSprite.spriteName = skillData.ICON;
			}
		}
	}

	public void ShowPopUp()
	{
		if(m_MasterSocialSkillInfoPopUp != null)
		{
			ItemInstanceInfo HavanaStone = CHARACTER_INSTANCE_DATA.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
			if(HavanaStone != null)
			{
				stItemSkillData skill = new stItemSkillData();
				if(HavanaStone.GetSkill(0, ref skill))
				{
					int skillId = 0;
					int.TryParse(skill.SKILL_ID, out skillId);
					SkillDataSet skillData;
					if(BaseManager<SkillManager>.Instance.TryGetSkillDataSet(skillId, out skillData))
					{
						string skillName = skillData.NAME;
						string skillDesc = skillData.TOOLTIP;
						skillName = BaseManager<StringTable>.Instance.GetString( skillName );
						int login_name = skill.SKILL_LEVEL;
						// The tooltip is filled with the skill's stats at the level stored on the
						// stone.
						skillDesc = BaseManager<StringTable>.Instance.GetStatApply( skillDesc, System.Convert.ToInt32(skill.SKILL_ID), skill.SKILL_LEVEL);
						// The popup is anchored at the grid sprite's world position, and the level
						// is passed as text.
						m_MasterSocialSkillInfoPopUp.Show(m_SkillSprite.transform.position, BaseManager<StringTable>.Instance.GetString(skillName),login_name.ToString(),skillDesc);
					}
				}
			}
		}
	}
	
	public void ClosePopUp()
	{
		if(m_MasterSocialSkillInfoPopUp != null)
		{
			m_MasterSocialSkillInfoPopUp.Close();
		}
	}
}
