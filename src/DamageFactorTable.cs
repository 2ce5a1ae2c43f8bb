/*
 * Holds per-character damage multipliers read from JSON. CharacterDamageFactorTable walks a root
 * object whose keys name a table and whose values map index keys to floats, and fills one
 * DamageFactorTable per key. Lookups give null for an unknown table and 0 for an unknown index.
 */
using System.Collections.Generic;
using SimpleJSON;

public class DamageFactorTable
{
	private	Dictionary<int, float>	m_dicDamageFacterTable = new Dictionary<int, float>();

	public	DamageFactorTable()
	{
	}

	/// <summary>
	/// Keeps the first factor stored for an index, so a later duplicate is ignored rather than
	/// overwriting it.
	/// </summary>
	public	void	AddData(int nTreeIndex, float fFactor)
	{
		if(m_dicDamageFacterTable.ContainsKey(nTreeIndex) == false)
		{
			m_dicDamageFacterTable.Add(nTreeIndex, fFactor);
		}
	}

	/// <summary>
	/// Returns 0 when the index was never added, because TryGetValue leaves the default float in
	/// fResult.
	/// </summary>
	public	float	GetFactor(int nTreeIndex)
	{
		float	fResult = 0.0f;
		m_dicDamageFacterTable.TryGetValue(nTreeIndex, out fResult);
		return	fResult;
	}
}

public class CharacterDamageFactorTable
{
	private	Dictionary<string, DamageFactorTable>	m_dicChacterDamageFactorTable = new Dictionary<string, DamageFactorTable>();

	public CharacterDamageFactorTable(JSONObject rootNode)
	{
		foreach(KeyValuePair<string, JSONNode> kType in rootNode)
		{
			DamageFactorTable	kDataTable = null;
			m_dicChacterDamageFactorTable.TryGetValue(kType.Key, out kDataTable);
			if(null == kDataTable)
			{
				kDataTable = new DamageFactorTable();
			}
			// Each child key is turned into the integer index by HavanaGlobal.GetInteger, and its
			// value is read as a float.
			foreach(KeyValuePair<string, JSONNode> pair in kType.Value as JSONObject)
			{
				kDataTable.AddData(HavanaGlobal.GetInteger(pair.Key), pair.Value.AsFloat);
			}

			m_dicChacterDamageFactorTable[kType.Key] = kDataTable;
		}
	}

	public DamageFactorTable GetDamageFactorTable(string _key)
	{
		DamageFactorTable kResult = null;
		m_dicChacterDamageFactorTable.TryGetValue(_key, out kResult);
		return kResult;
	}
}
