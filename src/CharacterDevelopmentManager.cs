/*
 * Holds development data for a character: a table identified by a development table id and level
 * that collects stats and development templates by string key, and a serializable template that
 * keeps a list of stat-type/value pairs. Every add or remove that actually changes one of the
 * table's dictionaries also sets m_bChanged. The manager class has only an empty constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDevelopmentManager : BaseManager<CharacterDevelopmentManager>
{
	public CharacterDevelopmentManager()
	{
	}
}

// 테이블 셋업
public class CharacterVirtueTable
{
	/// <summary>
	/// The level and table id are fixed by the constructor and only read back through the
	/// properties.
	/// </summary>
	private int m_nLevel = 1;
	private string m_strDevelopTableID = string.Empty;
	private Dictionary<string, stCharacterStat> m_dicCharacterStat = new Dictionary<string, stCharacterStat>();
	private Dictionary<string, DevelopmentTemplateData> m_dicDevelopmentTemplateData = new Dictionary<string, DevelopmentTemplateData>();
	private bool m_bChanged = true;

	public CharacterVirtueTable(string developTableId, int nLevel)
	{
		m_nLevel = nLevel;
		m_strDevelopTableID = developTableId;
	}

	public int LEVEL
	{ get { return m_nLevel; } }

	public string DEVELOPMENT_TABLE_ID
	{ get { return m_strDevelopTableID; } }

	/// <summary>
	/// A null or empty key returns early, and a missing key changes nothing; only a real removal
	/// marks the table changed.
	/// </summary>
	public void RemoveCharacterStats(string strKey)
	{
		if(string.IsNullOrEmpty(strKey) == true)
		{
			return;
		}
		if(m_dicCharacterStat.ContainsKey(strKey) == true)
		{
			m_dicCharacterStat.Remove(strKey);
			m_bChanged = true;
		}
	}

	/// <summary>
	/// A key already present keeps its first value and the new one is ignored. A null key makes
	/// Dictionary.ContainsKey throw.
	/// </summary>
	public void AddCharacterStat(string strKey, stCharacterStat characterStat)
	{
		if(m_dicCharacterStat.ContainsKey(strKey) == false)
		{
			m_dicCharacterStat.Add(strKey, characterStat);
			m_bChanged = true;
		}
	}

	public void AddDevelopmentTemplateData(string strKey, DevelopmentTemplateData templateData)
	{
		if(m_dicDevelopmentTemplateData.ContainsKey(strKey) == false)
		{
			m_dicDevelopmentTemplateData.Add(strKey, templateData);
			m_bChanged = true;
		}
	}
}

[System.Serializable]
public class DevelopmentTemplateData
{
	[SerializeField]
	private List<stDevelopmentValue> m_listValues = null;

	public DevelopmentTemplateData()
	{
	}

	/// <summary>
	/// m_listValues starts null, so all access goes through this getter, which creates the list on
	/// first use.
	/// </summary>
	public List<stDevelopmentValue> VALUES
	{
		get
		{
			if(m_listValues == null)
			{
				m_listValues = new List<stDevelopmentValue>();
			}
			return m_listValues;
		}
	}

	/// <summary>
	/// Zero means "no entry": SetValue(A, 0) removes an existing A, and does nothing when A is
	/// absent. A nonzero value overwrites the first entry of that type, or appends one. Example:
	/// [{A,2}] then SetValue(B,3) gives [{A,2},{B,3}].
	/// </summary>
	public void SetValue(eExploreCharacterStatProperty type, float val)
	{
		bool bResult = false;
		stDevelopmentValue StructValue;
		for(int i = 0; i < VALUES.Count; ++i)
		{
			StructValue = VALUES[i];
			if(StructValue.statusType == type)
			{
				// Removing while iterating is fine here only because the loop breaks right after.
				if(val == 0)
				{
					VALUES.Remove(StructValue);
				}
				else
				{
					StructValue.fValue = val;
					// The modified copy is written back so the change reaches the list if the
					// element is a value type.
					VALUES[i] = StructValue;
				}
				bResult = true;
				break;
			}
		}
		if(bResult == false && val != 0)
		{
			StructValue = new stDevelopmentValue();
			StructValue.statusType = type;
			StructValue.fValue = val;
			VALUES.Add(StructValue);
		}
	}

	public void InitValue()
	{
		VALUES.Clear();
	}
}

[System.Serializable]
// 테이블 외에 인스턴스에서만 쓰는것들!
public class VirtueInstanceInfo : BaseData
{
	[SerializeField]
	//해당 덕목 아이템 템플릿 키.
	private int m_nItemTemplateID = 0;

	/// <summary>
	/// Starts as an empty template, so its VALUES list is created on first access.
	/// </summary>
	[SerializeField]
	private DevelopmentTemplateData m_DrinkGrowTemplate = new DevelopmentTemplateData();

	public VirtueInstanceInfo()
	{
	}
}
