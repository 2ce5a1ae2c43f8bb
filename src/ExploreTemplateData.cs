/*
 * Holds one explore template: a key, a mode, a troop limit, a condition value and a list of
 * adventure entries by rank, exposed through plain get and set properties.
 */
using System.Collections.Generic;

public class ExploreTemplateData
{
	private string m_strkey;

	private eExploreModeType m_exploreModeType;

	private List<stExploreAdventureData> m_listAdventureData = new List<stExploreAdventureData>();

	private int m_nMaxTroop;

	private int m_nCondition;

	/// <summary>
	/// Returns the live list, so callers that change it also change later rank lookups.
	/// </summary>
	public List<stExploreAdventureData> LIST_ADVENTURE_DATA
	{
		get
		{
			return this.m_listAdventureData;
		}
	}

	/// <summary>
	/// Scans in list order and returns the first entry whose m_nRank matches; on a miss the out
	/// value is a default struct and the result is false.
	/// </summary>
	public bool GetAdventureData(int nRank, out stExploreAdventureData adventureData)
	{
		for (int i = 0; i < this.LIST_ADVENTURE_DATA.Count; i++)
		{
			if (this.LIST_ADVENTURE_DATA[i].m_nRank == nRank)
			{
				adventureData = this.LIST_ADVENTURE_DATA[i];
				return true;
			}
		}
		adventureData = new stExploreAdventureData();
		return false;
	}

	public string KEY_NAME
	{
		get
		{
			return this.m_strkey;
		}
		set
		{
			this.m_strkey = value;
		}
	}

	public eExploreModeType MODE_TYPE
	{
		get
		{
			return this.m_exploreModeType;
		}
		set
		{
			this.m_exploreModeType = value;
		}
	}

	public int MAX_TROOP
	{
		get
		{
			return this.m_nMaxTroop;
		}
		set
		{
			this.m_nMaxTroop = value;
		}
	}

	public int CONDITION
	{
		get
		{
			return this.m_nCondition;
		}
		set
		{
			this.m_nCondition = value;
		}
	}
}
