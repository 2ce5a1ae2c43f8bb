/*
 * Loads the CHARACTER_CREATE_TEMPLATE data file into two lookup tables for the character-creation
 * screen: creation data keyed by TREE_INDEX and purchase requirements keyed by INDEX. Init
 * registers _LoadData as the load callback. _LoadData sends the array under "BUY_INFO" to
 * _LoadBuyInfo and every element of any other top-level array to _LoadInfo. GetCreateData and
 * GetCreateBuy are TryGetValue lookups that return false for a missing key.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 캐릭터 생성하는 곳에서 UI 처리할 때 쓰는 정보. 
/// </summary>
public struct stCharacterCreateData
{
	//캐릭터 트리 정보.
	public int									TREE_INDEX;							//탬플릿 인덱스

	public string								CLASS_DESCRIPTION;					//클레스설명
	public string								DIALOGUE_DESCRIPTION;				//대사설명
	public string								DESCRIPTION;						//설명
	public string								STAT_IMAGE;

	public List<string>							LIST_ITEM_ICON;						//아이템 아이콘
	/// <summary>
	/// Each set list stays null when its source array is empty; RefreshParts treats null as
	/// clearing the equipment.
	/// </summary>
	public List<int>							LIST_SET_1;
	public List<int>							LIST_SET_2;
	public List<int>							LIST_SET_3;


	public int									INIT_SKILLPOINT;
	public List<int>							LIST_INIT_SKILLID;
}

/// <summary>
/// Names the fields read from each BUY_INFO entry.
/// </summary>
public enum eCharacterCreateBuyType
{
	INDEX								=0,
	CHARACTER_BUY_REQUIRE_ITEM_ID,
	CHARACTER_BUY_REQUIRE_ITEM_COUNT,
}

public struct stCharacterCreateBuy
{
	/// <summary>
	/// Key of the buy table; GetCurrentCreateBuy looks it up by the number of main characters
	/// owned.
	/// </summary>
	public int 									INDEX;
	public int 									ITEM_ID;
	public int									ITEM_COUNT;
}

//트리 정보 템플릿.
public enum eCharacterCreateDataType
{
	TREE_INDEX								=0,

	CLASS_DESCRIPTION,
	DIALOGUE_DESCRIPTION,
	DESCRIPTION,
	STAT_IMAGE,

	ITEM_ICON,
	SET_1,
	SET_2,
	SET_3,

	INIT_SKILLPOINT,
	INIT_SKILLID,
	
	MAX,
}

//캐릭터생성 데이터에서 사용하는 템플릿 데이터 매니저.
public class CharacterCreateManager : BaseManager<CharacterCreateManager> 
{
	private	Dictionary<int, stCharacterCreateData>		m_dicCharCreateData		= new Dictionary<int, stCharacterCreateData>();
	private Dictionary<int, stCharacterCreateBuy>		m_dicCharCreateBuy		= new Dictionary<int, stCharacterCreateBuy>();

	public override void Init ()
	{
		LoadDataFile( "CHARACTER_CREATE_TEMPLATE", _LoadData, eLoadDataPriority.NORMAL);
	}

	/// <summary>
	/// Does nothing unless the root is a JSON object; top-level values that are not arrays are
	/// skipped.
	/// </summary>
	private void _LoadData( JSONNode root )
	{
		JSONObject jsonObj = root as JSONObject;
		if( jsonObj == null)
			return;

		foreach( KeyValuePair<string, JSONNode> item	in jsonObj)
		{
			JSONArray jsonArr = item.Value as JSONArray;
			if( jsonArr == null)
				continue;
			
			if( item.Key == "BUY_INFO")
			{
				_LoadBuyInfo( jsonArr);
				continue;
			}
			else
			{
				// The key name of these arrays is not read, so entries from several keys all go
				// into the same table.
				for( int i=0; i<jsonArr.Count; ++i)
				{
					_LoadInfo( jsonArr[i]);
				}
			}

		}
	}

	private void _LoadBuyInfo( JSONArray arrData)
	{
		if( arrData == null)
		{
			return;
		}

		for( int i=0; i<arrData.Count; ++i)
		{
			stCharacterCreateBuy		createBuy	= new stCharacterCreateBuy();

			createBuy.INDEX				= JSONDataStruct.GetDataInt( arrData[i], eCharacterCreateBuyType.INDEX);
			createBuy.ITEM_ID			= JSONDataStruct.GetDataInt( arrData[i], eCharacterCreateBuyType.CHARACTER_BUY_REQUIRE_ITEM_ID);
			createBuy.ITEM_COUNT		= JSONDataStruct.GetDataInt( arrData[i], eCharacterCreateBuyType.CHARACTER_BUY_REQUIRE_ITEM_COUNT);

			// Add throws on a duplicate INDEX, which stops loading the remaining buy entries.
			m_dicCharCreateBuy.Add( createBuy.INDEX, createBuy);
		}
	}

	private void _LoadInfo( JSONNode nodeData)
	{
		if( nodeData == null)
		{
			return;
		}

		stCharacterCreateData tempData	= new stCharacterCreateData();

		tempData.TREE_INDEX = JSONDataStruct.GetDataInt( nodeData, eCharacterCreateDataType.TREE_INDEX);

		tempData.CLASS_DESCRIPTION = JSONDataStruct.GetDataString( nodeData, eCharacterCreateDataType.CLASS_DESCRIPTION);
		tempData.DIALOGUE_DESCRIPTION = JSONDataStruct.GetDataString( nodeData, eCharacterCreateDataType.DIALOGUE_DESCRIPTION);
		tempData.DESCRIPTION = JSONDataStruct.GetDataString( nodeData, eCharacterCreateDataType.DESCRIPTION);
		tempData.STAT_IMAGE = JSONDataStruct.GetDataString( nodeData, eCharacterCreateDataType.STAT_IMAGE);

		//아래로 여러 값 가져오는 것.
		List<string>		dataArr		= JSONDataStruct.GetDataArrayString( nodeData, eCharacterCreateDataType.ITEM_ICON.ToString("F"));
		if( dataArr.Count > 0)
		{
			tempData.LIST_ITEM_ICON = new List<string>();

			for( int i=0; i<dataArr.Count; ++i)
			{
				tempData.LIST_ITEM_ICON.Add( dataArr[i]);
			}
		}

		dataArr	= JSONDataStruct.GetDataArrayString( nodeData, eCharacterCreateDataType.SET_1.ToString("F"));
		if( dataArr.Count > 0)
		{
			tempData.LIST_SET_1 = new List<int>();

			for( int i=0; i<dataArr.Count; ++i)
			{
				// Convert.ToInt32 throws FormatException on a non-numeric string and returns 0 for
				// a null string.
				tempData.LIST_SET_1.Add( System.Convert.ToInt32( dataArr[ i]));
			}
		}

		dataArr	= JSONDataStruct.GetDataArrayString( nodeData, eCharacterCreateDataType.SET_2.ToString("F"));
		if( dataArr.Count > 0)
		{
			tempData.LIST_SET_2 = new List<int>();
			
			for( int i=0; i<dataArr.Count; ++i)
			{
				tempData.LIST_SET_2.Add( System.Convert.ToInt32( dataArr[ i]));
			}
		}

		dataArr	= JSONDataStruct.GetDataArrayString( nodeData, eCharacterCreateDataType.SET_3.ToString("F"));
		if( dataArr.Count > 0)
		{
			tempData.LIST_SET_3 = new List<int>();
			
			for( int i=0; i<dataArr.Count; ++i)
			{
				tempData.LIST_SET_3.Add( System.Convert.ToInt32( dataArr[ i]));
			}
		}

		tempData.INIT_SKILLPOINT	= JSONDataStruct.GetDataInt( nodeData, eCharacterCreateDataType.INIT_SKILLPOINT);

		dataArr	= JSONDataStruct.GetDataArrayString( nodeData, eCharacterCreateDataType.INIT_SKILLID.ToString("F"));
		if( dataArr.Count > 0)
		{
			tempData.LIST_INIT_SKILLID	= new List<int>();

			for( int i=0; i<dataArr.Count; ++i)
			{
				tempData.LIST_INIT_SKILLID.Add( System.Convert.ToInt32( dataArr[ i]));
			}
		}

		// Add throws on a duplicate TREE_INDEX, so each tree index may appear only once across all
		// arrays.
		m_dicCharCreateData.Add( tempData.TREE_INDEX, tempData);
	}

	/// <summary>
	/// The character-creation handler calls this with template ids 1, 101 and 201.
	/// </summary>
	public bool	GetCreateData( int nTreeIndex, out stCharacterCreateData createData)
	{
		return m_dicCharCreateData.TryGetValue( nTreeIndex, out createData);
	}

	public bool GetCreateBuy( int nIndex, out stCharacterCreateBuy createBuy)
	{
		return m_dicCharCreateBuy.TryGetValue( nIndex, out createBuy);
	}
}
