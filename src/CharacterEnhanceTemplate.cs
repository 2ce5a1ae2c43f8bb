/*
 * Loads character enhancement rows from JSON and answers lookups about level-up costs, rank-up
 * readiness and granted abilities. AddEnhance is the only entry point for data: it reads each
 * row's type and sends it to one of three parsers. The parsers fill a flat per-type value table, a
 * nested rank → group → level map of requirement nodes, a per-rank record of each group's
 * highest-level node, and a rank/group level-limit table. All query methods only read these
 * tables, so every row must be added before any query gives complete answers. A node's group and
 * level are packed into one uint, and group 0xFFFF marks the rank-up node of a rank.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class CharacterEnhanceTemplate {
	public const int BIT_MAX = UInt16.MaxValue;		// 0xFFFF
	public const int BIT_SHIFT = 16;

	/// <summary>
	/// One requirement node: its rank, its packed group/level, the items and counts it costs, the
	/// ability it grants and its display data.
	/// </summary>
	public struct stReinforceRequire {
		public int nRank;
		public uint nLevel;				// 상위 2바이트는 강화그룹, 하위 2바이트는 강화레벨

		public List<int> nRequireItemID;
		public List<int> nRequireItemCount;

		public int nAbilityID;
		public List<int> awakeningAbilityList;
		public List<string> listStatIcon;
		public List<int> PositionIndex;
		public int nHexaSetNumber;
	
		/// <summary>
		/// Packs group into the upper 16 bits and level into the lower 16: group 3, level 7 gives
		/// (3 &lt;&lt; 16) + 7 = 196615. Negative inputs become huge after the uint cast, so they
		/// fail the range check too; then 0 is returned and nLevel is left unchanged.
		/// </summary>
		public uint SetLevelBit(int givenGroup, int givenLevel) {
			uint uGroup = (uint)givenGroup;
			uint uLevel = (uint)givenLevel;
			if (uGroup > BIT_MAX || uLevel > BIT_MAX)	return 0;

			nLevel = (uGroup << BIT_SHIFT) + uLevel;
			return nLevel;
		}
		public int Group {
			get { return (int)(nLevel >> BIT_SHIFT); }
		}
		public int Level {
			// Modulo 65536 keeps only the lower 16 bits; 196615 % 65536 = 7.
			get { return (int)(nLevel % (BIT_MAX + 1)); }
		}

		public bool isRankUpNode {
			get { return Group == BIT_MAX; }
		}
	}

	class SortComparer : IComparer<int> {
	 	public int Compare( int x, int y) {
			if (x == y) return 0;
			return x > y ? -1 : 1;
		}
	}
	/// <summary>
	/// Returns -1 when x &lt; y, so maps using it keep keys in ascending order, the same as the
	/// default int order; the level walks below rely on lowest level first.
	/// </summary>
	class SortReverseComparer : IComparer<int> {
		public int Compare( int x, int y) {
			if (x == y) return 0;
			return x < y ? -1 : 1;
		}
	}

	/// <summary>
	/// Rank-up node with the highest rank seen so far; before any rank-up node is parsed it is the
	/// default struct with nRank 0.
	/// </summary>
	stReinforceRequire m_MaxReinforceData;

	Dictionary<int, stReinforceRequire> m_dicAwakeningRequire = new Dictionary<int, stReinforceRequire>();
	Dictionary<eCharacterEnhanceType, stCharacterEnhance> m_dicData = new Dictionary<eCharacterEnhanceType, stCharacterEnhance>();
	/// <summary>
	/// Rank → group → level → node. Levels within a group iterate in ascending order.
	/// </summary>
	Dictionary<int, Dictionary<int, SortedDictionary<int, stReinforceRequire>>> m_dicReinforceRequire = new Dictionary<int, Dictionary<int, SortedDictionary<int, stReinforceRequire>>>();
	/// <summary>
	/// Rank → group → the node with the highest level parsed for that group.
	/// </summary>
	Dictionary<int, Dictionary<int, stReinforceRequire>> m_dicLastNode = new Dictionary<int, Dictionary<int, stReinforceRequire>>();
	/// <summary>
	/// Every item ID that any requirement node lists.
	/// </summary>
	HashSet<int> m_RequireItemSet = new HashSet<int>();

	/// <summary>
	/// Per-type value plus rank-up soul and gold costs; the cost arrays stay null when the row has
	/// no entries.
	/// </summary>
	public struct stCharacterEnhance
	{
		public eCharacterEnhanceType ENHANCE_TYPE;
		public float fValue;
		public int nRequireSoulID;
		public int[] arrRequireSoulCount;
		public int[] arrRequireGoldCount;
	}
	struct stRankGroup
	{
		public int Rank;
		public int Group;
	}
	/// <summary>
	/// Level limit per rank/group pair; only the first row for a pair is kept.
	/// </summary>
	Dictionary<stRankGroup, int> m_Dict_exLimit = new Dictionary<stRankGroup, int>();


	/// <summary>
	/// True only when awakeningRank is greater than every stored awakening rank. With no awakening
	/// data the maximum is 0, so any positive rank returns true.
	/// </summary>
	public bool IsMaxAwakeningRequireRank(int awakeningRank) {
		int nMaxRank = 0;

		foreach (KeyValuePair<int, stReinforceRequire> pair in m_dicAwakeningRequire) {
			if (pair.Value.nRank > nMaxRank) {
				nMaxRank = pair.Value.nRank;
			}

		}

		if (nMaxRank >= awakeningRank) {
			return false;
		}
		return true;
	}
		
	public stReinforceRequire? GetAwakeningRequireRank(int awakeningRank) {
		stReinforceRequire require;

		if (m_dicAwakeningRequire.TryGetValue(awakeningRank, out require)) {
			return require;
		}

		return null;
	}

	List<int> listAbility = new List<int>();
	/// <summary>
	/// Collects abilities of awakening ranks 0 through awakeningRank - 1, skipping ranks with no
	/// entry; rank 3 gathers ranks 0, 1 and 2.
	/// </summary>
	public List<int> GetAwakeningAbilityList(int awakeningRank) {
		List<int> list = new List<int>();

		for (int i = 0; i < awakeningRank; i++) {
			stReinforceRequire? require = GetAwakeningRequireRank(i);

			if (require != null) {
				list.AddRange(require.Value.awakeningAbilityList);
			}

		}
		return list;
	}

	/// <summary>
	/// A missing pair yields int.MaxValue, meaning no limit applies.
	/// </summary>
	public int GetExLimitLevel(int nRank, int nGroup)
	{
		stRankGroup key;
		key.Rank = nRank;
		key.Group = nGroup;
		if (m_Dict_exLimit.ContainsKey (key) == false) {
			return int.MaxValue;
		}
		return m_Dict_exLimit [key];
	}

	public Dictionary<int, SortedDictionary<int, stReinforceRequire>> GetRankDict(int nRank)
	{
		Dictionary<int, SortedDictionary<int, stReinforceRequire>> dic = null;
		
		if(m_dicReinforceRequire.TryGetValue(nRank, out dic))
		{
			return dic;
		}
		
		return null;
	}

	/// <summary>
	/// Creates the inner rank map on first use and replaces any earlier node stored for the group.
	/// </summary>
	void SetLastNode(int nRank, int nGroup, stReinforceRequire nodeData)
	{
		Dictionary<int, stReinforceRequire> dic = null;

		if(!m_dicLastNode.TryGetValue(nRank, out dic))
		{
			dic = new Dictionary<int, stReinforceRequire>();
			m_dicLastNode.Add(nRank, dic);
		}

		if(!dic.ContainsKey(nGroup))
		{
			dic.Add(nGroup, nodeData);
		}
		else
		{
			dic[nGroup] = nodeData;
		}
	}

	public stReinforceRequire? GetLastNode(int nRank, int nGroup)
	{

		Dictionary<int, stReinforceRequire> dic = null;
		if(!m_dicLastNode.TryGetValue(nRank, out dic))
		{
			return null;
		}
		
		if(!dic.ContainsKey(nGroup))
		{
			return null;
		}
		
		return dic[nGroup];
	}

	/// <summary>
	/// The rank-up node is the last node of the group numbered BIT_MAX at that rank.
	/// </summary>
	public stReinforceRequire? GetRankUpNode(int nRank)
	{
		Dictionary<int, stReinforceRequire> dic = null;
		if(!m_dicLastNode.TryGetValue(nRank, out dic))
		{
			return null;
		}
		
		if(!dic.ContainsKey(CharacterEnhanceTemplate.BIT_MAX))
		{
			return null;
		}
		
		return dic[CharacterEnhanceTemplate.BIT_MAX];
	}

	/// <summary>
	/// Each of the five enhance types may be added once; Dictionary.Add throws ArgumentException on
	/// a second row of the same type.
	/// </summary>
	void _ReinforceOrRankUp(eCharacterEnhanceType enhanceType, JSONNode enhanceNode)
	{
		stCharacterEnhance data = new stCharacterEnhance();
		data.ENHANCE_TYPE = enhanceType;
		data.fValue = JSONDataStruct.GetDataFloat(enhanceNode, eCharacterTemplateEnhance.VALUE.ToString("F"));
		data.nRequireSoulID = JSONDataStruct.GetDataInt(enhanceNode, eCharacterTemplateEnhance.REQUIRE_RANK_SOUL_ID.ToString("F"));

		List<string> listRankupCounts = JSONDataStruct.GetDataArrayString(enhanceNode, eCharacterTemplateEnhance.REQUIRE_RANK_SOUL_COUNT.ToString("F"));
		if (listRankupCounts.Count > 0)
		{
			data.arrRequireSoulCount = new int[ listRankupCounts.Count ];
			for(int i=0; i<listRankupCounts.Count; i++)
			{
				data.arrRequireSoulCount[i] = Convert.ToInt32(listRankupCounts[i]);
			}
		}

		List<string> listRequireGoldCount = JSONDataStruct.GetDataArrayString(enhanceNode, eCharacterTemplateEnhance.REQUIRE_RANK_GOLD_COUNT.ToString("F"));
		if (listRequireGoldCount.Count > 0)
		{
			data.arrRequireGoldCount = new int[ listRequireGoldCount.Count ];
			for(int i=0; i<listRequireGoldCount.Count; i++)
			{
				data.arrRequireGoldCount[i] = Convert.ToInt32(listRequireGoldCount[i]);
			}
		}

		m_dicData.Add(data.ENHANCE_TYPE, data);
	}

	/// <summary>
	/// Parses one requirement row and files it in the level map, the last-node map, the max rank-up
	/// record and, for awakening rows, the awakening map, in that order.
	/// </summary>
	void _ReinforceRequire(JSONNode enhanceNode)
	{
		stReinforceRequire data = new stReinforceRequire();
		data.nRank = JSONDataStruct.GetDataInt(enhanceNode, eCharacterTemplateEnhance.RANK.ToString("F"));
		int nEnhanceLevel = JSONDataStruct.GetDataInt(enhanceNode, eCharacterTemplateEnhance.ENHANCE_LEVEL.ToString("F"));
		int nEnhanceGroup = JSONDataStruct.GetDataInt(enhanceNode, eCharacterTemplateEnhance.GROUP.ToString("F"));
		data.SetLevelBit(nEnhanceGroup, nEnhanceLevel);
		data.nHexaSetNumber = JSONDataStruct.GetDataInt(enhanceNode, eCharacterTemplateEnhance.HEXA_SET.ToString("F"));

		var positionIndex = JSONDataStruct.GetDataArrayString(enhanceNode, eCharacterTemplateEnhance.POSITION_INDEX.ToString("F"));

		if(positionIndex != null)
		{
			data.PositionIndex = new List<int>();
			data.PositionIndex.Clear();
			
			for(int i = 0; i < positionIndex.Count; ++i)
				data.PositionIndex.Add(HavanaGlobal.GetInteger(positionIndex[i]));
		}

		var requireStoneID = JSONDataStruct.GetDataArrayString(enhanceNode, eCharacterTemplateEnhance.REQUIRE_STONE_ID.ToString("F"));

		if(requireStoneID != null)
		{
			data.nRequireItemID = new List<int>();
			data.nRequireItemID.Clear();

			for(int i = 0; i < requireStoneID.Count; ++i)
			{
				int id = HavanaGlobal.GetInteger(requireStoneID[i]);
				data.nRequireItemID.Add(HavanaGlobal.GetInteger(id));

				// Keeps m_RequireItemSet as the union of item IDs over every parsed node.
				if (m_RequireItemSet.Contains(HavanaGlobal.GetInteger(id)) == false)
				{
					m_RequireItemSet.Add(HavanaGlobal.GetInteger(id));
				}
			}
		}

		var requireStoneCount = JSONDataStruct.GetDataArrayString(enhanceNode, eCharacterTemplateEnhance.REQUIRE_STONE_COUNT.ToString("F"));

		if(requireStoneCount != null)
		{
			data.nRequireItemCount = new List<int>();
			data.nRequireItemCount.Clear();

			// Counts are sized to the ID list, padding with 0 when fewer counts are given, so
			// index i pairs the same ID and count later in GetRequireForLevel.
			for(int i = 0; i < requireStoneID.Count; ++i)
			{
				if(requireStoneCount.Count > i)
				{
					data.nRequireItemCount.Add(HavanaGlobal.GetInteger(requireStoneCount[i]));
				}
				else
				{
					data.nRequireItemCount.Add(0);
				}
			}
		}

		data.nAbilityID = JSONDataStruct.GetDataInt(enhanceNode, eCharacterTemplateEnhance.ENHANCE_ABILITY.ToString("F"));

		var iconName = JSONDataStruct.GetDataArrayString(enhanceNode, eCharacterTemplateEnhance.ICON_NAME.ToString("F"));

		if(iconName != null)
		{
			data.listStatIcon = new List<string>();
			data.listStatIcon.Clear();

			for(int i = 0; i < iconName.Count; ++i)
			{
				data.listStatIcon.Add(iconName[i]);
			}
		}

		Dictionary<int, SortedDictionary<int, stReinforceRequire>> dicGroup = null;
		if(!m_dicReinforceRequire.TryGetValue(data.nRank, out dicGroup))
		{
			dicGroup = new Dictionary<int, SortedDictionary<int, stReinforceRequire>>();
			m_dicReinforceRequire.Add(data.nRank, dicGroup);
		}

		SortedDictionary<int, stReinforceRequire> dicLevel = null;
		if(!dicGroup.TryGetValue(data.Group, out dicLevel))
		{
			// sort reverse comparer
			dicLevel = new SortedDictionary<int, stReinforceRequire>(new SortReverseComparer());
			dicGroup.Add(data.Group, dicLevel);
		}
		
		// When two rows share rank, group and level, the first one stays in the level map.
		if(!dicLevel.ContainsKey(data.Level))
		{
			dicLevel.Add(data.Level, data);
		}

		// Last node moves only to a strictly higher level, so it tracks the highest level in the
		// group regardless of row order.
		stReinforceRequire? last = GetLastNode(data.nRank, data.Group);
		if(last == null || last.Value.Level < data.Level)
		{
			SetLastNode(data.nRank, data.Group, data);
		}

		// RankUp Node Check
		if(data.isRankUpNode && data.nRank > m_MaxReinforceData.nRank)
		{
			m_MaxReinforceData = data;
		}

		// Because stReinforceRequire is a struct, the awakening ability list filled below reaches
		// only the copy stored in m_dicAwakeningRequire, not the copies already stored in the
		// level and last-node maps.
		eCharacterEnhanceType type = (eCharacterEnhanceType) JSONDataStruct.GetDataInt(enhanceNode, eCharacterTemplateEnhance.TYPE.ToString("F"));
		if (type == eCharacterEnhanceType.AWAKENING_REQUIRE) {
			var awakeningAbilityList = JSONDataStruct.GetDataArrayString(enhanceNode, eCharacterTemplateEnhance.AWAKENING_ENHANCE_ABILITY.ToString("F"));

			if(awakeningAbilityList != null)
			{
				data.awakeningAbilityList = new List<int>();

				for(int i = 0; i < awakeningAbilityList.Count; ++i)
				{
					data.awakeningAbilityList.Add(HavanaGlobal.GetInteger(awakeningAbilityList[i]));
				}
			}

			// Add throws if two awakening rows share a rank.
			m_dicAwakeningRequire.Add(data.nRank, data);
		}
	}

	void _ex_enhanceLimit(JSONNode enhanceNode)
	{
		int nRank = JSONDataStruct.GetDataInt(enhanceNode, eCharacterTemplateEnhance.RANK.ToString("F"));
		int nGroup = JSONDataStruct.GetDataInt(enhanceNode, eCharacterTemplateEnhance.GROUP.ToString("F"));
		int value = JSONDataStruct.GetDataInt(enhanceNode, eCharacterTemplateEnhance.ENHANCE_LEVEL.ToString("F"));

		stRankGroup rg;
		rg.Rank = nRank;
		rg.Group = nGroup;

		if (m_Dict_exLimit.ContainsKey (rg) == false) {
			m_Dict_exLimit.Add (rg, value);
		}
	}

	public HashSet<int> GetRequireSet()
	{
		return m_RequireItemSet;
	}

	/// <summary>
	/// Types not listed in the switch are ignored; AWAKENING_REQUIRE rows also enter the general
	/// reinforce maps.
	/// </summary>
	public void AddEnhance(JSONNode enhanceNode)
	{
		eCharacterEnhanceType type = (eCharacterEnhanceType) JSONDataStruct.GetDataInt(enhanceNode, eCharacterTemplateEnhance.TYPE.ToString("F"));
		switch(type)
		{
		case eCharacterEnhanceType.REINFORCE:
		case eCharacterEnhanceType.RANKUP:
		case eCharacterEnhanceType.RANKUP_ATK:
		case eCharacterEnhanceType.RANKUP_DEF:
		case eCharacterEnhanceType.RANKUP_HP:
			_ReinforceOrRankUp(type, enhanceNode);
			break;
		case eCharacterEnhanceType.REINFORCE_REQUIRE:
		case eCharacterEnhanceType.REINFORCE_EX_REQUIRE:
		case eCharacterEnhanceType.AWAKENING_REQUIRE:
			_ReinforceRequire(enhanceNode);
			break;
		case eCharacterEnhanceType.EX_ENHANCE_LIMIT:
			_ex_enhanceLimit(enhanceNode);
			break;
		}
	}

	public float GetReinforceValue()
	{
		stCharacterEnhance data;
		if(!m_dicData.TryGetValue(eCharacterEnhanceType.REINFORCE, out data))
			return 0;
		
		return data.fValue;
	}

	// 진화 수치 값
	public float GetRankValue()
	{
		stCharacterEnhance data;
		if(!m_dicData.TryGetValue(eCharacterEnhanceType.RANKUP, out data))
			return 0;
		
		return data.fValue;
	}

	public float GetRankAtkValue()
	{
		stCharacterEnhance data;
		if(!m_dicData.TryGetValue(eCharacterEnhanceType.RANKUP_ATK, out data))
			return 0;

		return data.fValue;
	}

	public float GetRankDefValue()
	{
		stCharacterEnhance data;
		if(!m_dicData.TryGetValue(eCharacterEnhanceType.RANKUP_DEF, out data))
			return 0;

		return data.fValue;
	}

	public float GetRankHpValue()
	{
		stCharacterEnhance data;
		if(!m_dicData.TryGetValue(eCharacterEnhanceType.RANKUP_HP, out data))
			return 0;

		return data.fValue;
	}

	/// <summary>
	/// The gold array is indexed by rank directly; a missing RANKUP row, missing array or
	/// out-of-range rank all return 0.
	/// </summary>
	public int GetRankUpRequireGold(int nRank)
	{
		stCharacterEnhance data;
		if(!m_dicData.TryGetValue(eCharacterEnhanceType.RANKUP, out data))
			return 0;

		if (data.arrRequireGoldCount == null || data.arrRequireGoldCount.Length <= nRank)
			return 0;

		return data.arrRequireGoldCount[nRank];
	}

	/// <summary>
	/// Order of the returned groups follows the inner Dictionary's enumeration and includes the
	/// rank-up group BIT_MAX when present.
	/// </summary>
	public List<int> GetGroupsAtRank(int nRank)
	{
		List<int> list = new List<int>();
		if(m_dicReinforceRequire.ContainsKey(nRank))
		{
			foreach(KeyValuePair<int, SortedDictionary<int, stReinforceRequire>> pair in m_dicReinforceRequire[nRank])
			{
				list.Add(pair.Key);
			}
		}
		return list;
	}

	public bool TryGetNodeAt(int nRank, int nGroup, int nLevel, out stReinforceRequire? nodeData)
	{
		Dictionary<int, SortedDictionary<int, stReinforceRequire>> dic = null;
		if(!m_dicReinforceRequire.TryGetValue(nRank, out dic))
		{
			nodeData = null;
			return false;
		}

		SortedDictionary<int, stReinforceRequire> dic2 = null;
		
		if(!dic.TryGetValue(nGroup, out dic2))
		{
			nodeData = null;
			return false;
		}
		
		if(!dic2.ContainsKey(nLevel))
		{
			nodeData = null;
			return false;
		}
		
		nodeData = dic2[nLevel];
		
		return true;
	}

	// group의 제일 첫 단계의 소울스톤을 얻기 위해
	public bool TryGetFirstNode(int nRank, int nGroup, out stReinforceRequire? nodeData)
	{
		nodeData = null;

		SortedDictionary<int, stReinforceRequire> dic2 = null;
		Dictionary<int, SortedDictionary<int, stReinforceRequire>> dic = null;

		if(!m_dicReinforceRequire.TryGetValue(nRank, out dic))
		{
			return false;
		}
		
		if(!dic.TryGetValue(nGroup, out dic2))
		{
			return false;
		}

		foreach (KeyValuePair<int, stReinforceRequire> kv in dic2)
		{
			nodeData = kv.Value;
				
			if(nodeData != null)
				return true;
		}

		nodeData = null;
		return false;
	}

	// If exact match fails, get near one.
	public bool TryGetNodeNear(int nRank, int nGroup, int givenLevel, out stReinforceRequire? nodeData, out List<int> listLevel_til_Next)
	{
		nodeData = null;
		listLevel_til_Next = new List<int>();

		SortedDictionary<int, stReinforceRequire> dic2 = null;
		Dictionary<int, SortedDictionary<int, stReinforceRequire>> dic = null;
		
		if(!m_dicReinforceRequire.TryGetValue(nRank, out dic))
		{
			return false;
		}
		
		if(!dic.TryGetValue(nGroup, out dic2))
		{
			return false;
		}

		bool inFlag = true;
		foreach (KeyValuePair<int, stReinforceRequire> kv in dic2)
		{
			listLevel_til_Next.Add( kv.Key);
			// nearest one: less equal than given

			if (kv.Key <= givenLevel)
				nodeData = kv.Value;
			else
			{
				inFlag = false;
				break;
			}			
		}

		if (inFlag)
			listLevel_til_Next.Add(int.MaxValue);

		return true;
	}

	// rankup 가 얼마>=남았는지?
	public bool IsLastNode(int nRank, int nGroup, int nLevel)
	{
		stReinforceRequire? last = GetLastNode(nRank, nGroup);

		if(last == null)
			return false;
		
		if(last.Value.Level == nLevel)	// 최고 에너지 끌어올림 마지막 단계.
			return true;
		
		if(last.Value.Level < nLevel)	// 현재 에너지후보 단계보다 크면 = 후보 에너지 x
			return true;
		
		return false;
	}

	// rankup 여부
	public bool IsRankUpSatisfied(int nRank, List<stEnhanceLevelGroup> groupList)
	{
		if(!m_dicReinforceRequire.ContainsKey(nRank) || groupList == null)
			return false;

		bool bSatisfied = true;
		foreach(KeyValuePair<int, SortedDictionary<int, stReinforceRequire>> pair in m_dicReinforceRequire[nRank])
		{
			int nGroupNumber = pair.Key;
			if(nGroupNumber == BIT_MAX)
				continue;
				
			int nLevel = 0;
			for (int i=0; i<groupList.Count; i++)
			{
				if (groupList[i].nGroupNumber == nGroupNumber)
				{
					nLevel = groupList[i].nLevel;
					break;
				}
			}

			if(!IsLastNode(nRank, nGroupNumber, nLevel))	// 각 그룹별로 rank up 필요한 최대 끌어올림 레벨(stReinforceRequire)
			{
				bSatisfied = false;
			}
		}

		return bSatisfied;
	}

	/// <summary>
	/// Returns one cost per required item of the exact node, or an empty list when the node does
	/// not exist.
	/// </summary>
	public List<stEnhanceCost> GetRequireForLevel(int nRank, int nGroup, int nLevel)
	{
		// List<soul stone, count>
		List<stEnhanceCost> list = new List<stEnhanceCost>();

		// m_dicReinforceRequire[nRank][nGroup]
		stReinforceRequire? node = null;	// 필요한 수집 에너지 테이블
		if(!TryGetNodeAt(nRank, nGroup, nLevel, out node))
			return list;

		if(node == null)				// 마지막단계 이상은 없음
			return list;
		
		for(int i = 0; i < node.Value.nRequireItemID.Count; ++i)	// 수집에너지 갯수만큼
		{
			stEnhanceCost cost = new stEnhanceCost(node.Value.nRequireItemID[i], node.Value.nRequireItemCount[i]);
			list.Add(cost);
		}

		return list;
	}

	/// <summary>
	/// Sums the counts of SoulStoneID across every level of the group; the next method limits the
	/// sum to one level.
	/// </summary>
	public int GetRestSoulStoneCountForRankUp(int nRank, int nGroup, int SoulStoneID)
	{
		if(!m_dicReinforceRequire.ContainsKey(nRank))
			return 0;
		if(!m_dicReinforceRequire[nRank].ContainsKey(nGroup))
			return 0;

		int nComp = 0;

		foreach(KeyValuePair<int, stReinforceRequire> pair in m_dicReinforceRequire[nRank][nGroup])
		{
			for(int i = 0; i < pair.Value.nRequireItemID.Count; ++i)
			{
				if(pair.Value.nRequireItemID[i] == SoulStoneID)
				{
					nComp += pair.Value.nRequireItemCount[i];
				}
			}
		}

		return nComp;
	}

	public int GetRequireSoulStoneCountForRankUp(int nRank, int nGroup, int nLevel, int SoulStoneID)
	{
		if(!m_dicReinforceRequire.ContainsKey(nRank))
			return 0;
		if(!m_dicReinforceRequire[nRank].ContainsKey(nGroup))
			return 0;
		
		int nComp = 0;

		foreach(KeyValuePair<int, stReinforceRequire> pair in m_dicReinforceRequire[nRank][nGroup])
		{
			for(int i = 0; i < pair.Value.nRequireItemID.Count; ++i)
			{
				if(pair.Value.Level == nLevel)
				{
					if(pair.Value.nRequireItemID[i] == SoulStoneID)
					{
						nComp += pair.Value.nRequireItemCount[i];
					}
				}
			}
		}
		
		return nComp;
	}

	/// <summary>
	/// Takes the first cost item of rank 1, group 1, level 1, or 0 if that node has none.
	/// </summary>
	public int GetDefaultStoneID()
	{

		List<stEnhanceCost> list = GetRequireForLevel(1, 1, 1);
		
		if(list == null || list.Count < 1)
			return 0;
		
		stEnhanceCost cost = list[0];
		
		return cost.ItemID;
	}
	
	public stEnhanceCost? GetRequireStoneID(int nRank, int nGroup, int nLevel)
	{
		List<stEnhanceCost> list = GetRequireForLevel(nRank, nGroup, nLevel);
		
		if(list == null || list.Count < 1)
			return null;
		
		stEnhanceCost cost = list[0];	// 수집에너지 종류
			
		return cost;
	}

	/// <summary>
	/// Returns the shared listAbility, cleared on each call, so a list from an earlier call changes
	/// when this is called again. Each group's level is clamped to its last level, then abilities
	/// of levels 0 through that level are added, skipping levels with no node: last level 5 and
	/// player level 8 gives levels 0 to 5.
	/// </summary>
	public List<int> GetEnhancedAbilityByGroupList(int nRank, List<stEnhanceLevelGroup> groupList)
	{
		listAbility.Clear();

		if(groupList == null || groupList.Count < 1)
			return listAbility;
		
		for(int i = 0; i < groupList.Count; ++i)
		{
			stReinforceRequire? groupMaxCheck = GetLastNode(nRank, groupList[i].nGroupNumber);
			if(groupMaxCheck == null)
				continue;
			int givenLevel;

			if (groupList[i].nLevel > groupMaxCheck.Value.Level) {
				givenLevel = groupMaxCheck.Value.Level;
			} else {
				givenLevel = groupList[i].nLevel;
			}

			for(int j = 0; j <= givenLevel; j++)
			{
				stReinforceRequire? node = null;
				if(!TryGetNodeAt(nRank, groupList[i].nGroupNumber, j, out node))
					continue;
				listAbility.Add(node.Value.nAbilityID);
			}
		}

		return listAbility;
	}

	/// <summary>
	/// Produces parallel ID and count lists per group, using TryGetNodeNear's path. The path drops
	/// its last two entries, then each remaining node counts its level minus the previous node's
	/// level, and the nearest node counts nLevel - its level + 1. Levels 1, 5, 10 at level 7: path
	/// [1], so IDs [a1, a5] with counts [1, 3]. At level 12: path [1, 5], counts [1, 4, 3].
	/// </summary>
	public void GetExEnhancedAbilityByGroupList(int nRank, List<stEnhanceLevelGroup> exGroupList, out List<int> abilityID, out List<int> abilityCount)
	{
		abilityID = new List<int>();
		abilityCount = new List<int>();

		if(exGroupList == null || exGroupList.Count < 1)
			return;

		stReinforceRequire? target = null;
		for (int i = 0; i < exGroupList.Count; ++i) {
			target = null;

			List<int> levelPath;
			if (TryGetNodeNear (nRank, exGroupList [i].nGroupNumber, exGroupList [i].nLevel, out target, out levelPath) && target != null) {

				List<stReinforceRequire> pathLeg = new List<stReinforceRequire> ();
				for (int j = 0; j < levelPath.Count - 2; j++) {
					stReinforceRequire? pathNode = null;
					if (TryGetNodeAt (nRank, exGroupList [i].nGroupNumber, levelPath [j], out pathNode)) {
						pathLeg.Add (pathNode.Value);
					}
				}

				for (int rr = 0; rr < pathLeg.Count; ++rr) {
					int k = pathLeg [rr].nAbilityID;
					int v = pathLeg [rr].Level;
					if (rr > 0)
						v -= pathLeg [rr-1].Level;
					
					abilityID.Add (k);
					abilityCount.Add (v);
				}
				abilityID.Add (target.Value.nAbilityID);
				abilityCount.Add (exGroupList [i].nLevel - target.Value.Level + 1);
			}
		}
	}

	/// <summary>
	/// Checks run in order: no item holder or full rank gives false; if rank-up is satisfied, every
	/// cost item of the rank-up node must be held, otherwise true as soon as any unfinished group
	/// can afford its next level's first cost item.
	/// </summary>
	public bool IsAbleEnhance(int nRank, CharacterInstanceData target, ItemInstance curItemInstance, bool IgnoreMoney = false)
	{
		if(curItemInstance == null)
			return false;
		
		if(IsRankFullCheck(nRank))
			return false;

		stReinforceRequire? node = null;

		// rank up
		if(IsRankUpSatisfied(nRank, target.ENHANCE_GROUP))
		{
			node = GetRankUpNode(nRank);
			if(node == null)
				return false;

			List<stEnhanceCost> costList = GetRequireForLevel(node.Value.nRank, node.Value.Group, node.Value.Level);
			for(int i = 0; i < costList.Count; ++i)
			{
				ItemInstanceInfo info = curItemInstance.GetItem(costList[i].ItemID);

				if(info == null)
				{
					return false;
				}

				// With IgnoreMoney, non-soul-stone items must still be present but their count is
				// not checked.
				if (IgnoreMoney && info.Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_SOUL_STONE)
				{
					continue;
				}

				if(info.Count < costList[i].Count)
				{
					return false;
				}
			}
			
			return true;
		}

		List<int> groupList = GetGroupsAtRank(nRank);	
		for(int i = 0; i < groupList.Count; ++i)
		{
			node = null;
			int nGroup = groupList[i];
			int nLevel = 0;
			// A group the character has no level for stays at 0, so level 1 is checked next.
			target.TryGetGroupLevel(nGroup, out nLevel);

			if(IsLastNode(nRank, nGroup, nLevel))
			{
				continue;
			}

			if(!TryGetNodeAt(nRank, nGroup, nLevel + 1, out node))
			{
				continue;
			}

			List<stEnhanceCost> costList = GetRequireForLevel(node.Value.nRank, node.Value.Group, node.Value.Level);

			ItemInstanceInfo info = curItemInstance.GetItem(costList[0].ItemID);	// soul stone 새로 획득 필요
			if(info == null)
			{
				continue;
			}
			if(info.Count >= costList[0].Count)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Soul counts are indexed from rank 1, so rank 1 reads index 0.
	/// </summary>
	public bool GetRankRequireSoul(int nRank, out int nItemID, out int nItemCount)
	{
		stCharacterEnhance data;
		if(!m_dicData.TryGetValue(eCharacterEnhanceType.RANKUP, out data))
		{
			nItemID = 0;
			nItemCount = 0;
			return false;
		}

		nItemID = data.nRequireSoulID;
		nItemCount = data.arrRequireSoulCount[nRank - 1];
		return true;
	}

	/// <summary>
	/// Counts the distinct ranks that have requirement nodes.
	/// </summary>
	public int MaxReinforce() { return m_dicReinforceRequire.Count;}

	public bool IsReinforceFullCheck(int nReinforce)
	{
		if(m_dicReinforceRequire.Count == nReinforce)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// True when nRank is one above the highest rank with a rank-up node: with the top rank-up node
	/// at rank 5, rank 6 is full.
	/// </summary>
	public bool IsRankFullCheck(int nRank)
	{
		if(m_MaxReinforceData.nRank == nRank - 1) // rank 1~X, max rank X is full
			return true;
		
		return false;
	}

	/// <summary>
	/// Reads the hexa set from the rank's rank-up node, 0 when there is none.
	/// </summary>
	public int GetHexaSet(int nRank)
	{
		stReinforceRequire? node = GetRankUpNode(nRank);
		
		if(node == null)
			return 0;
		
		return node.Value.nHexaSetNumber;
	}
}
