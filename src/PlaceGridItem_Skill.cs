/*
 * Fills a skill entry with the owning character's icon, level and name and the skill's tooltip
 * text, leaving a widget unchanged when its value is empty or the widget is unassigned.
 */
using UnityEngine;

//CampMain 버튼위에 마우스 커서를 올려서 캠프버프를 직접 확인할때 사용되는 GridItem입니다.
public class PlaceGridItem_Skill : MonoBehaviour {

	[SerializeField]
	private UISprite m_CharacterSprite;
	[SerializeField]
	private UILabel m_CharacterLevel;
	[SerializeField]
	private UILabel m_CharacterName;
	[SerializeField]
	private UILabel m_SkillTooltip;
	[SerializeField]
	private UISprite m_TendType;
	[SerializeField]
	private UISprite m_JobType;
	[SerializeField]
	private UISprite m_ArmourType;

	public void SetSkill_Instance(SkillInstance instanceData)
	{
		// The do-while(false) block lets each missing prerequisite break out early, so a null
		// skill or owner leaves every widget as it was.
		do 
		{
			if (instanceData == null)
				break;

			GameCharacter gameChar = instanceData.Owner;
			if (gameChar == null)
				break;

			var characterIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(gameChar.ObjectData, eCharacterInfoDataType.ICON);
			if (!string.IsNullOrEmpty( characterIcon ) && m_CharacterSprite != null)
			{
				m_CharacterSprite.spriteName = characterIcon;
			}

			int characterLevel = gameChar.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_LEVEL);
			if (m_CharacterLevel != null)
				m_CharacterLevel.text = characterLevel.ToString();

			// Unlike the tooltip, the name is shown as CharacterManager returns it, without a
			// StringTable lookup.
			var characterName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(gameChar.ObjectData, eCharacterInfoDataType.NAME );
			if (!string.IsNullOrEmpty (characterName) && m_CharacterName != null)
			{
				m_CharacterName.text = characterName;
			}

			if (instanceData.DataSet.HasValue)
			{
				var skillTooltip = instanceData.DataSet.Value.TOOLTIP;
				if (!string.IsNullOrEmpty(skillTooltip))
				{
					// A key that StringTable resolves to an empty string leaves the previous
					// tooltip text in place.
					string result = BaseManager<StringTable>.Instance.GetString( skillTooltip );
					if (!string.IsNullOrEmpty( result ) && m_SkillTooltip != null)
						m_SkillTooltip.text = result;
				}
			}

		} while (false);
		
	}
}
