/*
 * Updates a linked troop property view. Then, if the character's skill data lists at least one
 * main-open skill, it sets a label from the string table.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillProperty_EventHandler : MonoBehaviour
{
	[SerializeField]
	private UILabel m_labelProperty = null;

	[SerializeField]
	private TroopProperty_EventHandler m_troopProperty = null;

	private void _UpdateTroopProperty(CharacterInstanceData charInstData)
	{
		if (m_troopProperty == null)
			return;

		m_troopProperty.UpdateTroopProperty(charInstData);
	}

	/// <summary>
	/// The troop view is updated first, even for null data. Any missing piece after that returns
	/// and leaves the label as it was.
	/// </summary>
	public void UpdateSkillType(CharacterInstanceData charInstData)
	{
		_UpdateTroopProperty(charInstData);

		if (charInstData == null)
			return;

		if (m_labelProperty == null)
			return;
		
		// 캐릭터의 마지막 스킬 정보 확인
		string strSkill = charInstData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
		if (string.IsNullOrEmpty(strSkill))
			return;
		
		CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strSkill);
		if (skillData == null)
			return;
		
		List<string> listMainSkill = skillData.GetListString(eCharacterSkillProperty.MAIN_OPEN_SKILL);
		if (listMainSkill == null)
			return;

		if (listMainSkill.Count < 1)
			return;
		
		// The label gets the character's NAME info, passed through the string table. The main
		// skill list only decides whether the label is set.
		string strMainSkill = BaseManager<CharacterManager>.Instance.GetCharacterInfo(charInstData.CharacterTemplate, eCharacterInfoDataType.NAME);
		strMainSkill = BaseManager<StringTable>.Instance.GetString(strMainSkill);
		
		m_labelProperty.text = strMainSkill;
	}
}
