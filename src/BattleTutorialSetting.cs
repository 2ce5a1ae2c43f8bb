/*
 * Apply is a coroutine that builds a temporary party for the battle tutorial. It waits for the
 * board to finish loading and creates a random swap group for the logged-in user. It then builds
 * the main character from the tutorial main info, adds its items and skills, spawns it, and waits
 * frame by frame until the spawn is done. Each sub character goes through the same steps, and then
 * flag stats and the swap prefab are applied. ISINITEND turns true only at the very end, so
 * callers can poll it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleTutorialSetting
{
	/// <summary>
	/// 초기화 되서 가짜파티를 만들고 다 되었는지 출력	
	/// </summary>
	public bool ISINITEND { get; set; }

	/// <summary>
	/// Holds the generated data for every party member, and each entry is read back by tree index
	/// through GetCharacterData.
	/// </summary>
	CharacterInstance characterInstance = new CharacterInstance();
	public IEnumerator Apply()
	{
		StateManager StateInstance = BaseManager<StateManager>.Instance;
		BoardManager manager = BaseManager<BoardManager>.Instance;
		while (manager.INIT_LOADED == false)
		{
			yield return new WaitForEndOfFrame();
		}

		BattleTutorialInitData initData = BaseManager<UITutorialManager>.Instance.GetBattileTutorialInitData();
		BaseSwapCharacter swapcharacter = BaseManager<SwapCharacterManager>.Instance.AddSwapCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID, eSwapType.E_SWAP_TYPE_RANDOM, null, null, null);
		stBattleTutorialMainInfo mainInfo;
		bool bResult = BaseManager<UITutorialManager>.Instance.GetBattletutorialMainInfo(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex.ToString(), out mainInfo);
		// When no main info matches the selected tree index, the out struct keeps its defaults
		// with the tree index forced to "1", and its null item and skill lists are skipped by the
		// checks below.
		if (bResult == false)
		{
			mainInfo.m_strTreeIndex = 1.ToString();
		}
		CharTreeNode charNodeData = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(HavanaGlobal.GetInteger(mainInfo.m_strTreeIndex));
		if (charNodeData == null)
		{
			// 디폴트 키박
			charNodeData = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(1);
		}
		// Gets a fresh ID from GenerateID and the level from MAIN_CHARACTER_LEVEL; the trailing
		// true is passed only for the main character.
		characterInstance.AddCharacterData(HavanaGlobal.GenerateID(), charNodeData.m_nIndex, initData.MAIN_CHARACTER_LEVEL, 0, 1, null, true);
		// The items and skills added below attach to this entry, with skills keyed by its UUID.
		CharacterInstanceData instanceData = characterInstance.GetCharacterData(charNodeData.m_nIndex);
		if (mainInfo.m_listItem != null)
		{
			for (int i = 0; i < mainInfo.m_listItem.Count; i++)
			{
				AddPartItem(instanceData, mainInfo.m_listItem[i]);
			}
		}

		if (mainInfo.m_listSkill != null)
		{
			for (int i = 0; i < mainInfo.m_listSkill.Count; i++)
			{
				BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.AddSkillTreeData(instanceData.UUID, mainInfo.m_listSkill[i]);
			}
		}
		// Spawns with no AI at 10000 units up; MakeCharacter fills result.m_Data later, so the
		// loop below checks it once per frame until it is set.
		HaObjectResult result = BaseManager<HaObjectManager>.Instance.MakeCharacter(instanceData, eHavanaTeamType.E_TEAM_PLAYER, Vector3.up * 10000.0f, Quaternion.identity, eAIType.E_AI_TYPE_NONE, true);
		while (result.m_Data == null)
		{
			yield return new WaitForEndOfFrame();
		}
		HaObject haObject = result.m_Data;
		// The as-cast yields null when the custom data is not a GameCharacter.
		GameCharacter gameCharacter = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
		swapcharacter.AddSwapCharacter(gameCharacter);

		if (initData.LIST_SUB_TREE_INDEX != null)
		{
			for (int i = 0; i < initData.LIST_SUB_TREE_INDEX.Count; i++)
			{
				// A missing tree index is skipped but i still advances, so slots follow list
				// positions: if entry 1 is missing, entry 2 still goes to slot 2.
				CharTreeNode subCharNodeData = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(initData.LIST_SUB_TREE_INDEX[i]);
				if (subCharNodeData == null)
				{
					continue;
				}
				characterInstance.AddCharacterData(HavanaGlobal.GenerateID(), subCharNodeData.m_nIndex, initData.SUB_LEVEL, 0, initData.SUB_RANK, null);
				CharacterInstanceData subCharInstance = characterInstance.GetCharacterData(subCharNodeData.m_nIndex);

				result = BaseManager<HaObjectManager>.Instance.MakeCharacter(subCharInstance, eHavanaTeamType.E_TEAM_PLAYER, Vector3.up * 10000.0f, Quaternion.identity, eAIType.E_AI_TYPE_NONE, true);
				while (result.m_Data == null)
				{
					yield return new WaitForEndOfFrame();
				}
				haObject = result.m_Data;
				GameCharacter subGameCharacter = haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
				swapcharacter.SetSubCharacter(subGameCharacter, i, true);
			}
		}

        // ApplyFlagStat runs before the prefab coroutine, which runs on StateManager and is
        // awaited here.
        if (swapcharacter != null)
        {
            swapcharacter.ApplyFlagStat();
            yield return BaseManager<StateManager>.Instance.StartCoroutine(swapcharacter.ApplySwapPrefab());
        }


        ISINITEND = true;
    }

	/// <summary>
	/// Returns without doing anything when the character data is null or when CreateItem gives no
	/// item for the index.
	/// </summary>
	private void AddPartItem(CharacterInstanceData characterInstanceData, int itemindex)
	{
		if (characterInstanceData == null)
		{
			return;
		}
        ItemInstanceInfo partItem = BaseManager<ItemManager>.Instance.CreateItem(itemindex, true);
		if (partItem == null)
		{
			return;
		}

		characterInstanceData.AddPartItem(partItem);
	}
}
