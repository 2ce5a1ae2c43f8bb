/*
 * Loads all skill-tree templates from the SKILL_TREE_TEMPLATE data file and answers lookups by
 * skill ID, by owner character, and by character plus group. _LoadData sends the
 * SKILL_TREE_SETTING entry to the purchase and reset settings. Every other key becomes a
 * SkillTreeTemplate indexed by ID and by owner. Group lists are built on the first request from
 * the owner index, ordered so parents come before their children, and cached under one long key
 * that packs group and character together.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class SkillTreeTemplateManager : BaseManager< SkillTreeTemplateManager >
{
	private int							m_nBuyMaxCount;
	private int                        m_SkillTreeResetCost_ID;

	Dictionary< int, SkillTreeTemplate >		m_dicSkillTreeTemplate = new Dictionary< int, SkillTreeTemplate >();
	Dictionary< int, List< SkillTreeTemplate > >		m_dicSkillTreeTemplatesOwner = new Dictionary< int, List< SkillTreeTemplate > >();
	/// <summary>
	/// Filled lazily by GetSkillTreeTemplates(character, group); callers receive the cached list
	/// object itself.
	/// </summary>
	Dictionary< long, List<SkillTreeTemplate> >			m_dicSkillTreeTemplatesGroup = new Dictionary< long, List< SkillTreeTemplate > >();

	List< int > m_listBuyRequireItemID = new List< int >();
	List< int > m_listBuyRequireItemCount = new List< int >();

	/// <summary>
	/// Stays -1 until a SKILL_TREE_SETTING entry is loaded.
	/// </summary>
	private int m_SkillTreeResetCost_Count = -1;

	public SkillTreeTemplateManager()
	{
	}

	public int RESET_COST_ID
	{
		get { return m_SkillTreeResetCost_ID; }
	}

	public int RESET_COST_COUNT
	{
		get { return m_SkillTreeResetCost_Count; }
	}

	public int BUY_MAX_COUNT
	{
		get { return m_nBuyMaxCount; }
	}

	public List< int > BUY_REQUIRE_ITEM_ID
	{
		get { return m_listBuyRequireItemID; }
	}

	public List< int > BUY_REQUIRE_ITEM_COUNT
	{
		get { return m_listBuyRequireItemCount; }
	}

	public override void Init()
	{
		LoadDataFile( "SKILL_TREE_TEMPLATE", _LoadData, eLoadDataPriority.NORMAL );
	}

	void _LoadData( JSONNode root )
	{
		JSONObject nodeRoot = root as JSONObject;
		if ( null == nodeRoot )
			return;

		// 소모재료 데이터는 순서대로 나오지 않는다. 0 1 2 3 4 5 6 7 이 아니라 4 2 5 6 1 3 0 이렇게 나온다.
		foreach ( var dicItem in nodeRoot )
		{
			// Every key other than SKILL_TREE_SETTING must parse as an integer, or Convert.ToInt32
			// throws; a duplicate ID makes Add throw. The LoadData result is not checked, so a
			// template whose rows fail to load is still registered.
			if( "SKILL_TREE_SETTING" == dicItem.Key )
				_LoadSkillTreeSetting( dicItem.Value );
			else
			{
				JSONArray nodeData = dicItem.Value as JSONArray;

				SkillTreeTemplate treeTemplate = new SkillTreeTemplate();
				int nDataKey = Convert.ToInt32( dicItem.Key );
				treeTemplate.LoadData( nDataKey, nodeData );

				m_dicSkillTreeTemplate.Add( nDataKey, treeTemplate );

				_AddOwnerTreeTemplate( treeTemplate );
			}
		}
	}

	void _LoadSkillTreeSetting( JSONNode settingData )
	{
		if ( null == settingData )
			return;

		JSONArray node = settingData as JSONArray;
		if ( null == node )
			return;

		if ( node.Count == 0 )
			return;

		// Only the first element of the settings array is read. The buy lists are appended to, so
		// loading settings twice would add the entries again.
		JSONNode data = node[ 0 ];
		if ( null == data )
			return;

		m_nBuyMaxCount = JSONDataStruct.GetDataInt( data, eSkillTreeSettingData.BUY_MAX_COUNT );

		List< string > listBuyRequireItemID = JSONDataStruct.GetDataArrayString( data, eSkillTreeSettingData.BUY_REQUIRE_ITEM_ID.ToString( "F" ) );
		for ( int i = 0; i < listBuyRequireItemID.Count; ++i )
			m_listBuyRequireItemID.Add( Convert.ToInt32( listBuyRequireItemID[ i ] ) );

		List< string > listBuyRequireItemCount = JSONDataStruct.GetDataArrayString( data, eSkillTreeSettingData.BUY_REQUIRE_ITEM_COUNT.ToString( "F" ) );
		for ( int i = 0; i < listBuyRequireItemCount.Count; ++i )
			m_listBuyRequireItemCount.Add( Convert.ToInt32( listBuyRequireItemCount[ i ] ) );

		m_SkillTreeResetCost_ID = JSONDataStruct.GetDataInt( data, eSkillTreeSettingData.TREE_RESET_ITEM_ID );
		m_SkillTreeResetCost_Count = JSONDataStruct.GetDataInt( data, eSkillTreeSettingData.TREE_RESET_ITEM_COUNT );
	}

	void _AddOwnerTreeTemplate( SkillTreeTemplate treeTemplate )
	{
		if ( null == treeTemplate )
			return;

		// Templates with owner 0 stay out of the owner index and so never appear in group queries,
		// though GetSkillTreeTemplate still finds them.
		if ( 0 == treeTemplate.OWNER_CHARACTER_ID )
			return;

		List<SkillTreeTemplate> listTree = null;
		if ( false == m_dicSkillTreeTemplatesOwner.TryGetValue( treeTemplate.OWNER_CHARACTER_ID, out listTree ) )
		{
			listTree = new List<SkillTreeTemplate>();
			m_dicSkillTreeTemplatesOwner.Add( treeTemplate.OWNER_CHARACTER_ID, listTree );
		}

		listTree.Add( treeTemplate );
	}

	public SkillTreeTemplate GetSkillTreeTemplate( int nDataID )
	{
		SkillTreeTemplate treeTemplate = null;
		m_dicSkillTreeTemplate.TryGetValue( nDataID, out treeTemplate );
		return treeTemplate;
	}

	public List<SkillTreeTemplate> GetSkillTreeTemplates( int nCharacterID )
	{
		List<SkillTreeTemplate> listTreeTemplate = null;
		m_dicSkillTreeTemplatesOwner.TryGetValue( nCharacterID, out listTreeTemplate );

		return listTreeTemplate;
	}

	public List<SkillTreeTemplate> GetSkillTreeTemplates( int nCharacterID, int nGroup )
	{
		List<SkillTreeTemplate> listTreeTemplate = null;
		// A cache hit returns the stored list. A miss that finds no matching template returns null
		// and caches nothing, so the search repeats on later calls.
		long lKey = _MakeKey( nCharacterID, nGroup );
		if ( m_dicSkillTreeTemplatesGroup.TryGetValue( lKey, out listTreeTemplate ) )
			return listTreeTemplate;

		List<SkillTreeTemplate> listTreeTemplateOwner = GetSkillTreeTemplates( nCharacterID );
		if( null == listTreeTemplateOwner || listTreeTemplateOwner.Count == 0 )
			return null;

		for ( int i = 0; i < listTreeTemplateOwner.Count; ++i )
		{
			SkillTreeTemplate treeTemplate = listTreeTemplateOwner[ i ];
			if( null == treeTemplate )
				continue;

			if( treeTemplate.GROUP_ID != nGroup )
				continue;

			if( null == listTreeTemplate )
				listTreeTemplate = new List<SkillTreeTemplate>();

			listTreeTemplate.Add( treeTemplate );
		}

		if ( null != listTreeTemplate )
		{
			// Group내 SkillTreeTemplate를 정렬한다.
			listTreeTemplate = _Sort( listTreeTemplate );
			m_dicSkillTreeTemplatesGroup.Add( lKey, listTreeTemplate );
		}

		return listTreeTemplate;
	}

	private long _MakeKey( long lCharacterID, long lGroup )
	{
		// The group goes in the high 32 bits and the character ID in the low bits: character 7
		// with group 2 gives (2 << 32) | 7 = 8589934599.
		return (lGroup << 32) | lCharacterID;
	}

	/// <summary>
	/// Group내 SkillTreeTemplate를 선행스킬이 가장 우선시된 순서로 정렬한다.
	/// </summary>
	private List< SkillTreeTemplate > _Sort( List< SkillTreeTemplate > listSkillTreeTemplate )
	{
		List< SkillTreeTemplate > listSorted = new List< SkillTreeTemplate >();
		List< SkillTreeTemplate > listPending = new List< SkillTreeTemplate >();

		for ( int i = 0; i < listSkillTreeTemplate.Count; ++i )
		{
			SkillTreeTemplate skillTreeTemplate = listSkillTreeTemplate[ i ];
			if ( null == skillTreeTemplate )
				continue;

			// Root skills are inserted at the front, so several roots end up in reverse input
			// order.
			if ( skillTreeTemplate.PARENT_SKILL_DATA_ID == 0 )
			{
				listSorted.Insert( 0, skillTreeTemplate );
				continue;
			}

			bool isInserted = false;

			// A child whose parent is already placed is inserted right after it; otherwise it
			// waits in listPending.
			for ( int j = 0; j < listSorted.Count; ++j )
				if ( listSorted[ j ].SKILL_DATA_ID == skillTreeTemplate.PARENT_SKILL_DATA_ID )
				{
					if ( listSorted.Count > j )
					{
						listSorted.Insert( j + 1, skillTreeTemplate );
						isInserted = true;
					}
					break;
				}

			if ( !isInserted )
				listPending.Add( skillTreeTemplate );

		}

		bool isProgressed = true;
		// Each pass places one pending template after its parent and restarts, until a pass places
		// nothing. Example: input [B (parent A), A (root), C (parent B)] leaves B and C pending
		// with [A]; the passes then give [A, B] and [A, B, C].
		while ( isProgressed && listPending.Count > 0 )
		{
			isProgressed = false;
			for ( int k = 0; k < listPending.Count; ++k )
			{
				int nParentIndex = listSorted.FindIndex( t => t.SKILL_DATA_ID == listPending[ k ].PARENT_SKILL_DATA_ID );
				if ( nParentIndex < 0 )
					continue;

				listSorted.Insert( nParentIndex + 1, listPending[ k ] );
				listPending.RemoveAt( k );
				isProgressed = true;
				break;
			}
		}

		// Templates whose parent never appears in this group, or whose parents form a loop, are
		// appended at the end in pending order.
		listSorted.AddRange( listPending );

		return listSorted;
	}
}
