/*
 * Describes one item set: the member item template IDs, and for each invoke count (how many
 * members must be matched) the abilities, icon, name and set string. AddNodeData builds this table
 * node by node. GetCheckSet counts how many given items are members and picks the largest invoke
 * count reached. CreateGrowTemplateData turns that count's abilities into a GrowTemplateData.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class SetItemTemplate
{
	/// <summary>
	/// Member IDs as strings, taken from the first node stored; every lookup parses them with
	/// Convert.ToInt32. Null until AddNodeData stores a node, and GetCheckSet and IsCheckSet need
	/// it set.
	/// </summary>
	protected List<string>					m_arrayItemTID;
	private int								m_nMaxInvokCount;
	private Dictionary<int, stSetItemData>	m_dicData = new Dictionary<int, stSetItemData>();

	public Dictionary<int, stSetItemData> DIC_DATA
	{
		get { return m_dicData; }
	}

	public SetItemTemplate()
	{

	}

	public string	KEY_NAME { get; set; }

	public virtual void	AddNodeData( JSONNode nodeData )
	{
		if ( nodeData == null )
			return;

		int nInvokCount = JSONDataStruct.GetDataInt( nodeData, eItemSetItemTemplate.INVOKE_COUNT );
		// The maximum is updated before the duplicate check, so even a skipped node can raise it.
		if ( nInvokCount > m_nMaxInvokCount )
			m_nMaxInvokCount = nInvokCount;

		// 1. 한번 추가된 놈은 건너뛴다.
		if ( m_dicData.ContainsKey( nInvokCount ) )
			return;

		// 2. 셋트 아이템 정보를 얻어온다.
		List<string> arrayItemID = new List<string>();
		JSONDataStruct.GetDataArrayString( nodeData, ((eItemSetItemTemplate)eItemSetItemTemplate.ITEM_ID).ToString("F"), ref arrayItemID, false );

		List<string> arrayAbilityID = new List<string>();
		JSONDataStruct.GetDataArrayString( nodeData, ((eItemSetItemTemplate)eItemSetItemTemplate.ABILITY_ID).ToString("F"), ref arrayAbilityID, false );


		// Later nodes' ITEM_ID lists are not used; membership always comes from the first stored
		// node.
		if ( m_arrayItemTID == null )
			m_arrayItemTID = arrayItemID;
		
		// 3. 데이터를 추가한다.
		stSetItemData	setData = new stSetItemData();
		setData.m_eSetItemTemplateType	= (eSetItemTemplateType)JSONDataStruct.GetDataInt( nodeData, (eItemSetItemTemplate.TYPE).ToString() );
		setData.nInvokeCount	= nInvokCount;
		setData.arrayAbility	= arrayAbilityID;
		setData.strSet_Icon		= JSONDataStruct.GetDataString( nodeData, (eItemSetItemTemplate.SET_ICON).ToString() );
		setData.strSet_String	= JSONDataStruct.GetDataString( nodeData, (eItemSetItemTemplate.SET_STRING).ToString() );
		setData.strSet_Name		= JSONDataStruct.GetDataString( nodeData, (eItemSetItemTemplate.SET_NAME).ToString() );

		m_dicData.Add( nInvokCount, setData );
	}

	public virtual GrowTemplateData CreateGrowTemplateData( List<int>	listItemTID)
	{
		int	nResult = GetCheckSet( listItemTID );

		if ( nResult == 0 ) // 셋트 조건에 맞지 않음.
			return null;

		// nResult is nonzero here, so it is always a key stored in m_dicData.
		List<string> listAbilityID = GetSetAbility( nResult );
		if ( listAbilityID.Count == 0 )
			return null;
		
		return new GrowTemplateData( listAbilityID, eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_ITEM );
	}

	public int	GetCheckSet( List<int> listItemTID )
	{
		if ( listItemTID == null )
			return 0;

		int	nFindSet = 0;
		int nFindItemID = 0;
		// 1. 아이템 숫자를 센다.
		for ( int i = 0; i < listItemTID.Count; ++i )
		{
			nFindItemID = listItemTID[i];
			string	strData = string.Empty;
			// Each input ID counts at most once per pass, but repeated IDs in the input each add
			// to the count.
			for ( int j = 0; j < m_arrayItemTID.Count; ++j )
			{
				strData = m_arrayItemTID[j];
				int	nItemID = System.Convert.ToInt32( strData );
				if ( nItemID == nFindItemID )
				{
					nFindSet++;
					break;
				}
			}
		}

		// 2. 일치하는 아이템이 없으면 실패.
		if ( nFindSet == 0 )
			return 0;

		// 3. 몇개의 셋트 효과인지 계산해준다. 
		int nMaxSet = 0;
		foreach ( var KV in m_dicData )
		{
			// Picks the largest invoke count not above the match count. Example: counts 2 and 4
			// defined and 3 matches gives 2; 1 match gives 0, which CreateGrowTemplateData treats
			// as no set.
			if ( nMaxSet < KV.Key && nFindSet >= KV.Key )
				nMaxSet = KV.Key;
		}

		return nMaxSet;
	}

	/// <summary>
	/// Checks one item instance's template ID against the member list; a null instance gives false.
	/// </summary>
	public bool	IsCheckSet( ItemInstanceInfo listItemInstance )
	{
		if ( listItemInstance == null )
			return false;

		bool	bResult = false;
		int nFindItemID = 0;

		nFindItemID = listItemInstance.Template.ItemTemplateID;
		string	strData = string.Empty;
		for ( int j = 0; j < m_arrayItemTID.Count; ++j )
		{
			strData = m_arrayItemTID[j];
			int	nItemID = System.Convert.ToInt32( strData );
			if ( nItemID == nFindItemID )
			{
				bResult = true;
				break;
			}
		}
		return bResult;
	}

	/// <summary>
	/// Same counting and selection as the ID overload, using each instance's
	/// Template.ItemTemplateID.
	/// </summary>
	public int	GetCheckSet( List<ItemInstanceInfo> listItemInstance )
	{		
		if ( listItemInstance == null )
			return 0;

		int	nFindSet = 0;
		int nFindItemID = 0;
		// 1. 아이템의 숫자를 센다.
		for ( int i = 0; i < listItemInstance.Count; ++i )
		{
			nFindItemID = listItemInstance[i].Template.ItemTemplateID;
			string	strData = string.Empty;
			for ( int j = 0; j < m_arrayItemTID.Count; ++j )
			{
				strData = m_arrayItemTID[j];
				int	nItemID = System.Convert.ToInt32( strData );
				if ( nItemID == nFindItemID )
				{
					nFindSet++;
					break;
				}
			}
		}

		// 2. 일치하는 아이템이 없으면 실패.
		if ( nFindSet == 0 )
			return 0;

		// 3. 몇개의 셋트 효과인지 계산해준다. 
		int nMaxSet = 0;
		foreach ( var KV in m_dicData )
		{
			if ( nMaxSet < KV.Key && nFindSet >= KV.Key )
				nMaxSet = KV.Key;
		}

		return nMaxSet;
	}

	public List<string>	GetSetAbility( int nInvokeCount )
	{
		stSetItemData	setData;
		m_dicData.TryGetValue( nInvokeCount, out setData );
		return setData.arrayAbility;
	}

	public string GetSetName()
	{
		string	strResult = string.Empty;

		// Returns the name from whichever entry the dictionary enumerates first, or an empty
		// string when no data is stored.
		foreach ( var KV in m_dicData )
		{
			strResult = KV.Value.strSet_Name;
	
			return	strResult;
		}

		return	strResult;
	}

	public string GetSetIcon()
	{
		string	strResult = string.Empty;

		// Same first-entry rule as GetSetName, for the icon.
		foreach ( var KV in m_dicData )
		{
			strResult = KV.Value.strSet_Icon;
	
			return	strResult;
		}

		return	strResult;
	}
	
	public string GetSetString( int nInvokeCount )
	{
		stSetItemData setData;
		m_dicData.TryGetValue( nInvokeCount, out setData );
		return setData.strSet_String;
	}

	public int GetMaxInvokCount()
	{
		return m_nMaxInvokCount;
	}
}
