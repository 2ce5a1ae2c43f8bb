/*
 * Shows one of the player's main characters in a stage-setup slot. On Start it takes the entry at
 * a serialized index from the user's main-character list. Assigning CharacterData redraws the
 * icon, name, level and crest widgets. Each widget reference is optional and skipped when
 * unassigned, and a null character hides every assigned widget instead of clearing its content.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageSettingListChar_EventHandler : MonoBehaviour {

	/// <summary>
	/// Position of this slot in the main-character list; for example, with a list of 2 entries an
	/// index of 2 leaves the slot empty.
	/// </summary>
	[SerializeField] private int			m_MainIndex;
	[SerializeField] private UISprite		m_CharacterIcon;
	[SerializeField] private UILabel		m_CharacterName;
	[SerializeField] private UISprite		m_CharacterLevelSprite;
	[SerializeField] private UILabel		m_CharacterLevelLabel;				// 캐릭터 레벨 라벨.
	[SerializeField] private UISprite		m_CorpsSprite;				// 문장
	private CharacterInstanceData			m_instanceData;

	public StageSettingListChar_EventHandler()
	{

	}

	public CharacterInstanceData CharacterData
	{
		get { return m_instanceData; }
		// Every assignment triggers Refresh, even when the same character is assigned again.
		set 
		{ 
			m_instanceData = value;
			Refresh();
		}
	}

	void Start () 
	{
		InitCharacter();
	}

	public void InitCharacter()
	{
		List<CharacterInstanceData> list = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetMainCharacterList(true);
		// An index at or past the list length falls back to a null character, which Refresh turns
		// into a hidden slot.
		if( list.Count > m_MainIndex)
		{
			CharacterData = list[m_MainIndex];
		}
		else
		{
			CharacterData = null;
		}
	}

	public void Refresh()
	{
		// Null Setting
		if (CharacterData == null)
		{
			if (m_CharacterIcon != null)
				m_CharacterIcon.enabled = false;

			if (m_CharacterName != null)
				m_CharacterName.enabled = false;

			if (m_CharacterLevelSprite != null)
				m_CharacterLevelSprite.enabled = false;

			if (m_CharacterLevelLabel != null)
				m_CharacterLevelLabel.enabled = false;
			
			if (m_CorpsSprite != null)
				m_CorpsSprite.enabled = false;
			return;
		}

		if (m_CharacterIcon != null)
		{
			m_CharacterIcon.enabled = true;
			string iconStr = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharacterData.CharacterTemplate, eCharacterInfoDataType.ICON);
			// An empty icon lookup leaves the previous sprite in place rather than blanking it.
			if (!string.IsNullOrEmpty(iconStr))
				m_CharacterIcon.spriteName = iconStr;
		}

		if (m_CharacterName != null)
		{
			m_CharacterName.enabled = true;
			// The template lookup yields a string-table key, which is translated before it is
			// shown.
			string nameStr = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharacterData.CharacterTemplate, eCharacterInfoDataType.NAME);
			if (!string.IsNullOrEmpty(nameStr))
				m_CharacterName.text = BaseManager<StringTable>.Instance.GetString( nameStr );
		}

		if (m_CharacterLevelSprite != null)
		{
			m_CharacterLevelSprite.enabled = true;
		}

		if (m_CharacterLevelLabel != null)
		{
			m_CharacterLevelLabel.enabled = true;
			m_CharacterLevelLabel.text = CharacterData.LEVEL.ToString();
		}

		if (m_CorpsSprite != null)
		{
			m_CorpsSprite.enabled = true;
			// Unlike the icon, the crest sprite name is assigned without an emptiness check.
			m_CorpsSprite.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharacterData.CharacterTemplate, eCharacterInfoDataType.FLAG_ICON);
		}
	}
}
