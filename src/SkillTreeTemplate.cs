/*
 * Builds one skill's definition from an array of per-level JSON rows. Owner character, group,
 * parent skill and mode come from the first row, and every row becomes a stSkillTreeTemplateData
 * keyed by its LEVEL value. MAX_LEVEL ends as the highest LEVEL seen, and GetSkillTreeTemplateData
 * looks a row up by level.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using Random = System.Random;

public class SkillTreeTemplate : BaseTemplateData< eSkillTreeTemplateDataType >
{
	// 멤버 변수
	private int				m_nSkillDataID;
	private int				m_nMaxLevel;
	private int				m_nGroup;
	private int				m_nOwnerCharacterID;
	private int				m_nParentSkillDataID;

	private eSkillTreeTemplateDataModeType		m_eModeType;

	/// <summary>
	/// Keyed by each row's LEVEL field, not by the row's position in the array.
	/// </summary>
	Dictionary< int, stSkillTreeTemplateData >		m_dicSkillTreeTemplateData = new Dictionary< int, stSkillTreeTemplateData >();

	// getter 변수들
	public eSkillTreeTemplateDataModeType	MODE_TYPE{ get{ return m_eModeType; } }
	public int								SKILL_DATA_ID{ get{ return m_nSkillDataID; } }
	public int								MAX_LEVEL{ get{ return m_nMaxLevel; } }
	public int								OWNER_CHARACTER_ID{ get{ return m_nOwnerCharacterID; } }
	public int								GROUP_ID{ get{ return m_nGroup; } }
	public int								PARENT_SKILL_DATA_ID{ get{ return m_nParentSkillDataID; } }

	/// <summary>
	/// Returns false for a null or empty array before any field is set, and also when no row could
	/// be stored. A repeated LEVEL makes Dictionary.Add throw.
	/// </summary>
	public bool LoadData( int nDataID, JSONArray nodeData )
	{
		// nodeData 가 있는지 체크한다.
		if( null == nodeData || nodeData.Count == 0 )
			return false;

		// The data ID comes from the caller; the loader passes the JSON key, not a field of the
		// rows.
		m_nSkillDataID = nDataID;
		// 캐릭터 ID
		m_nOwnerCharacterID = JSONDataStruct.GetDataInt( nodeData[ 0 ], eSkillTreeTemplateDataType.OWNER_CHARACTER_ID );
		// 그룹번호
		m_nGroup = JSONDataStruct.GetDataInt( nodeData[ 0 ], eSkillTreeTemplateDataType.GROUP );
		// 선행스킬
		m_nParentSkillDataID = JSONDataStruct.GetDataInt( nodeData[ 0 ], eSkillTreeTemplateDataType.CONDITION_PARENT_TREE_DATA_ID );
		// 타입
		m_eModeType = (eSkillTreeTemplateDataModeType)JSONDataStruct.GetDataInt( nodeData[ 0 ], eSkillTreeTemplateDataType.MODE );

		// 1레벨부터 각 데이터들을 뽑아낸다.
		for ( int i = 0; i < nodeData.Count; ++i )
		{
			// Row order does not matter, since each row is stored under its own LEVEL.
			JSONNode node = nodeData[ i ];
			if( null == node )
				continue;

			// 등급 데이터를 추가한다.
			stSkillTreeTemplateData treeTemplateData = new stSkillTreeTemplateData();

			treeTemplateData.LEVEL = JSONDataStruct.GetDataInt( node, eSkillTreeTemplateDataType.LEVEL );
			// 해당 스킬레벨에서 다음 레벨까지 스킬 포인트
			treeTemplateData.REQUIRE_NEXT_SKILL_POINT = JSONDataStruct.GetDataInt( node, eSkillTreeTemplateDataType.REQUIRE_NEXT_SKILL_POINT );
			// 해당 스킬이 찍혀 있는 선행스킬의 레벨
			treeTemplateData.CON_PARENT_TREE_DATA_LEVEL = JSONDataStruct.GetDataInt( node, eSkillTreeTemplateDataType.CONDITION_PARENT_TREE_DATA_LEVEL );

			// 해당 레벨업에서 사전 체크할 체크 로직
			List< string > listLevelUpCheck = JSONDataStruct.GetDataArrayString( node, eSkillTreeTemplateDataType.CONDITION.ToString( "F" ) );
			// The arrays stay unassigned when the JSON list is empty. A non-numeric condition
			// entry makes Convert.ToInt32 throw.
			if ( listLevelUpCheck.Count > 0 )
			{
				treeTemplateData.ARR_REQUIRE_CONDITION = new int[ listLevelUpCheck.Count ];
				for ( int j = 0; j < listLevelUpCheck.Count; ++j )
					treeTemplateData.ARR_REQUIRE_CONDITION[ j ] = Convert.ToInt32( listLevelUpCheck[ j ] );
			}

			// 레벨업시 필요한 아이템
			List< string > listRequireNextItemID = JSONDataStruct.GetDataArrayString( node, eSkillTreeTemplateDataType.REQUIRE_NEXT_ITEM_ID.ToString( "F" ) );
			if ( listRequireNextItemID.Count > 0 )
			{
				treeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID = new int[ listRequireNextItemID.Count ];
				for ( int j = 0; j < listRequireNextItemID.Count; ++j )
				{
					// Unlike the condition and count arrays, an item ID that fails to convert is
					// left as 0 instead of ending the load.
					try
					{
						treeTemplateData.ARR_REQUIRE_NEXT_ITEM_ID[ j ] = Convert.ToInt32( listRequireNextItemID[ j ] );
					}
					catch ( Exception )
					{
					}
				}
			}

			List< string > listRequireNextItemCount = JSONDataStruct.GetDataArrayString( node, eSkillTreeTemplateDataType.REQUIRE_NEXT_ITEM_COUNT.ToString( "F" ) );
			if ( listRequireNextItemCount.Count > 0 )
			{
				treeTemplateData.ARR_REQUIRE_NEXT_ITEM_COUNT = new int[ listRequireNextItemCount.Count ];
				for ( int j = 0; j < listRequireNextItemCount.Count; ++j )
					treeTemplateData.ARR_REQUIRE_NEXT_ITEM_COUNT[ j ] = Convert.ToInt32( listRequireNextItemCount[ j ] );
			}			

			// m_nMaxLevel starts at 0, so rows with levels 1 to 5 in any order give MAX_LEVEL 5.
			if( m_nMaxLevel < treeTemplateData.LEVEL )
				m_nMaxLevel = treeTemplateData.LEVEL;

			m_dicSkillTreeTemplateData.Add( treeTemplateData.LEVEL, treeTemplateData );
		}

		if ( 0 == m_dicSkillTreeTemplateData.Count )
			return false;

		return true;
	}

	/// <summary>
	/// n레벨의 스킬 데이터를 가져온다.
	/// </summary>
	public bool GetSkillTreeTemplateData( int nLevel, out stSkillTreeTemplateData treeTemplateData )
	{
		// Returns false for a level with no row, leaving treeTemplateData at its default.
		return m_dicSkillTreeTemplateData.TryGetValue( nLevel, out treeTemplateData );
	}
}
