/*
 * Sets the defence team title text from the string table, using the key given by the arena
 * template's defence team title.
 */
using UnityEngine;

public class PVP_Defence_DeckSetting_Title_EventHandler : BaseDeckSetting_Title_EventHandler
{
	[Header("[PVP_DefenceDeck_Title]")]

	[SerializeField]
	UILabel                          m_TitleName			= null;

	[SerializeField]
	UISprite						m_LeftDeco			= null;

	[SerializeField]
	UISprite						m_RightDeco			= null;

	[SerializeField]
	UISprite						m_MainDeco			= null;

	/// <summary>
	/// Only the title label is updated; nothing happens without one.
	/// </summary>
	public override void _DefenceDeckRefresh()
	{
		if (m_TitleName != null)
			m_TitleName.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.DEFENCE_TEAM_INFO_TITLE);
	}
}
