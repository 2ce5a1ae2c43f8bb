/*
 * Arena ranking manager that sends results through RankingServerMessage and can fill the arena
 * with generated opponents. UpdateHighRanker sends the teams returned for ranks 1 to 30 as a
 * refresh message, and SendSeasonInit reports whether season initialisation is in progress.
 * CreateDummyCharacter registers a new arena player under a generated ID and gives it a random
 * score. It builds a temporary user with one main character picked from three fixed templates, up
 * to three random units and one random tower. It stores that team as the player's defence team and
 * returns its team info.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class VirtualArenaRankingManager : BaseArenaRankingManager<VirtualArenaRankingManager>, IArenaRankingManager, IBaseRankingManager<string>
{
	protected override void SendSeasonInit(bool isProcessing)
	{
		JSONObject jsonObject = JSONDataStruct.MakeDictionary();
		jsonObject.Add(eRankingMessageBody.ArenaInitProcess.ToString(), isProcessing);

		string json = jsonObject.ToString();
		RankingServerMessage.Instance.SendResult(string.Empty, eRankingMessageType.ArenaSeasonInit, json);
	}

	public override void UpdateHighRanker()
	{
		ArenaTeamInstance[] arenaEnemy = GetRankingList(1, 30);
		// A null or empty result sends nothing.
		if (arenaEnemy == null || arenaEnemy.Length == 0)
			return;

		var jsonObject = JSONDataStruct.MakeDictionary();
		var jsonArray = JSONDataStruct.MakeArray();
		foreach (var inst in arenaEnemy)
		{
			jsonArray.Add(inst.ToDictionarySimple());
		}
		jsonObject.Add(eRankingMessageBody.ArenaEnemyList.ToString(), jsonArray);

		RankingServerMessage.Instance.SendResult(string.Empty, eRankingMessageType.ArenaRefreshRanking, jsonObject.ToString());
	}

	/// <summary>
	/// Static, so every caller shares one counter. It advances only after a dummy team has been
	/// stored, so a build that returns early reuses the same number.
	/// </summary>
	static int s_nextDummyNum = 1;

	public ArenaTeamInstance CreateDummyCharacter(int nLevel = 0)
	{
		return CreateDummyCharacter(nLevel, this);
	}

	public static ArenaTeamInstance CreateDummyCharacter(int nLevel, IArenaRankingManager arenaRankingManager)
	{
		// Fixed prefix plus the counter padded to two digits: 7 gives "07", while 123 stays "123".
		string arenaUUID = $"아레나{s_nextDummyNum:00}";

		// Level 0 means a random level from 1 to 10, because Unity's integer Random.Range excludes
		// the upper bound.
		if (nLevel == 0)
			nLevel = UnityEngine.Random.Range(1, 11);

		UserManagerData tempAdmin_Instance = new UserManagerData();

		string dummyUUID = HavanaGlobal.GenerateID();
		// The generated ID is the arena key; the numbered name is passed as the nickname, with no
		// guild.
		ArenaInstance instance = arenaRankingManager.AddOrGetArenaPlayer(dummyUUID, arenaUUID, string.Empty);
		if (instance == null)
		{
			return null;
		}

		// The level cancels out: (level*20)*(r/level) = 20r with r drawn from -20 to 20, so the
		// score lies between 800 and 1600 for any level. For example, r = 10 gives 1400.
		instance.ArenaScore = 1200 + (nLevel * 20) * (UnityEngine.Random.Range(-20f, 20f) / nLevel);
		arenaRankingManager.UpdateRanking(instance);

		tempAdmin_Instance.LOGIN_ID = arenaUUID;
		tempAdmin_Instance.User_Instance.VIEW_NICKNAME = arenaUUID;
		tempAdmin_Instance.User_Instance.PLAYER_ID = arenaUUID;

		// Candidate main characters use template IDs 1, 101 and 201 at the dummy's level. All
		// three are added to the temporary user, but only the randomly picked one goes into the
		// camp and the team.
		CharacterInstanceData characterInfo1 = tempAdmin_Instance.Character_Instance.AddCharacterData(HavanaGlobal.GenerateID(), 1, nLevel);
		CharacterInstanceData characterInfo2 = tempAdmin_Instance.Character_Instance.AddCharacterData(HavanaGlobal.GenerateID(), 101, nLevel);
		CharacterInstanceData characterInfo3 = tempAdmin_Instance.Character_Instance.AddCharacterData(HavanaGlobal.GenerateID(), 201, nLevel);

		CampDataInfo campArenaInfo = tempAdmin_Instance.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_DEFENCE_TEAM);
		if (campArenaInfo == null)
		{
			return null;
		}
		ArenaTeam arenaTeam = new ArenaTeam();
		{
			ArenaCharacterInstance arenaCharacterInstance = new ArenaCharacterInstance();

			stCharacterCreateData stID; 

			// 0, 1 or 2 picks the main character, each with equal chance.
			int mainIndex = UnityEngine.Random.Range(0, 3);
			if(mainIndex == 0)
			{
				campArenaInfo.AddMainCharacter(characterInfo1.UUID);
				arenaCharacterInstance.CharacterInfo = characterInfo1;

				// When create data exists, the character gets skill tree point data and then each
				// initial skill ID it lists.
				if ( BaseManager<CharacterCreateManager>.Instance.GetCreateData(1, out stID) )
				{
					tempAdmin_Instance.Skill_Tree_Instance.AddSKillTreePointData(characterInfo1.UUID);
					for(int i = 0; i < stID.LIST_INIT_SKILLID.Count; ++i) {
						tempAdmin_Instance.Skill_Tree_Instance.AddSkillTreeData(characterInfo1.UUID, stID.LIST_INIT_SKILLID[i]);

						var sp = tempAdmin_Instance.Skill_Tree_Instance.GetSkillTreePointData(characterInfo1.UUID);
					}
				}
				arenaCharacterInstance.ListSkillTreeInfo = tempAdmin_Instance.Skill_Tree_Instance.DIC_SKILL_TREE_INSTANCE[arenaCharacterInstance.CharacterInfo.UUID];
			}
			else if(mainIndex == 1)
			{
				campArenaInfo.AddMainCharacter(characterInfo2.UUID);
				arenaCharacterInstance.CharacterInfo = characterInfo2;

				if ( BaseManager<CharacterCreateManager>.Instance.GetCreateData(101, out stID) ) {
					tempAdmin_Instance.Skill_Tree_Instance.AddSKillTreePointData(characterInfo2.UUID);
					for(int i = 0; i < stID.LIST_INIT_SKILLID.Count; ++i) {
						tempAdmin_Instance.Skill_Tree_Instance.AddSkillTreeData(characterInfo2.UUID, stID.LIST_INIT_SKILLID[i]);
						var sp = tempAdmin_Instance.Skill_Tree_Instance.GetSkillTreePointData(characterInfo1.UUID);
					}
				}
				arenaCharacterInstance.ListSkillTreeInfo = tempAdmin_Instance.Skill_Tree_Instance.DIC_SKILL_TREE_INSTANCE[arenaCharacterInstance.CharacterInfo.UUID];
			}
			else
			{
				campArenaInfo.AddMainCharacter(characterInfo3.UUID);
				arenaCharacterInstance.CharacterInfo = characterInfo3;

				if ( BaseManager<CharacterCreateManager>.Instance.GetCreateData(201, out stID) ) {
					tempAdmin_Instance.Skill_Tree_Instance.AddSKillTreePointData(characterInfo3.UUID);
					for(int i = 0; i < stID.LIST_INIT_SKILLID.Count; ++i) {
						tempAdmin_Instance.Skill_Tree_Instance.AddSkillTreeData(characterInfo3.UUID, stID.LIST_INIT_SKILLID[i]);
						var sp = tempAdmin_Instance.Skill_Tree_Instance.GetSkillTreePointData(characterInfo1.UUID);
					}
				}
				// Only this branch checks for the key; if it is missing, ListSkillTreeInfo keeps
				// its default.
				if(tempAdmin_Instance.Skill_Tree_Instance.DIC_SKILL_TREE_INSTANCE.ContainsKey(arenaCharacterInstance.CharacterInfo.UUID))
				{
					arenaCharacterInstance.ListSkillTreeInfo = tempAdmin_Instance.Skill_Tree_Instance.DIC_SKILL_TREE_INSTANCE[arenaCharacterInstance.CharacterInfo.UUID];
				}
			}
			
			arenaTeam.AddArenaCharacterInstance(arenaCharacterInstance);
		}

		// Unit candidates are unit-type nodes with a nonzero m_nOpenCharacter; tower candidates
		// are every tower-type node.
		Dictionary<int, CharTreeNode> dics = BaseManager<CharTreeManager>.Instance.GetCharTree();
		List<int> listUnit = new List<int>();
		List<int> listTower = new List<int>();
		foreach (KeyValuePair<int, CharTreeNode> kv in dics) 
		{
			if (kv.Value.m_nCharacterType != (int)eCHARACTER_TYPE.eCHARACTER_TYPE_UNIT)
				continue; 
			if (kv.Value.m_nOpenCharacter == 0) 
				continue; 

			listUnit.Add(kv.Key);
		}

		foreach (KeyValuePair<int, CharTreeNode> kv in dics) 
		{
			if (kv.Value.m_nCharacterType == (int)eCHARACTER_TYPE.eCHARACTER_TYPE_TOWER)
				listTower .Add(kv.Key);
			else
				continue;
		}

		// Shuffling and then taking the first entries picks distinct random characters: up to
		// three units and one tower, fewer when a list is shorter.
		_Shuffle(listUnit);
		_Shuffle(listTower);

		for(int i = 0; i < listUnit.Count && i < 3; ++i)
		{
			ArenaCharacterInstance arenaCharacterInstance = new ArenaCharacterInstance();
			CharacterInstanceData characterInfo = tempAdmin_Instance.Character_Instance.AddCharacterData(HavanaGlobal.GenerateID(), listUnit[i], nLevel);
			arenaCharacterInstance.CharacterInfo = characterInfo;
			// Skills come from the list named in the character's template and are attached only
			// when InitCharSkill created an entry for the character's UUID.
			string skillList = characterInfo.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
			CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(skillList);
			if(skillData != null) {
				tempAdmin_Instance.Skill_Instance.InitCharSkill(characterInfo.UUID, skillData);
			}
			// Unit i goes to sub slot i, from 0 to 2, by its tree index.
			campArenaInfo.SetSubSlot(characterInfo.TreeIndex, i);
			if(tempAdmin_Instance.Skill_Instance.DIC_SKILL_DATA.ContainsKey(arenaCharacterInstance.CharacterInfo.UUID))
			{
				arenaCharacterInstance.ListSkillInfo = tempAdmin_Instance.Skill_Instance.DIC_SKILL_DATA[arenaCharacterInstance.CharacterInfo.UUID];
			}

			arenaTeam.AddArenaCharacterInstance(arenaCharacterInstance);
		}

		for (int i = 0; i < listTower.Count && i < 1; ++i)
		{
			ArenaCharacterInstance arenaCharacterInstance = new ArenaCharacterInstance();
			CharacterInstanceData characterInfo = tempAdmin_Instance.Character_Instance.AddCharacterData(HavanaGlobal.GenerateID(), listTower[i], nLevel);
			arenaCharacterInstance.CharacterInfo = characterInfo;
			string skillList = characterInfo.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
			CharacterSkillData skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkill(skillList);
			if(skillData != null) {
				tempAdmin_Instance.Skill_Instance.InitCharSkill(characterInfo.UUID, skillData);
			}
			// The single tower always goes to tower slot 0.
			campArenaInfo.SetTowerSlot(characterInfo.TreeIndex, i);
			if(tempAdmin_Instance.Skill_Instance.DIC_SKILL_DATA.ContainsKey(arenaCharacterInstance.CharacterInfo.UUID))
			{
				arenaCharacterInstance.ListSkillInfo = tempAdmin_Instance.Skill_Instance.DIC_SKILL_DATA[arenaCharacterInstance.CharacterInfo.UUID];
			}

			arenaTeam.AddArenaCharacterInstance(arenaCharacterInstance);
		}

		arenaRankingManager.AddDefenceTeam(dummyUUID, arenaTeam);
		s_nextDummyNum++;

		// Returns the team info as the manager now holds it for the generated ID.
		return arenaRankingManager.GetArenaTeamInfo(dummyUUID);
	}

	/// <summary>
	/// Fisher-Yates shuffle. It walks n down from the count and swaps index n-1 with a random index
	/// below n: with 3 items, k is drawn from 0..2 and swapped into index 2, then from 0..1 into
	/// index 1.
	/// </summary>
	private static void _Shuffle(List<int> listData)
	{
		System.Random random = new System.Random();
		int n = listData.Count;
		while (n > 1)
		{
			int k = random.Next(n);
			--n;
			int temp = listData[k];
			listData[k] = listData[n];
			listData[n] = temp;
		}
	}

	#region IArenaRankingManager
	/// <summary>
	/// Each explicit interface member forwards to the base class member of the same name, which
	/// lets the static CreateDummyCharacter work against any IArenaRankingManager.
	/// </summary>
	ArenaInstance IArenaRankingManager.AddOrGetArenaPlayer(string arenaUUID, string nickName, string guildName)
	{
		return AddOrGetArenaPlayer(arenaUUID, nickName, guildName);
	}

	float IArenaRankingManager.GetPlayerScore(string arenaUUID)
	{
		return GetPlayerScore(arenaUUID);
	}
	ArenaTeamInstance IArenaRankingManager.GetArenaTeamInfo(string arenaUUID)
	{
		return GetArenaTeamInfo(arenaUUID);
	}

	string[] IArenaRankingManager.GetEnemyList(string arenaUUID)
	{
		return GetEnemyList(arenaUUID);
	}

	bool IArenaRankingManager.SetArenaResult(string winnerArenaUUID, string loserArenaUUID)
	{
		return SetArenaResult(winnerArenaUUID, loserArenaUUID);
	}

	ArenaHistoryInstanceManager IArenaRankingManager.GetHistoryManager(string arenaUUID)
	{
		return GetHistoryManager(arenaUUID);
	}

	ArenaHistoryInstance IArenaRankingManager.CreateArenaHistory(string arenaUUID, ArenaInstance selfInstance, List<ArenaCharacterSimpleInfo> listSelfTeamSimpleInfo, ArenaInstance enemyInstance, List<ArenaCharacterSimpleInfo> listenEmyTeamSimpleInfo, int changedScore, int prevSelfScore, int prevEnemyScore, eArenaHistoryType historyType, eArenaBattleResult result)
	{
		return CreateArenaHistory(arenaUUID, selfInstance, listSelfTeamSimpleInfo, enemyInstance, listenEmyTeamSimpleInfo, changedScore, prevSelfScore, prevEnemyScore, historyType, result);
	}

	void IArenaRankingManager.AddDefenceTeam(string arenaUUID, ArenaTeam arenaDefenceTeam)
	{
		AddDefenceTeam(arenaUUID, arenaDefenceTeam);
	}

	ArenaInstance IArenaRankingManager.ClearSeasonReward(string arenaUUID)
	{
		return ClearSeasonReward(arenaUUID);
	}

	void IArenaRankingManager.UpdateRanking(ArenaInstance arenaInstance)
	{
		UpdateRanking(arenaInstance);
	}

	void IArenaRankingManager.AddRemoveArenaTeamInstance(ArenaTeamInstance arenaInstance)
	{
		AddRemoveArenaTeamInstance(arenaInstance);
	}

	void IArenaRankingManager.AddRemoveArenaHistoryInstance(ArenaHistoryInstance arenaHistoryInstance)
	{
		AddRemoveArenaHistoryInstance(arenaHistoryInstance);
	}
	#endregion
}
