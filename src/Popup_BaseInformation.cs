/*
 * Holds the data a popup shows: a character instance, a skill index, an index and an item
 * template. Popup_ItemExporter fills the item template, and child components such as
 * Popup_CoolTime and Popup_PassiveToolTip read the character through GetComponentInParent.
 */
using UnityEngine;

public class Popup_BaseInformation : MonoBehaviour {

	private CharacterInstanceData	m_characterInstanceData;
	private int						nSkillIndex;
	private int						nIndex;
	private BaseItemTemplate		m_itemTemplate;

	public BaseItemTemplate ITEM_TEMPLATE
	{
		get { return m_itemTemplate; }
		set { m_itemTemplate = value; }
	}

	public int SKILL_INDEX
	{
		get { return nSkillIndex; }
		set { nSkillIndex = value; }
	}

	public int INDEX
	{
		get { return nIndex; }
		set { nIndex = value; }
	}

	public CharacterInstanceData CHARACTER_INSTANCE_DATA
	{
		get { return m_characterInstanceData; }
		set { m_characterInstanceData = value; }
	}
}
