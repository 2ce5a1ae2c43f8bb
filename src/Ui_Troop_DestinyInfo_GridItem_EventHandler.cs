/*
 * Fills one destiny info row with a character's icon, name and story text, and falls back to a
 * blank icon and an empty name when the character has no icon.
 */
using UnityEngine;

public class UI_Troop_DestinyInfo_GridItem_EventHandler : BaseScrollItem
{
	[SerializeField]
	private UISprite m_CharacterIcon;

	[SerializeField]
	private UILabel m_CharacterNameLabel;

	[SerializeField]
	private UILabel m_DestinyStoryLabel;

	public void init(int CharacterTreeIndex, string strStroy)
	{
		string iconName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharacterTreeIndex, eCharacterInfoDataType.ICON);
		string nameKey = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharacterTreeIndex, eCharacterInfoDataType.NAME);
		// With no icon, the name key is cleared and a newline is appended to the story text.
		if (string.IsNullOrEmpty(iconName))
		{
			iconName = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.BLANK_ICON);
			nameKey = string.Empty;
			strStroy = StringUtils.Append(new string[]
			{
				strStroy,
				"\n"
			});
		}
		if (this.m_CharacterIcon != null)
		{
			this.m_CharacterIcon.spriteName = iconName;
		}
		if (this.m_CharacterNameLabel != null)
		{
			this.m_CharacterNameLabel.text = BaseManager<StringTable>.Instance.GetString(nameKey);
		}
		if (this.m_DestinyStoryLabel != null)
		{
			this.m_DestinyStoryLabel.text = strStroy;
		}
	}
}
