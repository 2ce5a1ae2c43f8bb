/*
 * Runs a character's skill tab. It loads the current character's skill instance list and skill
 * table, pushes the table into every grid item, makes itself each item's parent, then calls
 * UpdateInfo with each item's index and refreshes them all. It also hosts the description panel
 * and the tooltip popup that items open. Awake registers this object with TroopManager as
 * TROOP_SKILL_PAGE.
 */
using System.Collections.Generic;
using UnityEngine;

public class Troop_SkillTab_EventHandler : MonoBehaviour
{
	[SerializeField]
	private Troop_SkillDesc m_SkillDesc;
	[SerializeField]
	private Troop_SkillInfo_Popup m_PopupObject;

	private CharacterSkillData m_SkillData;
	private List<SkillInstanceData> m_listSkillInstData;

	[SerializeField]
	private List<Troop_SkillGridItem> m_SkillGridItem = new List<Troop_SkillGridItem>();

	[SerializeField]
	private List<SkillOutlineType> m_Outline_Type = new List<SkillOutlineType>();

	[System.Serializable]
	private struct SkillOutlineType
	{
		public eCharacterSkillProperty SkillType;
		public Color OutlineColor;
	}
	/// <summary>
	/// The first entry whose SkillType matches wins; with no match the colour is white.
	/// </summary>
	public Color GetOutlineColor(eCharacterSkillProperty _skillType)
	{
		foreach (var temp in m_Outline_Type)
		{
			if (temp.SkillType == _skillType)
			{
				return temp.OutlineColor;
			}
		}
		return Color.white;
	}
	public Troop_SkillDesc DESC_UI { get { return m_SkillDesc; } }
	public CharacterSkillData CHAR_SKILL_DATA
	{
		get { return m_SkillData; }
		set
		{
			if (m_SkillGridItem != null)
			{
				for (int i = 0; i < m_SkillGridItem.Count; i++)
				{
					if (m_SkillGridItem[i] != null)
					{
						m_SkillGridItem[i].CHAR_SKILL_DATA = value;
					}
				}
			}
			m_SkillData = value;
		}
	}
	public List<SkillInstanceData> CHARACTER_SKILL_INSTANCE_DATA_LIST
	{
		// Loads lazily by the character's UUID. When the lookup yields null, a new empty list is
		// returned without caching it, so the next access retries.
		get
		{
			// 캐릭터 인스턴스의 UUID로 찾아서 들고있는 스킬이 쿼리에 안걸리는 상황
			if (m_listSkillInstData == null)
			{
				m_listSkillInstData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.UUID);

				if (m_listSkillInstData == null)
					return new List<SkillInstanceData>();
			}

			return m_listSkillInstData;
		}
	}

	void Awake()
	{
		BaseManager<TroopManager>.Instance.TROOP_SKILL_PAGE = this;
	}



	/// <summary>
	/// Only the matching item gets true; passing null, as Refresh does, gives every item false.
	/// </summary>
	public void ToggleSelect(Troop_SkillGridItem _item)
	{
		if (m_SkillGridItem == null) return;

		for (int i = 0; i < m_SkillGridItem.Count; i++)
		{
			m_SkillGridItem[i].SetSelected(m_SkillGridItem[i] == _item);
		}
	}

	public void OnEnable()
    {
		Refresh();
		if (m_SkillGridItem != null)
		{
			for (int i = 0; i < m_SkillGridItem.Count; i++)
			{
				// Assigned rather than added, so each item calls back only to this handler's
				// RefreshItem, which redraws every slot after a successful upgrade.
				m_SkillGridItem[i].onReceiveMethod = RefreshItem;
			}
		}
	}

	public void Refresh()
	{
		if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null) return;

		// 여기에서 데이터들 갱신

		// Get Character Skill Instance Data List
		m_listSkillInstData = BaseManager<UserManager>.Instance.GetSelf().Skill_Instance.GetSkillDataList(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.UUID);
		// The instance list and the skill table are set before the items' UpdateInfo, which reads
		// both through PARENT_HANDLER.
		string skillTableKey = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
		CHAR_SKILL_DATA = BaseManager<CharacterManager>.Instance.GetCharacterSkill(skillTableKey);

		if (m_SkillDesc != null)
		{
			m_SkillDesc.gameObject.SetActive(false);
			m_SkillDesc.PARENT_HANDLER = this;
		}

		if (m_SkillGridItem != null)
		{
			for (int i = 0; i < m_SkillGridItem.Count; i++)
			{
				m_SkillGridItem[i].PARENT_HANDLER = this;
				// Item i takes tag i from the five-entry list in GetSkillTagList, so this list can
				// hold at most five items.
				m_SkillGridItem[i].UpdateInfo(i);
			}
		}

		ToggleSelect(null);
		RefreshItem();
	}

	public void OnDisable()
	{
	}

	/// <summary>
	/// Redraws from state that is already worked out; it does not rerun UpdateInfo.
	/// </summary>
	public void RefreshItem()
	{
		if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null) return;

		if (m_SkillGridItem != null)
		{
			for (int i = 0; i < m_SkillGridItem.Count; i++)
			{
				m_SkillGridItem[i].RefreshItem();
			}
		}
	}

	#region [OPENER]
	/// <summary>
	/// disabled 버튼 클릭 시 레벨제한 표시
	/// </summary>
	public void OnClickDisabledButton()
	{
		BaseManager<TroopManager>.Instance.ShowLimitedPopup(ePacketResult.PACKET_RESULT_NOT_ENOUGH_LEVEL);
	}

	public void NotEnoughMoney()
	{
		BaseManager<TroopManager>.Instance.ShowLimitedPopup(ePacketResult.PACKET_RESULT_NOT_ENOUGH_MONEY);
	}
	#endregion

	#region [STRING INFO POOPUP]
	public void ShowInfoPopup(Transform pivot, string strData, string strData2)
	{
		if (m_PopupObject == null)
		{
			return;
		}
		// The popup is moved to the pivot's world position before its texts are set and it is
		// shown.
		m_PopupObject.transform.position = pivot.position;
		m_PopupObject.SetStrInfo(strData, strData2);
		m_PopupObject.gameObject.SetActive(true);
	}

	public void HideInfoPopup()
	{
		if (m_PopupObject == null)
		{
			return;
		}
		m_PopupObject.gameObject.SetActive(false);

	}
	#endregion
}
