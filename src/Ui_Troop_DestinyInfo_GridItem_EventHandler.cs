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
		string characterInfo = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharacterTreeIndex, eCharacterInfoDataType.ICON);
		string characterInfo2 = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharacterTreeIndex, eCharacterInfoDataType.NAME);
		// With no icon for the tree index, a blank icon and empty name are used, and a newline is
		// appended to the story.
		if (string.IsNullOrEmpty(characterInfo))
		{
			characterInfo = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.BLANK_ICON);
			characterInfo2 = string.Empty;
			strStroy = StringUtils.Append(new string[]
			{
				strStroy,
				"\n"
			});
		}
		if (this.m_CharacterIcon != null)
		{
			this.m_CharacterIcon.spriteName = characterInfo;
		}
		if (this.m_CharacterNameLabel != null)
		{
			this.m_CharacterNameLabel.text = BaseManager<StringTable>.Instance.GetString(characterInfo2);
		}
		if (this.m_DestinyStoryLabel != null)
		{
			this.m_DestinyStoryLabel.text = strStroy;
		}
	}
}
