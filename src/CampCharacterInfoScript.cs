/*
 * Fills a camp panel's icon, name, level and camp-skill widgets from a character object. Icon and
 * name keys come from CharacterManager, and the name and skill tooltip are turned into display
 * text through StringTable.
 */
using UnityEngine;

public class CampCharacterInfoScript : MonoBehaviour {

    [SerializeField]
	private UISprite m_CharacterIcon;
	[SerializeField]
	private UILabel m_CharacterName;
	[SerializeField]
	private UILabel m_CharacterLevel;
	[SerializeField]
	private UILabel m_CharacterCampSkill;
	
	public void SetCharacter(BaseObject CharacterInfo)
	{
		// A null character blanks all four widgets, so passing null clears the panel.
		if(null == CharacterInfo)
		{
			m_CharacterIcon.spriteName = string.Empty;
			m_CharacterName.text = string.Empty;
			m_CharacterLevel.text = string.Empty;
			m_CharacterCampSkill.text = string.Empty;
			return;
		}

		var characterIcon = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharacterInfo.ObjectData , eCharacterInfoDataType.ICON);
		var characterName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharacterInfo.ObjectData , eCharacterInfoDataType.NAME);
		// The level is read from the custom data of the character's Parent, not from the character
		// itself.
		int characterLevel = CharacterInfo.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_LEVEL);

		m_CharacterIcon.spriteName = characterIcon;
		m_CharacterName.text = BaseManager<StringTable>.Instance.GetString(characterName);
		m_CharacterLevel.text = characterLevel.ToString();
        // The skill label is cleared first so it stays empty unless the object is a GameCharacter
        // whose camp passive has a data set.
        m_CharacterCampSkill.text = string.Empty;

		GameCharacter gameChar = CharacterInfo as GameCharacter;
		if( gameChar != null)
		{
			SkillInstance campSkill = gameChar.GetCampPassive();
			if( campSkill != null && campSkill.DataSet.HasValue )
			{
				var dataSet = campSkill.DataSet.Value;

				var dataSet_Tooltip = dataSet.TOOLTIP;
				m_CharacterCampSkill.text = BaseManager<StringTable>.Instance.GetString( dataSet_Tooltip );
			}
			
		}
	}
}
