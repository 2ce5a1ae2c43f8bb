/*
 * Shows the combined combat value of an enemy's arena defence team. Assigning ENEMY_USER_MANAGER
 * stores the enemy data and calls Refresh. Refresh looks up the defence camp, with the create flag
 * passed as true, and writes GetTotalCombat's result to the total label. GetTotalCombat adds the
 * TOTAL_DAMAGE stat from GetEquippedAttackInfo for each main character whose tree index is not 0.
 * It also adds it for each nonzero sub slot that has character data, then truncates the sum to
 * int.
 */
using System.Collections.Generic;

using UnityEngine;

public class UI_PVP_StageSetting_EventHandler : CacheObject
{
	[SerializeField]
	private UILabel			m_CorpsLevelLabel;
	[SerializeField]
	private UISprite[]		m_arrSubIcon_1;
	[SerializeField]
	private UISprite[]		m_arrSubIcon_2;
	[SerializeField]
	private UISprite[]		m_arrSubIcon_3;
	[SerializeField]
	private UILabel			m_CorpsTotalCombatLabel;

	// Field
	UserManagerData			m_EnemyManagerData = null;

	/// <summary>
	/// The setter always calls Refresh, so assigning the same value redraws. Assigning null makes
	/// Refresh return at once, and the label keeps its old text.
	/// </summary>
	public	UserManagerData	ENEMY_USER_MANAGER
	{
		get
		{
			return	m_EnemyManagerData;
		}

		set
		{
			m_EnemyManagerData = value;
			Refresh();
		}
	}
	public	void	Refresh()
	{
		// 캐릭터 준비됐는지 확인
		if (ENEMY_USER_MANAGER == null)
		{
			return;
		}

		// 편성 캠프가 없으면 리턴
		CampDataInfo campInfoAttack = ENEMY_USER_MANAGER.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, true /* bDefaltCreate */);
		if (campInfoAttack == null)
		{
			return;
		}		
		// 편성 캐릭터 정보 가져오기
		List<string>	arrCharacterID		= campInfoAttack.GetMainCharacter();
		string			strCharacterID		= string.Empty;

		for (int i=0; i<arrCharacterID.Count; i++)
		{
			strCharacterID			= arrCharacterID[i];
			CharacterInstanceData	characterInstanceData	= ENEMY_USER_MANAGER.Character_Instance.GetCharacterData(strCharacterID);
			if (characterInstanceData == null)
			{
				continue;
			}
		}

		// The label shows the int total as plain digits.
		m_CorpsTotalCombatLabel.text = GetTotalCombat().ToString();
	}
	/// <summary>
	/// Sums in float and truncates only once, at the end. Fractions from different characters
	/// therefore add up before they are dropped: 10.6 + 10.6 gives 21, not 20. Returns -1 when the
	/// camp lookup yields null.
	/// </summary>
	private int		GetTotalCombat()
	{
		// 편성 캠프가 없으면 리턴
		CampDataInfo campInfoAttack = ENEMY_USER_MANAGER.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM, true /* bDefaltCreate */);
		if (campInfoAttack == null)
		{
			return	-1;
		}

		List<string>		arrMainCharacter	= campInfoAttack.GetMainCharacter();
		float				totalCombat			= 0;
		string				characterID			= string.Empty;
		// 메인
		for (int i=0; i<arrMainCharacter.Count; i++)
		{
			characterID				= arrMainCharacter[i];
			int					treeIndex				= 0;
			CharacterInstanceData	characterInstanceData	= ENEMY_USER_MANAGER.Character_Instance.GetCharacterData(characterID);
			if (characterInstanceData == null)
			{
				continue;
			}

			treeIndex	= characterInstanceData.TreeIndex;
			// A main character with tree index 0 adds nothing to the total.
			if (treeIndex != 0)
			{
				totalCombat	+= GetEquippedAttackInfo(treeIndex, characterInstanceData);
			}
		}
		// 서브
		int[]				arrSubCharacter			= campInfoAttack.GetSubSlots();
		for (int i=0; i<arrSubCharacter.Length; i++)
		{
			// A sub slot holding 0 is empty and is skipped. Any other value is looked up and
			// skipped when no character data is found.
			if (arrSubCharacter[i] == 0)
			{
				continue;
			}

			CharacterInstanceData	characterInstanceData		= ENEMY_USER_MANAGER.Character_Instance.GetCharacterData(arrSubCharacter[i]);
			if (characterInstanceData == null)
			{
				continue;
			}
			// Subs are added without the tree index check that main characters go through.
			totalCombat	+= GetEquippedAttackInfo(characterInstanceData.TreeIndex, characterInstanceData);
		}

		return	(int)totalCombat;
	}
	/// <summary>
	/// Computes TOTAL_DAMAGE from the character's factor table. When a main character is passed and
	/// it has an equip flag part item, that item's grow data are added to the table first. They go
	/// under keys made of the item sub type name plus NORMAL, ALL, and one of ATTACK, DEFENCE or
	/// SUPPORT chosen by the soldier type. Both callers in this class pass no main character, so
	/// only the base table is used.
	/// </summary>
	private	float	GetEquippedAttackInfo(int nTreeIndex, CharacterInstanceData characterInstanceData, CharacterInstanceData mainCharacterInstanceData = null)
	{
		// 계산 수치
		CharacterFactorTable	baseFactorTable		= characterInstanceData.FACTOR_TABLE;
		ItemInstanceInfo		itemInstanceInfo	= null;
		// 장비
		if (mainCharacterInstanceData != null)
		{
			itemInstanceInfo									= mainCharacterInstanceData.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_FLAG);
			if (itemInstanceInfo != null)
			{
				eCharacterSoldier		eCharacterSoldier		= (eCharacterSoldier)characterInstanceData.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);
				GrowTemplateData		growTemplateData		= itemInstanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);

				// ToString("F") gives the enum's name, so a key reads as the sub type name
				// followed by NORMAL.
				baseFactorTable.AddGrowTemplateData(StringUtils.Append(itemInstanceInfo.Template.ItemSubType.ToString("F"), "NORMAL"), growTemplateData);

				growTemplateData	= itemInstanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1);
				baseFactorTable.AddGrowTemplateData(StringUtils.Append(itemInstanceInfo.Template.ItemSubType.ToString("F"), "ALL"), growTemplateData);

				// A soldier type outside these three cases gets only the NORMAL and ALL entries.
				switch (eCharacterSoldier)
				{
				case eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK:
					growTemplateData = itemInstanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_2);
					baseFactorTable.AddGrowTemplateData(StringUtils.Append(itemInstanceInfo.Template.ItemSubType.ToString("F"), "ATTACK"), growTemplateData);
					break;

				case eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE:
					growTemplateData = itemInstanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_3);
					baseFactorTable.AddGrowTemplateData(StringUtils.Append(itemInstanceInfo.Template.ItemSubType.ToString("F"), "DEFENCE"), growTemplateData);
					break;

				case eCharacterSoldier.E_CHARACTER_SOLDIER_SUPPORT:
					growTemplateData = itemInstanceInfo.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_4);
					baseFactorTable.AddGrowTemplateData(StringUtils.Append(itemInstanceInfo.Template.ItemSubType.ToString("F"), "SUPPORT"), growTemplateData);
					break;
				}
			}
		}

		// 전우애
		string						mateshipID				= characterInstanceData.CharacterTemplate.GetString(eCharacterTemplateDataType.ENHANCE_TABLE_ID);
		CharacterEnhanceTemplate	characterMateship		= BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance(mateshipID);
		if (characterMateship != null)
		{
		}

		// 계산식
		float						valueDamage				= BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, baseFactorTable);
		if (itemInstanceInfo != null)
		{
			// The removal runs only when an item was found, matching the adds above. Every key
			// that starts with the sub type name is taken out, so the added entries do not carry
			// into the next calculation.
			baseFactorTable.RemoveGrowTemplateDataPrefix(itemInstanceInfo.Template.ItemSubType.ToString("F"));
		}
		return	valueDamage;
	}
}
