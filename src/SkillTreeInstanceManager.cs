/*
 * Holds each character's learned skill-tree instances and skill-point usage, both keyed by the
 * character UUID string, plus one count of bought points. Level-ups and parent checks look up the
 * SkillTreeTemplate for an instance's SKILL_DATA_ID through SkillTreeTemplateManager. Group
 * queries filter a template list against what the character has learned. Most mutating methods set
 * CHANGE_DATA. ToString serializes only the bought and used point counts to JSON, not the
 * instances.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class SkillTreeInstanceManager : BaseInstanceManager
{
	[SerializeField]
	private int m_nBuySkillPoint;

	public int BUY_SKILL_POINT
	{
		get { return m_nBuySkillPoint; }
		set { m_nBuySkillPoint = value; }
	}

	/// <summary>
	/// Prefix for the per-character keys written by ToString, giving CHARACTER_0, CHARACTER_1 and
	/// so on.
	/// </summary>
	private const string m_characterPrefix = "CHARACTER_";

	[SerializeField]
	private Dictionary<string, SkillTreePointData> m_dicSkillTreePointData = new Dictionary<string, SkillTreePointData>();

	[SerializeField]
	private Dictionary<string, List<SkillTreeInstance>> m_dicSkillTreeInstance = new Dictionary<string, List<SkillTreeInstance>>();

	public Dictionary<string, List<SkillTreeInstance>> DIC_SKILL_TREE_INSTANCE
	{
		get { return m_dicSkillTreeInstance; }
	}

	public Dictionary<string, SkillTreePointData> DIC_SKILL_TREE_POINT
	{
		get { return m_dicSkillTreePointData; }
	}

	public override eInstanceManagerType MANAGER_TYPE
	{
		get { return eInstanceManagerType.CHARACTER_SKILL_TREE; }
	}

	/// <summary>
	/// Calls ClearData on every instance before emptying the lists and the instance dictionary, so
	/// later Add, Get or Remove calls keep working.
	/// </summary>
	public override void ClearData()
	{
		if ( null != m_dicSkillTreePointData )
			m_dicSkillTreePointData.Clear();

		if ( null != m_dicSkillTreeInstance )
		{
			var itr = m_dicSkillTreeInstance.GetEnumerator();
			while ( itr.MoveNext() )
			{
				var list = itr.Current.Value;
				if ( null == list )
					continue;

				for ( int i = 0; i < list.Count; ++i )
					list[i].ClearData();

				list.Clear();
			}

			m_dicSkillTreeInstance.Clear();
		}
	}

	/// <summary>
	/// Resolves the character's first instance with this data ID; if there is none, the overload
	/// below returns false.
	/// </summary>
	public bool LevelUpSkillTree( string strUUID, int nDataID )
	{
		SkillTreeInstance skillTreeInstance = GetSkillTreeData( strUUID, nDataID );
		return LevelUpSkillTree( strUUID, skillTreeInstance );
	}

	/// <summary>
	/// Returns false without any change for a null instance, a missing template or a level already
	/// at MAX_LEVEL. Example: with MAX_LEVEL 5, level 4 becomes 5 and the call returns true; the
	/// next call returns false. The used-point count rises by one only when the character has a
	/// point record.
	/// </summary>
	public bool LevelUpSkillTree( string strUUID, SkillTreeInstance treeInstance )
	{
		if ( null == treeInstance )
			return false;

		SkillTreeTemplate treeTemplate = BaseManager< SkillTreeTemplateManager >.Instance.GetSkillTreeTemplate( treeInstance.SKILL_DATA_ID );
		if ( null == treeTemplate )
			return false;

		// 최고 레벨이면 더이상 올리지 못한다.
		if ( treeInstance.SKILL_LEVEL >= treeTemplate.MAX_LEVEL )
			return false;

		// 레벨을 올린다.
		++treeInstance.SKILL_LEVEL;

		// 사용한 포인트를 기록해둔다.
		SkillTreePointData pointData = GetSkillTreePointData( strUUID );
		if ( null != pointData )
			++pointData.USE_SKILL_POINT;

		// 변화 경신
		CHANGE_DATA = true;

		return true;
	}

	/// <summary>
	/// Sets the used points to zero but keeps the point record, passes every instance's UUID to
	/// _AddDeleteData with true, then drops the character's whole list. CHANGE_DATA is set even
	/// when nothing was found.
	/// </summary>
	public void ClearSkillTreeData( string strUUID )
	{
		SkillTreePointData pointData = null;
		if ( m_dicSkillTreePointData.TryGetValue( strUUID, out pointData ) )
			pointData.USE_SKILL_POINT = 0;

		List<SkillTreeInstance> listSkillTree;
		if ( m_dicSkillTreeInstance.TryGetValue( strUUID, out listSkillTree ) )
		{
			foreach ( var treeInstance in listSkillTree )
				_AddDeleteData( treeInstance.UUID, true );

			m_dicSkillTreeInstance.Remove( strUUID );
		}

		// 변화 경신
		CHANGE_DATA = true;
	}

	// 서버에서 받은 스킬 데이터로 갱신시킬때 이 함수를 호출한다.
	public void RemoveInstanceData( string strSkillTreeUUID )
	{
		// Searches every character, removes only the first instance whose UUID matches, then
		// stops. An unknown UUID leaves everything unchanged.
		var itr = m_dicSkillTreeInstance.GetEnumerator();
		bool bRemove = false;
		while ( itr.MoveNext() )
		{
			List<SkillTreeInstance> listSkillTree = itr.Current.Value;
			for ( int i = 0; i < listSkillTree.Count; ++i )
			{
				SkillTreeInstance treeInstance = listSkillTree[i];
				if ( null == treeInstance )
					continue;

				if ( treeInstance.UUID == strSkillTreeUUID )
				{
					// 스킬트리를 삭제한다.
					listSkillTree.RemoveAt( i );
					bRemove = true;
					break;
				}
			}

			if ( bRemove )
				break;
		}
	}

	/// <summary>
	/// Each occurrence of a data ID in the list lowers that skill by one level. The used points
	/// drop by nVirtualPoint, which does not depend on the list length.
	/// </summary>
	public void DecreaseSkillTreeData( string strCharUUID, List< int > listDecreaseSkillTreeData, int nVirtualPoint )
	{
		if ( null == listDecreaseSkillTreeData )
			return;

		// 캐릭터의 스킬트리 정보를 전부 불러와서 listDecreaseSkillTreeData 에 있는 스킬 정보만큼 제거한다.
		List< SkillTreeInstance > listSkillTree = GetSkillTreeDatas( strCharUUID );

		// listDecreaseSkillTreeData 에 스킬UUID 가 있다
		// 우선 리스트로 개수정렬한다.
		Dictionary< int, int > dicSkillIDCount = new Dictionary< int, int >();
		// Example: [101, 101, 205] becomes {101: 2, 205: 1}, so skill 101 loses two levels and
		// skill 205 loses one.
		for ( int i = 0; i < listDecreaseSkillTreeData.Count; ++i )
		{
			if ( false == dicSkillIDCount.ContainsKey( listDecreaseSkillTreeData[i] ) )
				dicSkillIDCount.Add( listDecreaseSkillTreeData[i], 1 );
			else
				++dicSkillIDCount[listDecreaseSkillTreeData[i]];
		}

		foreach ( var itr in dicSkillIDCount )
		{
			// For each ID, the scan stops at the first visited instance whose level is 0 or less
			// after the subtraction and removes it from the list. This check applies to every
			// visited instance, not only the matching one. Example: skill 101 at level 2 minus 2
			// reaches 0 and is removed.
			for ( int i = 0; i < listSkillTree.Count; ++i )
			{
				SkillTreeInstance treeInstance = listSkillTree[i];
				if ( null == treeInstance )
					continue;

				if ( itr.Key == treeInstance.SKILL_DATA_ID )
				{
					treeInstance.SKILL_LEVEL -= itr.Value;
				}

				// 스킬레벨이 0 이되면 이제 이스킬은 배우지 않은 스킬이다.
				if ( treeInstance.SKILL_LEVEL <= 0 )
				{
					// 스킬트리를 삭제한다.
					listSkillTree.Remove( treeInstance );
					break;
				}
			}
		}

		// 사용된 스킬포인트를 제거한다.
		SkillTreePointData pointData = GetSkillTreePointData( strCharUUID );
		// Without a point record, neither the points nor CHANGE_DATA change, although the levels
		// above have already changed.
		if ( null != pointData )
		{
			pointData.USE_SKILL_POINT -= nVirtualPoint;

			// 변화 경신
			CHANGE_DATA = true;
		}
	}

	// 상세내용 : 새로운 스킬 트리를 추가시킨다.
	public SkillTreeInstance AddSkillTreeData( string strUUID, int nDataID )
	{
		// Creates the character's list on first use. There is no duplicate check, so adding a data
		// ID that already exists appends a second instance.
		List< SkillTreeInstance > listSkillTree = GetSkillTreeDatas( strUUID );
		if ( null == listSkillTree )
		{
			listSkillTree = new List< SkillTreeInstance >();
			m_dicSkillTreeInstance.Add( strUUID, listSkillTree );
		}

		SkillTreeInstance skillTree = new SkillTreeInstance();
		skillTree.SKILL_DATA_ID = nDataID;
		skillTree.OWNER_CHARACTER_UUID = strUUID;
		listSkillTree.Add( skillTree );

		CHANGE_DATA = true;

		return skillTree;
	}
	/// <summary>
	/// Stores the given instance under strUUID as it is, without setting its owner or data ID.
	/// </summary>
	public SkillTreeInstance AddSkillTreeData( string strUUID, SkillTreeInstance treeInstance )
	{
		List< SkillTreeInstance > listSkillTree = GetSkillTreeDatas( strUUID );
		if ( null == listSkillTree )
		{
			listSkillTree = new List< SkillTreeInstance >();
			m_dicSkillTreeInstance.Add( strUUID, listSkillTree );
		}

		listSkillTree.Add( treeInstance );

		CHANGE_DATA = true;

		return treeInstance;
	}

	public SkillTreePointData AddSKillTreePointData( string strUUID )
	{
		// Get-or-create; CHANGE_DATA is set only when a new record is made.
		SkillTreePointData pointData = GetSkillTreePointData( strUUID );
		if ( null == pointData )
		{
			pointData = new SkillTreePointData();
			m_dicSkillTreePointData.Add( strUUID, pointData );
			CHANGE_DATA = true;
		}

		return pointData;
	}

	public void AddBuySkillPoint( int nCount )
	{
		BUY_SKILL_POINT += nCount;
		CHANGE_DATA = true;
	}

	public SkillTreePointData GetSkillTreePointData( string strUUID )
	{
		SkillTreePointData treePointData = null;
		m_dicSkillTreePointData.TryGetValue( strUUID, out treePointData );
		return treePointData;
	}

	/// <summary>
	/// 특정 캐릭터의 스킬트리 리스트를 가져온다.
	/// </summary>
	public List<SkillTreeInstance> GetSkillTreeDatas( string charstrUUID )
	{
		List<SkillTreeInstance> listSkillTree = null;
		m_dicSkillTreeInstance.TryGetValue( charstrUUID, out listSkillTree );
		return listSkillTree;
	}

	/// <summary>
	/// 모든 캐릭터에서 특정 스킬을 가져온다.
	/// </summary>
	public SkillTreeInstance GetSkillTreeData( int nSkillDataID )
	{
		// Scans characters in dictionary enumeration order and returns the first character's
		// match, or null if no character has one.
		SkillTreeInstance treeInstance = null;
		foreach ( var itr in m_dicSkillTreeInstance )
		{
			treeInstance = GetSkillTreeData( itr.Key, nSkillDataID );
			if ( null != treeInstance )
				break;
		}
		return treeInstance;
	}

	/// <summary>
	/// 특정 캐릭터에서 특정 스킬을 가져온다.
	/// </summary>
	public SkillTreeInstance GetSkillTreeData( string strUUID, int nDataID )
	{
		List<SkillTreeInstance> listSkillTree = GetSkillTreeDatas( strUUID );
		if ( null != listSkillTree )
		{
			for ( int i = 0; i < listSkillTree.Count; ++i )
			{
				SkillTreeInstance treeInstance = listSkillTree[i];
				if ( null == treeInstance )
					continue;

				if ( treeInstance.SKILL_DATA_ID == nDataID )
					return treeInstance;
			}
		}

		return null;
	}
	/// <summary>
	/// 특정 스킬의 UUID로 구한다.
	/// </summary>
	public SkillTreeInstance GetSkillTreeData( string charUUID, string skillUUID )
	{
		// Matches on the instance UUID rather than the data ID; an unknown character gives null.
		List<SkillTreeInstance> listSkillTree = GetSkillTreeDatas( charUUID );
		if( null != listSkillTree )
		{
			for ( int i = 0; i < listSkillTree.Count; ++i )
			{
				SkillTreeInstance treeInstance = listSkillTree[i];
				if ( null == treeInstance )
					continue;

				if ( treeInstance.UUID.Equals(skillUUID) )
					return treeInstance;
			}
		}

		return null;
	}

	/// <summary>
	/// 스킬을 배우거나 레벨업 했을때 선행 조건을 만족하는지 체크한다.
	/// 선행 스킬을 찍지 않았을때는 false를 리턴한다.
	/// </summary>
	public bool OpenConditionCheck( string strUUID, int nDataID )
	{
		SkillTreeInstance skillTreeInstance = GetSkillTreeData( strUUID, nDataID );
		return OpenConditionCheck( strUUID, skillTreeInstance );
	}

	public bool OpenConditionCheck( string strUUID, SkillTreeInstance treeInstance )
	{
		if ( null == treeInstance )
			return false;

		SkillTreeTemplate skillTree = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplate( treeInstance.SKILL_DATA_ID );
		if( null == skillTree )
			return false;

		// Reads the requirement row for the instance's current level. It then requires the same
		// character's first instance of the template's parent skill to be at least
		// CON_PARENT_TREE_DATA_LEVEL. Example: a requirement of 3 with the parent at level 3 gives
		// true, and at level 2 gives false. If the character has no instance of the parent skill,
		// the result is false.
		stSkillTreeTemplateData stSkillTreeData = new stSkillTreeTemplateData();
		bool bCheckData = skillTree.GetSkillTreeTemplateData( treeInstance.SKILL_LEVEL, out stSkillTreeData );

		SkillTreeInstance checkTreeInstance = GetSkillTreeData( strUUID, skillTree.PARENT_SKILL_DATA_ID );
		if ( null != checkTreeInstance )
		{
			if ( checkTreeInstance.SKILL_LEVEL >= stSkillTreeData.CON_PARENT_TREE_DATA_LEVEL )
				return true;
		}
		return false;
	}

	/// <summary>
	/// 그룹에 속한 스킬중 배운 스킬중 사용중인 스킬을 가져온다.
	/// </summary>
	public SkillTreeInstance GetUseSkillByGroup( string strCharUUID, List< SkillTreeTemplate > listGroup )
	{
		if ( null == listGroup )
			return null;

		SkillTreeInstance skillInstance = null;
		// Each learned USE skill overwrites the previous one, so the last one in group order is
		// returned, or null if none is learned.
		for ( int i = 0; i < listGroup.Count; ++i )
		{
			SkillTreeTemplate skillTemplate = listGroup[i];
			if ( null == skillTemplate )
				continue;

			// 사용 스킬이다.
			if ( skillTemplate.MODE_TYPE == eSkillTreeTemplateDataModeType.USE )
			{
				// 캐릭터가 배운 스킬인지 판단한다.
				SkillTreeInstance treeInstance = GetSkillTreeData( strCharUUID, skillTemplate.SKILL_DATA_ID );
				if ( null != treeInstance )
				{
					skillInstance = treeInstance;
				}
			}
		}

		return skillInstance;
	}

	/// <summary>
	/// 그룹에 속한 스킬중 배운 스킬중 추가 스킬을 가져온다.
	/// </summary>
	public List<SkillTreeInstance> GetAddSkillByGroup( string strCharUUID, List< SkillTreeTemplate > listGroup )
	{
		// Collects every learned ADD skill in group order. Returns null for a null group, but an
		// empty list when no ADD skill is learned.
		List<SkillTreeInstance> listGetAdd = new List<SkillTreeInstance>();
		if ( null == listGroup )
			return null;

		for ( int i = 0; i < listGroup.Count; ++i )
		{
			SkillTreeTemplate skillTemplate = listGroup[i];
			if ( null == skillTemplate )
				continue;

			if ( skillTemplate.MODE_TYPE == eSkillTreeTemplateDataModeType.ADD )
			{
				// 캐릭터가 배운 스킬인지 판단한다.
				SkillTreeInstance treeInstance = GetSkillTreeData( strCharUUID, skillTemplate.SKILL_DATA_ID );
				if ( null != treeInstance )
				{
					listGetAdd.Add( treeInstance );
				}
			}
		}

		return listGetAdd;
	}

	/// <summary>
	/// 인게임에서 유저 스킬 적용을 시켜주기 위해 사용하는 목록이다.
	/// 패시브 스킬만 해당된다.
	/// </summary>
	public List<SkillTreeInstance> GetPassiveSkills( string strCharUUID )
	{
		List<SkillTreeInstance> listResult = new List<SkillTreeInstance>();

		List<SkillTreeInstance> listSkillTree = GetSkillTreeDatas( strCharUUID );

		if( null != listSkillTree )
		{
			for ( int j = 0; j < listSkillTree.Count; ++j )
			{
				SkillTreeInstance instance = listSkillTree[ j ];
				if ( null == instance )
					continue;

				// Instances without a template are skipped; an unknown character yields an empty
				// list, never null.
				SkillTreeTemplate treeTemplate = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplate( instance.SKILL_DATA_ID );
				if ( null == treeTemplate )
					continue;

				if ( treeTemplate.MODE_TYPE == eSkillTreeTemplateDataModeType.PASSIVE )
					listResult.Add( instance );
			}
		}
		return listResult;
	}

	/// <summary>
	/// 인게임에서 팀원 스킬 적용을 시켜주기 위해 사용하는 목록이다.
	/// 팀 패시브 스킬만 해당된다.
	/// </summary>
	public List<SkillTreeInstance> GetTeamPassiveSkills( string strCharUUID )
	{
		List<SkillTreeInstance> listResult = new List<SkillTreeInstance>();

		List<SkillTreeInstance> listSkillTree = GetSkillTreeDatas( strCharUUID );

		if( null != listSkillTree )
		{
			for ( int j = 0; j < listSkillTree.Count; ++j )
			{
				SkillTreeInstance instance = listSkillTree[ j ];
				if ( null == instance )
					continue;

				// Same filter as GetPassiveSkills, but for TEAM_PASSIVE mode.
				SkillTreeTemplate treeTemplate = BaseManager<SkillTreeTemplateManager>.Instance.GetSkillTreeTemplate( instance.SKILL_DATA_ID );
				if ( null == treeTemplate )
					continue;

				if ( treeTemplate.MODE_TYPE == eSkillTreeTemplateDataModeType.TEAM_PASSIVE )
					listResult.Add( instance );
			}
		}
		return listResult;
	}

	public SkillTreeInstance GetSkillDataBySkillUUID( string strCharacterUUID, string skillUUID )
	{
		return GetSkillTreeData( strCharacterUUID, skillUUID );
	}
	public override string ToString()
	{
		JSONObject resultNode = JSONDataStruct.MakeDictionary();
		JSONObject useNode = JSONDataStruct.MakeDictionary();

		resultNode[ "BUY_POINT" ] = BUY_SKILL_POINT;

		string strKey;
		// Entry numbers follow dictionary enumeration order, so an index is not tied to a
		// particular character; the UUID is stored inside each entry.
		var itr = DIC_SKILL_TREE_POINT.GetEnumerator();
		int nCount = 0;

		while ( itr.MoveNext() )
		{
			JSONObject node = JSONDataStruct.MakeDictionary();

			strKey = itr.Current.Key;
			node[ "OWNER_CHARACTER_UUID" ] = strKey;
			node[ "USE_POINT" ] = itr.Current.Value.USE_SKILL_POINT;

			useNode.Add( m_characterPrefix + nCount, node );
			++nCount;
		}

		resultNode[ "USE_LIST" ] = useNode;

		// The string is taken before the node is disposed.
		string strResult = resultNode.ToString();

		resultNode.Dispose();

		return strResult;
	}
}
