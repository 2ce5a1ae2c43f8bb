/*
 * Stores enhancement rows for one template, keyed by enhance level and extra-enhance level packed
 * into a single int. AddData parses JSON rows into the table, and the getters look up the current
 * row, the next reachable row, the required experience and the highest levels present.
 */
using System.Collections.Generic;

using uLink;
using uZone;
using uLobby;
using SimpleJSON;

public class itemEnhanceTemplate
{
	Dictionary<int, stItemEnhanceData>		m_dicData			= new Dictionary<int, stItemEnhanceData>();

	//-------------------------------------------------------------------------------------------------------
	public		string			KEY_NAME
	{
		get;
		set;
	}

	//-------------------------------------------------------------------------------------------------------
	public		stItemEnhanceData		GetCurrentData( int nCurrentEnhance, int nCurrentExEnhance )
	{
		int key = _MakeKey(nCurrentEnhance, nCurrentExEnhance );

		stItemEnhanceData data;
		// A missing key leaves data as the default struct, with zero counts and a null ability
		// list.
		m_dicData.TryGetValue( key, out data );

		return data;
	}

	//-------------------------------------------------------------------------------------------------------
	public		int			GetTotalExpPossible( int nEnhance )
	{
		// Returns the first row found with this enhance level whatever its extra level, in
		// dictionary enumeration order, or 0 if none matches.
		foreach( KeyValuePair<int, stItemEnhanceData> pair in m_dicData )
		{
			if( pair.Value.nEnhance == nEnhance )
				return pair.Value.nRequireExp;
		}

		return 0;
	}

	//-------------------------------------------------------------------------------------------------------
	public		int			GetNextData( int nCurrentEnhance, int nCurrentExEnhance, out stItemEnhanceData enhanceData )
	{
		int nextKey = _MakeKey( nCurrentEnhance+1, nCurrentExEnhance );
		int nextKeyEx = _MakeKey( nCurrentEnhance, nCurrentExEnhance + 1 );

		// A normal level-up is tried before an extra level. At (3,0), row (4,0) returns 1;
		// otherwise row (3,1) returns 2; otherwise the method returns 0 with an empty struct.
		if (m_dicData.ContainsKey(nextKey))
		{
			m_dicData.TryGetValue( nextKey, out enhanceData );

			return 1;
		}
		else if (m_dicData.ContainsKey(nextKeyEx))
		{
			m_dicData.TryGetValue( nextKeyEx, out enhanceData );

			return 2;
		}

		enhanceData = new stItemEnhanceData();

		return 0;
	}


	//-------------------------------------------------------------------------------------------------------
	public void		AddData( JSONNode nodeData )
	{
		if( nodeData == null )
			return;

		int nEnhance 	= JSONDataStruct.GetDataInt( nodeData, eItemEnhanceTemplateProperty.ENHANCE );
		int nExEnhance 	= JSONDataStruct.GetDataInt( nodeData, eItemEnhanceTemplateProperty.EX_ENHANCE );
		int key			= _MakeKey( nEnhance, nExEnhance );

		// A repeated key keeps the first row and ignores later ones.
		if (m_dicData.ContainsKey(key))
			return;

		stItemEnhanceData data = new stItemEnhanceData();
		data.nEnhance 			= nEnhance;
		data.nExEnhance 		= nExEnhance;
		data.nRequireExp 		= JSONDataStruct.GetDataInt( nodeData, eItemEnhanceTemplateProperty.REQUIRE_EXP );
		data.nRequireItem 		= JSONDataStruct.GetDataInt( nodeData, eItemEnhanceTemplateProperty.REQUIRE_ITEM );
		data.nRequireGoldCost 	= JSONDataStruct.GetDataInt( nodeData, eItemEnhanceTemplateProperty.REQUIRE_GOLD_COST );
		data.arrayAbility = new List< string >();
		JSONDataStruct.GetDataArrayString( nodeData, eItemEnhanceTemplateProperty.ABILITY.ToString() , ref data.arrayAbility, false);

		m_dicData.Add( key, data );
	}

	//-------------------------------------------------------------------------------------------------------
	public int GetMaxReinforce()
	{
		// Starts at 0, so an empty table or one with only negative levels returns 0;
		// GetMaxExEnhance works the same way.
		int maxValue = 0;
		foreach( KeyValuePair<int, stItemEnhanceData> pair in m_dicData )
		{
			stItemEnhanceData temp = pair.Value;
			if( maxValue < temp.nEnhance )
				maxValue = temp.nEnhance;
		}
		return maxValue;
	}
	//-------------------------------------------------------------------------------------------------------
	public int GetMaxExEnhance()
	{
		int maxValue = 0;
		foreach( KeyValuePair<int, stItemEnhanceData> pair in m_dicData )
		{
			stItemEnhanceData temp = pair.Value;
			if( maxValue < temp.nExEnhance )
				maxValue = temp.nExEnhance;
		}
		return maxValue;
	}
	// Private Function
	private int		_MakeKey( int nEnhance, int nExEnhance  ) 
	{
		// Enhance takes the bits above the low 8, and the extra level takes the low 8. For
		// example, (3,2) gives 768|2 = 770. Keys stay distinct only while the extra level is
		// within 0 to 255.
		return (nEnhance << 8) | nExEnhance;
	}
}
