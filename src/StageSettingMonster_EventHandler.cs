/*
 * Shows a monster's icon and level in a stage preview. InitCharacter resolves the template by id
 * and stores the level, and then Refresh draws both onto the optional widgets.
 */
using UnityEngine;

public class StageSettingMonster_EventHandler : MonoBehaviour {

	[SerializeField] private UISprite		m_IconSprite;
	[SerializeField] private UILabel		m_LevelLabel;

	private CharacterTemplateData m_TemplateNode;
	private int m_nLevel;
	public StageSettingMonster_EventHandler()
	{

	}

	public void InitCharacter(int nCharTID, int nLevel)
	{
		m_TemplateNode = BaseManager<CharacterManager>.Instance.GetTemplate(nCharTID);
		m_nLevel = nLevel;
		Refresh();
	}
	public void Refresh()
	{
		// An unknown template id leaves both widgets showing whatever they held before.
		if (m_TemplateNode == null)
		{
			return;
		}

		string iconStr = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_TemplateNode, eCharacterInfoDataType.ICON);
		if (m_IconSprite != null)
			m_IconSprite.spriteName = iconStr;

		if (m_LevelLabel != null)
			m_LevelLabel.text = m_nLevel.ToString();
	}
}
