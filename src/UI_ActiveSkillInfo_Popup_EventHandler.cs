/*
 * Fills one popup slot per entry of m_arrSkillInfo with skills collected from a character's items.
 * SetCharacterInstanceData stores the character and calls _Reflash. _Reflash flattens every skill
 * each item reports, in list order, and then walks the slots: slots past the collected count are
 * hidden, and the others are shown and filled from a reserve skill instance made by SkillManager.
 * OnOkClicked destroys the popup object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uLink;

public class UI_ActiveSkillInfo_Popup_EventHandler : CacheObject
{	
	/// <summary>
	/// Widgets for one skill slot; all four must be assigned, since _Reflash toggles each one
	/// without a null check.
	/// </summary>
	[Serializable]
	public struct stUiSkillInfo
	{
		[SerializeField]
		public UISprite m_SkillIcon;
		[SerializeField]
		public UILabel m_SkillName;
		[SerializeField]
		public UILabel m_SkillLevel;
		[SerializeField]
		public UILabel m_SKillToolTip;

	}
	private CharacterSkillData			m_skillData;
	private CharacterInstanceData		m_CharacterInstanceData;

	/// <summary>
	/// The slot count decides how many skills appear: with 3 collected skills and 2 slots, the
	/// third is never shown.
	/// </summary>
	[SerializeField]
	private stUiSkillInfo[] m_arrSkillInfo = new stUiSkillInfo[2];

	public void SetCharacterInstanceData(CharacterInstanceData characterInstacnceData)
	{
		// A null argument keeps the previous character and leaves the display as it was.
		if(characterInstacnceData == null) return;

		m_CharacterInstanceData = characterInstacnceData;

		_Reflash();

	}

	private void _Reflash()
	{
		if(m_CharacterInstanceData == null) return;

		List<ItemInstanceInfo> inventory = m_CharacterInstanceData.ListItemInfo;

		List<stItemSkillData> itemSkillList = new List<stItemSkillData>();

		// Skills are flattened in item order: item A with 2 skills and item B with 1 give [A0, A1,
		// B0], so slot 0 shows A0 and slot 1 shows A1.
		for(int i = 0 ; i < inventory.Count ; i++)
		{

			if(inventory[i].HasSkill())
			{

				for(int j = 0 ; j < inventory[i].GetSkillCount() ; j++)
				{
					stItemSkillData _ItemSkillData = new  stItemSkillData();
					// Only skills that GetSkill reports as read are kept.
					if(inventory[i].GetSkill(j, ref _ItemSkillData))
					{
						itemSkillList.Add(_ItemSkillData);
					}
				}
			}
		}

		for(int i = 0; i < m_arrSkillInfo.Length; i++)
		{
			if( i >= itemSkillList.Count)
			{

				m_arrSkillInfo[i].m_SkillIcon.	gameObject.SetActive(false);
				m_arrSkillInfo[i].m_SkillName.	gameObject.SetActive(false);
				m_arrSkillInfo[i].m_SkillLevel.	gameObject.SetActive(false);
				m_arrSkillInfo[i].m_SKillToolTip.	   gameObject.SetActive(false);
			}
			else
			{
				
				// The slot is made visible before the instance lookup, so if that lookup fails the
				// slot stays visible with the text and icon it held before.
				m_arrSkillInfo[i].m_SkillIcon.gameObject.SetActive(true);
				m_arrSkillInfo[i].m_SkillName.gameObject.SetActive(true);
				m_arrSkillInfo[i].m_SkillLevel.gameObject.SetActive(true);
				m_arrSkillInfo[i].m_SKillToolTip.gameObject.SetActive(true);

				SkillInstance skillInstance = BaseManager<SkillManager>.Instance.MakeInstanceSkill(System.Convert.ToInt32(itemSkillList[i].SKILL_ID), null, false);

				if(skillInstance == null || !skillInstance.DataSet.HasValue)  continue;

				// Type and tag ("RESERVE_" plus the id) are set before CalcSkill; the tooltip
				// below is built from this calculated instance.
				skillInstance.SkillInstanceType = eSkillInstanceType.E_SKILL_INSTANCE_RESERVE_SKILL;
				skillInstance.SkillTag = "RESERVE_" + itemSkillList[i].SKILL_ID;
				skillInstance.CalcSkill();

				m_arrSkillInfo[i].m_SkillIcon.spriteName = skillInstance.DataSet.Value.ICON;

				string skillNameTbl = skillInstance.DataSet.Value.NAME;
				m_arrSkillInfo[i].m_SkillName.text = BaseManager<StringTable>.Instance.GetString(skillNameTbl);				
				// The level comes from the item's skill data, not from the skill instance.
				m_arrSkillInfo[i].m_SkillLevel.text = itemSkillList[i].SKILL_LEVEL.ToString();


				string skillTooltipTbl = skillInstance.DataSet.Value.TOOLTIP;
				m_arrSkillInfo[i].m_SKillToolTip.text = BaseManager<StringTable>.Instance.GetStatApply(skillTooltipTbl, skillInstance);

			}
		}
	}
	public void OnOkClicked()
	{
		NGUITools.Destroy(SelfObject);
	}

	public void OnSkillChangeClicked()
	{
	}   
}
