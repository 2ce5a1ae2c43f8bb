/*
 * Works out which LANLEFEN_SKILL entry of the current character matches the equipped stone and
 * which entries match stones the user owns. It then draws each slot as equipped, owned or not
 * owned and fills in the selected slot's texts. RefreshData gathers this state into m_EquipedSkill
 * and m_HavingStone, and _RefreshEquiped reads it per slot. Refresh resets the visuals with _init,
 * reruns RefreshData and then rewrites the selected slot's description. SelectSkill stores a new
 * selection and calls Refresh, and the three click handlers pass slots 0 to 2.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Page for the three stone passive skills: shows which is equipped, which stones are owned, and
/// the chosen skill's name and description. Slot i matches entry i of the character's LANLEFEN_SKILL
/// list.
/// </summary>
public class UI_Hero_SkillTree_CampPassivePage : UI_Hero_SkillTree_BasePage
{
	[SerializeField] private UI_Hero_SKillTree_HavanaDesc m_HavanaDesc;
	[SerializeField] private GameObject m_CoverObject;
	[SerializeField] private GameObject[] m_SkillBG;
	[SerializeField] private GameObject[] m_SkillSelectedBG;
	[SerializeField] private GameObject[] m_SkillEquiped;
	[SerializeField] private GameObject[] m_SkillUnEquiped;
	[SerializeField] private GameObject[] m_SkillStoneHaving;
	[SerializeField] private UISprite[] m_SkillImg;
	[SerializeField] private UILabel m_SkillName;
	[SerializeField] private UILabel m_SkillDescription;
	[SerializeField] private UISprite m_HeroIcon;

	/// <summary>
	/// Indices into m_Lanlefen_string whose stone the user owns but has not equipped; rebuilt on
	/// each full pass of RefreshData.
	/// </summary>
	private List<int> m_HavingStone = new List<int>();
	private CharacterInstanceData charInstanceData;
	private string[] m_Lanlefen_string;
	/// <summary>
	/// Slot currently shown as selected; it starts at 0 and changes only through SelectSkill.
	/// </summary>
	private int m_SelectedSkill = 0;
	/// <summary>
	/// Index of the equipped entry, or null when none matches; null compares unequal to every slot
	/// index in _RefreshEquiped.
	/// </summary>
	private int? m_EquipedSkill = null;
	/// <summary>
	/// Length of the LANLEFEN_SKILL list last read; it stays 0 until a list has been read.
	/// </summary>
	private int m_HavanaCount = 0;

	public override void Init()
	{
		RefreshData();
	}

	/// <summary>
	/// m_EquipedSkill is reset before the checks below. An early return on a missing character,
	/// m_HavanaDesc or skill string keeps the earlier visuals and the old contents of
	/// m_HavingStone.
	/// </summary>
	public void RefreshData()
	{
		charInstanceData = EVENT_HANDLER.CHAR_INSTANCE_DATA;
		m_EquipedSkill = null;

		if (charInstanceData == null)
		{
			return;
		}
		if (m_HavanaDesc == null)
		{
			return;
		}

		if (m_HeroIcon != null)
		{
			// The sprite name is cleared first, so if building the icon name throws, the icon
			// stays blank and the rest of the refresh is skipped.
			m_HeroIcon.spriteName = string.Empty;
			try
			{
				m_HeroIcon.spriteName = ((eIconKey_HeroIcon)charInstanceData.TreeIndex).ToString();
			}
			catch
			{
				return;
			}
		}

		ItemInstanceInfo havanaInfo = charInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
		stItemSkillData havanaSkillData = default(stItemSkillData);
		if (havanaInfo != null && havanaInfo.HasSkill() == true)
		{
			havanaInfo.GetSkill(0, ref havanaSkillData);
		}

		string strCharSkill = charInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
		if (string.IsNullOrEmpty(strCharSkill))
		{
			return;
		}
		CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strCharSkill);

		List<string> tList = skillData.GetListString(eCharacterSkillProperty.LANLEFEN_SKILL);
		m_HavanaCount = tList.Count;
		m_Lanlefen_string = new string[tList.Count];
		tList.CopyTo(m_Lanlefen_string);

		IEnumerable<ItemInstanceInfo> items = null;

		// TreeIndex 1, 101 and 201 each pick a restrict category for the item query; any other
		// value leaves items null, so no stone counts as owned.
		switch (charInstanceData.TreeIndex)
		{
			case 1:
				items = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_KEI);
				break;
			case 101:
				items = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_IRENE);
				break;
			case 201:
				items = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_LEAH);
				break;
		}

		if (items != null)
		{
			// Where is deferred, so the filter runs again on each pass of the foreach below.
			items = items.Where(iInfo => iInfo.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
		}

		m_HavingStone.Clear();

		// Worked example: with entries A, B and C, stone B equipped and an owned stone carrying C,
		// m_EquipedSkill becomes 1 and m_HavingStone holds 2, so slot 0 gets the not-equipped
		// marker.
		for (int i = 0; i < m_Lanlefen_string.Length; ++i)
		{
			// 장착되어있지 않다면
			if (m_Lanlefen_string[i] != havanaSkillData.SKILL_ID)
			{
				//소유하고있는지 체크
				if (items != null)
				{
					// Only the skill at index 0 of each owned item is compared, and the first
					// match ends the search for this entry.
					foreach (ItemInstanceInfo ownItem in items)
					{
						stItemSkillData ownSkillData = default(stItemSkillData);
						if (ownItem != null && ownItem.HasSkill() == true)
						{
							ownItem.GetSkill(0, ref ownSkillData);
						}
						if (m_Lanlefen_string[i] == ownSkillData.SKILL_ID)
						{
							m_HavingStone.Add(i);
							break;
						}
					}
				}
			}
			// 장착되어 있다면
			else
			{
				m_EquipedSkill = i;
			}
		}

		if (m_SkillBG == null)
		{
			return;
		}

		// Loops over the background slots but indexes m_Lanlefen_string and m_SkillImg with the same
		// i, so those need at least as many entries as m_SkillBG.
		for (int i = 0; i < m_SkillBG.Length; ++i)
		{
			int temp = 0;
			int.TryParse(m_Lanlefen_string[i], out temp);
			SkillDataSet targetSkillData;
			if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(temp, out targetSkillData))
			{
				// A failed skill lookup skips the whole slot, including _RefreshEquiped, so its
				// markers keep their previous state.
				continue;
			}

			string iconName = targetSkillData.ICON;
			m_SkillImg[i].spriteName = iconName;

			// Only the selected slot swaps to its highlighted background and writes the name,
			// tooltip text and detail panel.
			if (m_SelectedSkill == i)
			{
				string nameKey = targetSkillData.NAME;
				string descriptionKey = targetSkillData.TOOLTIP;

				if (m_SkillBG != null && m_SkillBG.Length > i && m_SkillBG[i] != null)
				{
					m_SkillBG[i].gameObject.SetActive(false);
				}

				if (m_SkillSelectedBG != null && m_SkillSelectedBG.Length > i && m_SkillSelectedBG[i] != null)
				{
					m_SkillSelectedBG[i].gameObject.SetActive(true);
				}

				if (m_SkillName != null)
				{
					m_SkillName.text = BaseManager<StringTable>.Instance.GetString(nameKey);
				}

				if (m_SkillDescription != null)
				{
					m_SkillDescription.text = BaseManager<StringTable>.Instance.GetString(descriptionKey);
				}
				if (m_HavanaDesc != null)
				{
					m_HavanaDesc.SetSkill(this.charInstanceData, m_SelectedSkill);
				}
			}

			_RefreshEquiped(i);
		}
	}

	/// <summary>
	/// Shows one state per slot. The equipped slot gets the colour atlas and the equipped marker.
	/// Other slots get the grayscale atlas plus either the owned marker or the not-equipped marker.
	/// </summary>
	private void _RefreshEquiped(int i)
	{
		if (m_EquipedSkill == i)
		{
			if (m_SkillImg != null && m_SkillImg.Length > i && m_SkillImg[i] != null)
			{
				m_SkillImg[i].atlas = EVENT_HANDLER.COLOR_ICON_ATLAS;
			}
			if (m_SkillEquiped != null && m_SkillEquiped.Length > i && m_SkillEquiped[i] != null)
			{
				m_SkillEquiped[i].SetActive(true);
			}
			if (m_SkillUnEquiped != null && m_SkillUnEquiped.Length > i && m_SkillUnEquiped[i] != null)
			{
				m_SkillUnEquiped[i].SetActive(false);
			}
			if (m_SkillStoneHaving != null && m_SkillStoneHaving.Length > i && m_SkillStoneHaving[i] != null)
			{
				m_SkillStoneHaving[i].SetActive(false);
			}
		}
		else
		{
			if (m_SkillImg != null && m_SkillImg.Length > i && m_SkillImg[i] != null)
			{
				m_SkillImg[i].atlas = EVENT_HANDLER.GRAYSCALE_ICON_ATLAS;
			}

			if (m_HavingStone.Contains(i))
			{
				if (m_SkillEquiped != null && m_SkillEquiped.Length > i && m_SkillEquiped[i] != null)
				{
					m_SkillEquiped[i].SetActive(false);
				}
				if (m_SkillUnEquiped != null && m_SkillUnEquiped.Length > i && m_SkillUnEquiped[i] != null)
				{
					m_SkillUnEquiped[i].SetActive(false);
				}
				if (m_SkillStoneHaving != null && m_SkillStoneHaving.Length > i && m_SkillStoneHaving[i] != null)
				{
					m_SkillStoneHaving[i].SetActive(true);
				}
			}
			else
			{
				if (m_SkillEquiped != null && m_SkillEquiped.Length > i && m_SkillEquiped[i] != null)
				{
					m_SkillEquiped[i].SetActive(false);
				}
				if (m_SkillUnEquiped != null && m_SkillUnEquiped.Length > i && m_SkillUnEquiped[i] != null)
				{
					m_SkillUnEquiped[i].SetActive(true);
				}
				if (m_SkillStoneHaving != null && m_SkillStoneHaving.Length > i && m_SkillStoneHaving[i] != null)
				{
					m_SkillStoneHaving[i].SetActive(false);
				}
			}
		}
	}

	private void OnDisable()
	{

	}

	/// <summary>
	/// Resets every slot to the unselected background and a blank icon and clears both labels, so
	/// the following RefreshData starts from a neutral state; the equip markers and the hero icon
	/// are left as they are.
	/// </summary>
	private void _init()
	{
		if (m_SkillBG == null)
		{
			return;
		}
		if (m_SkillImg == null)
		{
			return;
		}

		for (int i = 0; i < m_SkillBG.Length; ++i)
		{
			if (m_SkillBG != null && m_SkillBG.Length > i && m_SkillBG[i] != null)
			{
				m_SkillBG[i].gameObject.SetActive(true);
			}

			if (m_SkillSelectedBG != null && m_SkillSelectedBG.Length > i && m_SkillSelectedBG[i] != null)
			{
				m_SkillSelectedBG[i].gameObject.SetActive(false);
			}

			if (m_SkillImg != null && m_SkillImg.Length > i && m_SkillImg[i] != null)
			{
				m_SkillImg[i].spriteName = string.Empty;
			}
		}

		if (m_SkillName != null)
		{
			m_SkillName.text = string.Empty;
		}

		if (m_SkillDescription != null)
		{
			m_SkillDescription.text = string.Empty;
		}
	}

	private void OnEnable()
	{
		
	}

	/// <summary>
	/// Order matters: _init clears, RefreshData redraws, and the loop below rewrites only the
	/// selected slot, replacing the tooltip text with the per-character string.
	/// </summary>
	public override void Refresh()
	{
		_init();
		RefreshData();
		charInstanceData = EVENT_HANDLER.CHAR_INSTANCE_DATA;

		if (charInstanceData == null)
		{
			return;
		}

		string strCharSkill = charInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
		if (string.IsNullOrEmpty(strCharSkill))
		{
			return;
		}
		CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strCharSkill);

		List<string> tList = skillData.GetListString(eCharacterSkillProperty.LANLEFEN_SKILL);
		m_HavanaCount = tList.Count;
		m_Lanlefen_string = new string[tList.Count];
		tList.CopyTo(m_Lanlefen_string);

		for (int i = 0; i < m_SkillBG.Length; ++i)
		{
			int temp = 0;
			int.TryParse(m_Lanlefen_string[i], out temp);
			SkillDataSet targetSkillData;
			if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(temp, out targetSkillData))
			{
				continue;
			}

			string iconName = targetSkillData.ICON;

			if (m_SkillImg != null && m_SkillImg.Length > i && m_SkillImg[i] != null)
			{
				m_SkillImg[i].spriteName = iconName;
			}

			// 선택상태 체크
			if (m_SelectedSkill != i)
			{
				continue;
			}

			string nameKey = targetSkillData.NAME;

			if (m_SkillBG != null && m_SkillBG.Length > i && m_SkillBG[i] != null)
			{
				m_SkillBG[i].gameObject.SetActive(false);
			}

			if (m_SkillSelectedBG != null && m_SkillSelectedBG.Length > i && m_SkillSelectedBG[i] != null)
			{
				m_SkillSelectedBG[i].gameObject.SetActive(true);
			}

			if (m_SkillName != null)
			{
				m_SkillName.text = BaseManager<StringTable>.Instance.GetString(nameKey);
			}

			if (m_SkillDescription != null)
			{
				// The string is keyed by TreeIndex and a 1-based slot number, so selected slot 0
				// asks for number 1.
				m_SkillDescription.text = BaseManager<StringTable>.Instance.GetHavanaString(charInstanceData.TreeIndex, eHavanaSuffix.SKILL_DESC, m_SelectedSkill + 1);
			}

			if (m_HavanaDesc != null)
			{
				m_HavanaDesc.SetSkill(this.charInstanceData, m_SelectedSkill);
			}
		}
	}

	/// <summary>
	/// If no list has been read yet, the count is loaded here first. A value not below the count is
	/// ignored, but the page still refreshes: with 3 entries, SelectSkill(3) keeps the old
	/// selection.
	/// </summary>
	public void SelectSkill(int selected)
	{
		if (m_HavanaCount == 0)
		{
			if (charInstanceData == null)
			{
				return;
			}

			string strCharSkill = charInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
			if (string.IsNullOrEmpty(strCharSkill))
			{
				return;
			}
			CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(strCharSkill);
			List<string> tList = skillData.GetListString(eCharacterSkillProperty.LANLEFEN_SKILL);
			m_HavanaCount = tList.Count;
		}

		if (selected < m_HavanaCount)
		{
			m_SelectedSkill = selected;
		}
		Refresh();
	}

	public void OnClickSKill_1()
	{
		SelectSkill(0);
	}

	public void OnClickSKill_2()
	{
		SelectSkill(1);
	}

	public void OnClickSKill_3()
	{
		SelectSkill(2);
	}

	/// <summary>
	/// Adds nothing to the base behaviour; the selection is only forwarded to the event handler.
	/// </summary>
	public override void RefreshSelect(UI_Hero_SkillTree_InstanceInfo selectInstanceInfo)
	{
		base.RefreshSelect(selectInstanceInfo);
	}
}
