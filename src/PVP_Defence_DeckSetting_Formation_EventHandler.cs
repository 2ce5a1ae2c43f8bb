/*
 * Shows and edits the arena defence formation: one main character plus up to six sub slots, all
 * stored in the parent's camp copy. Adding, removing, clicking a filled slot and auto placement
 * each change the copy and then call _Refresh. _Refresh resolves the main character, binds slot
 * items from the copy's sub slots and sums the team attack stat.
 */
using UnityEngine;

public class PVP_Defence_DeckSetting_Formation_EventHandler : DeckSetting_Formation_EventHandler
{

	/// <summary>
	/// Each slot item reports clicks to OnClickFormationItem, so clicking a filled slot removes
	/// that character.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		if (m_MasterGridItem != null)
		{
			for (int i = 0; i < m_MasterGridItem.Length; i++)
			{
				if (m_MasterGridItem[i] != null)
				{
					m_MasterGridItem[i].SetCallBack(OnClickFormationItem);
				}
			}
		}
	}

	#region override

	protected override void _Refresh()
	{
		CampDataInfo campInfo = PARENT.CopyCampInfo;
		if (campInfo == null)
			return;

		System.Collections.Generic.List<string> liMainCharacter = campInfo.GetMainCharacter();
		// A camp without a main character falls back to the character the user currently has
		// selected. A camp whose first entry is empty keeps the previously resolved
		// MAIN_CHARACTER.
		if (liMainCharacter.Count < 1)
		{
			int mainCharTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
			CharacterInstanceData newMaincharacter = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(mainCharTreeIndex);
			MAIN_CHARACTER = newMaincharacter;
		}
		else
		{
			if (string.IsNullOrEmpty(liMainCharacter[0]) == false)
			{
				string strUUID = liMainCharacter[0];
				CharacterInstanceData newMaincharacter = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(strUUID);
				MAIN_CHARACTER = newMaincharacter;
			}
		}
		
		if (MAIN_CHARACTER != null)
		{
			// A fallback main character that is missing from the camp is written into the copy, so
			// a later save includes it.
			if (liMainCharacter.Contains(MAIN_CHARACTER.UUID) == false)
			{
				campInfo.ChangeMainCharacter(MAIN_CHARACTER.UUID);
			}
		}

		if (m_MainCharacterIcon != null && MAIN_CHARACTER != null)
		{
			m_MainCharacterIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(MAIN_CHARACTER.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID), eCharacterInfoDataType.ICON);
		}

		// The slots are bound before the attack stat is summed, because the sum reads the data
		// stored on each slot item.
		_RefreshTeamInfo(campInfo);
		_RefreshHavanaSkillInfo(campInfo);
		_RefreshAttackStat();
	}


	public override bool AddCharacter(CharacterInstanceData characterData)
	{
		if (PARENT.CopyCampInfo == null)
			return false;

		int slotEmptyIndex = PARENT.CopyCampInfo.GetSubSlotEmptyIndex();

		// Only indexes 0 to 5 that also exist in the slot array can be filled; for example -1,
		// meaning no free slot, or 6 both return false.
		if (slotEmptyIndex < 0 || 6 <= slotEmptyIndex)
			return false;

		if (slotEmptyIndex >= m_MasterGridItem.Length)
			return false;

		// A character already placed in a sub slot is rejected, so the same character cannot fill
		// two slots.
		if (PARENT.CopyCampInfo.HasSubCharacter(characterData.TreeIndex))
			return false;

		PARENT.CopyCampInfo.SetSubSlot(characterData.TreeIndex, slotEmptyIndex);
		_Refresh();

		return true;
	}

	public override bool RemoveCharacter(CharacterInstanceData characterData)
	{
		if (PARENT.CopyCampInfo == null)
			return false;

		if (PARENT.CopyCampInfo.HasSubCharacter(characterData.TreeIndex) == false)
			return false;

		// The slot index is looked up from the camp copy, and a negative result means the
		// character could not be found there.
		int slotindex = PARENT.CopyCampInfo.GetSubSlotIndex(characterData.TreeIndex);
		if (slotindex < 0)
			return false;

		PARENT.CopyCampInfo.RemoveSlot(characterData.TreeIndex.ToString(), slotindex);

		_Refresh();

		return true;
	}

	void _RefreshTeamInfo(CampDataInfo campInfo = null)
	{
		if (campInfo == null)
			return;

		// Covers at most six slots and stops early when fewer slot items exist. Tree index 0 marks
		// an empty slot, which is reset instead of bound.
		for (int i = 0; i < 6; i++)
		{
			if (m_MasterGridItem.Length - 1 < i)
				break;

			int treeIndex = campInfo.GetSubSlot(i);
			if (treeIndex == 0)
			{
				m_MasterGridItem[i].Reset();
				continue;
			}

			CharacterInstanceData character = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(treeIndex);

			m_MasterGridItem[i].CHARACTER_INSTACE_DATA = character;
		}
	}

	#endregion

	/// <summary>
	/// Adds each bound slot character's TOTAL_DAMAGE stat and attack weight, then adds the same for
	/// the main character; with no slot items only the main character counts.
	/// </summary>
	void _RefreshAttackStat()
	{
		if (m_Maincharacter == null)
			return;

		float fAttackStat = 0.0f;

		if (m_MasterGridItem.Length == 0)
		{
			fAttackStat = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, m_Maincharacter.FACTOR_TABLE) + BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(m_Maincharacter);
		}
		else
		{
			for (int i = 0; i < m_MasterGridItem.Length; i++)
			{
				if (m_MasterGridItem[i] == null)
					continue;

				if (m_MasterGridItem[i].CHARACTER_INSTACE_DATA == null)
					continue;

				CharacterInstanceData characterData = m_MasterGridItem[i].CHARACTER_INSTACE_DATA;
				fAttackStat += BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, characterData.FACTOR_TABLE) + BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(characterData);
			}

			fAttackStat += BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, m_Maincharacter.FACTOR_TABLE) + BaseManager<FormulaTableManager>.Instance.GetAttackValueWeight(m_Maincharacter);
		}

		if (m_Team_AttackStat_Label != null)
		{
			// The "#,##0" format rounds and groups digits, for example 12345.6 becomes "12,346".
			m_Team_AttackStat_Label.text = fAttackStat.ToString("#,##0");
		}
	}

	void OnClickFormationItem(eFormationPosType ePosType, DeckSetting_MasterGridItem_EventHandler gridItem)
	{
		CampDataInfo campInfo = PARENT.CopyCampInfo;
		if (campInfo == null)
			return;

		if (gridItem == null || gridItem.CHARACTER_INSTANCE_DATA == null)
			return;

		if (campInfo.HasSubCharacter(gridItem.CHARACTER_INSTANCE_DATA.TreeIndex) == false)
			return;

		// The slot position enum doubles as the slot index, so it must match the order of the slot
		// item array.
		campInfo.RemoveSlot(gridItem.CHARACTER_INSTANCE_DATA.TreeIndex.ToString(), (int)ePosType);

		if (m_MasterGridItem[(int)ePosType] != null)
		{
			m_MasterGridItem[(int)ePosType].CHARACTER_INSTACE_DATA = null;
		}

		_Refresh();
	}


	/// <summary>
	/// Clears all sub slots, then fills them in list order from GetAutoPlaceMasters, placing at
	/// most six or as many as there are slot items; each AddCharacter refreshes the view.
	/// </summary>
	public override void OnAutoPlace()
	{
		RemoveAllCharacter_ArenaDefenceDeck();

		System.Collections.Generic.List<CharacterInstanceData> alMaxAtkList = GetAutoPlaceMasters(BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false));

		if (alMaxAtkList == null || alMaxAtkList.Count == 0)
			return;

		for (int i = 0; i < 6; i++)
		{
			if (i >= m_MasterGridItem.Length)
				break;

			if (alMaxAtkList.Count > i && alMaxAtkList[i] != null)
			{
				AddCharacter(alMaxAtkList[i]);
			}
		}
	}

	/// <summary>
	/// Clears only the sub characters; the main character stays in the camp copy.
	/// </summary>
	void RemoveAllCharacter_ArenaDefenceDeck()
	{
		CampDataInfo campInfo = PARENT.CopyCampInfo;
		if (campInfo == null)
			return;

		campInfo.ClearSubCharacter();

		_Refresh();
	}
}
