/*
 * Holds growth stat values as a list of status type and value pairs, and combines stat templates
 * by level. GrowTemplateData can be built from skill, item or character ability IDs, or from a
 * JSON row. It keeps at most one entry per status type and no zero entries, because every write
 * goes through SetValue. GrowTemplates packs level and difficulty into one key and answers a level
 * either from a stored row or by linear interpolation between the nearest rows. GrowTemplates rows
 * come from the JSON constructor.
 */
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class GrowTemplateData
{
	[UnityEngine.SerializeField]
	private List<stGrowValue> m_listValues;

	//---------------------------------------------------------------------------------
	/// 생성자 오버로딩
	public GrowTemplateData() { }
	/// <summary>
	/// Ability IDs arrive as strings and are parsed with Convert.ToInt32, which throws on text that
	/// is not a number. Values for the same status type are summed.
	/// </summary>
	public GrowTemplateData( List<string> listAbility, eGrowAbilityTableType abilityTable = eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_NONE )
	{
		if (abilityTable == eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_SKILL)
		{
			foreach(string ability in listAbility)
			{
				int templateID = System.Convert.ToInt32(ability);
				eGrowStatusType status = eGrowStatusType.LVL;
				float val = 0f;
				if (BaseManager<SkillManager>.Instance.GetAbilityData(templateID, ref status, ref val) == true)
				{
					SetValue(status, GetValue(status) + val);
				}
			}
		}
		else if (abilityTable == eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_ITEM)
		{
			foreach(string ability in listAbility)
			{
				int templateID = System.Convert.ToInt32(ability);
				var val = 0;
				// The out value is used as the status type. The result is added whatever the call
				// reports, unlike the skill and character branches, which check a bool first.
				float calcVal = BaseManager<ItemManager>.Instance.GetCalcAbility(templateID, out val, eGetAbilityMode.RANDOM);
				eGrowStatusType status = (eGrowStatusType)val;
				SetValue(status, GetValue(status) + calcVal);
			}
		}
		else if (abilityTable == eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_CHARACTER)
		{
			foreach(string str in listAbility)
			{
				int templateID = System.Convert.ToInt32(str);
				int abilityID = 0;
				float abilityVal = 0;
				if (BaseManager<CharacterManager>.Instance.GetAbilityData(templateID, out abilityID, out abilityVal) == true)
				{
					SetValue((eGrowStatusType)abilityID, GetValue((eGrowStatusType)abilityID) + abilityVal);
				}
			}
		}
	}

	/// <summary>
	/// Does the same as the string overload with integer IDs. The character branch also adds each
	/// extra ability times the count at the same index.
	/// </summary>
	public GrowTemplateData( List<int> listAbility, eGrowAbilityTableType abilityTable = eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_NONE, List<int> listExAbility = null, List<int> listExCount = null )
	{
		if (abilityTable == eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_SKILL)
		{
			int templateID = 0;
			for (int i = 0; i < listAbility.Count; ++i)
			{
				templateID = listAbility[i];
				eGrowStatusType status = eGrowStatusType.LVL;
				float val = 0f;
				if (BaseManager<SkillManager>.Instance.GetAbilityData(templateID, ref status, ref val) == true)
				{
					SetValue(status, GetValue(status) + val);
				}
			}
		}
		else if (abilityTable == eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_ITEM)
		{
			int templateID = 0;
			for (int i = 0; i < listAbility.Count; ++i)
			{
				templateID = listAbility[i];
				var val = 0;
				float calcVal = BaseManager<ItemManager>.Instance.GetCalcAbility(templateID, out val, eGetAbilityMode.RANDOM);
				eGrowStatusType status = (eGrowStatusType)val;
				SetValue(status, GetValue(status) + calcVal);
			}
		}
		else if (abilityTable == eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_CHARACTER)
		{
			int templateID = 0;
			for(int i = 0; i < listAbility.Count; ++i)
			{
				templateID = listAbility[i];
				int abilityID = 0;
				float abilityVal = 0;
				if (BaseManager<CharacterManager>.Instance.GetAbilityData(templateID, out abilityID, out abilityVal) == true)
				{
					SetValue((eGrowStatusType)abilityID, GetValue((eGrowStatusType)abilityID) + abilityVal);
				}
			}

			if( null != listExAbility && null != listExCount )
			{
				for( int i = 0; i < listExAbility.Count; ++i )
				{
					templateID = listExAbility[ i ];
					int abilityID = 0;
					float abilityVal = 0f;
					int nCount = 0;

					// If the count list is shorter than the ability list, nCount stays 0 and that
					// extra ability adds nothing.
					if( listExCount.Count > i )
						nCount = listExCount[ i ];

					if( BaseManager<CharacterManager>.Instance.GetAbilityData(templateID, out abilityID, out abilityVal ) == true )
					{
						SetValue((eGrowStatusType)abilityID, GetValue((eGrowStatusType)abilityID) + ( abilityVal * nCount ) );
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads one float per status-type name from the node; zero values create no entry because
	/// SetValue drops zeros.
	/// </summary>
	public GrowTemplateData(JSONNode node, eGrowAbilityTableType abilityTable = eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_NONE)
	{
		var values = System.Enum.GetValues(typeof(eGrowStatusType));
		for (int i = 0; i < values.Length; ++i)
		{
			var type = (eGrowStatusType) values.GetValue(i);
			string strType = System.Enum.GetName(typeof(eGrowStatusType), type);
			SetValue(type, node[strType].AsFloat);
		}
	}

	/// <summary>
	/// Drops the list entirely; VALUES creates a new empty list on its next access.
	/// </summary>
	public void ClearData()
	{
		if (m_listValues != null)
		{
			m_listValues.Clear();
			m_listValues = null;
		}
	}

	public List<stGrowValue> VALUES
	{
		get { if(m_listValues == null) m_listValues = new List<stGrowValue>(); return m_listValues; }
	}

	public bool isContainsTypeOf(eGrowStatusType[] typeArr)
	{
		if (typeArr == null || typeArr.Length == 0)
			return false;
		
		foreach (stGrowValue val in VALUES)
		{
			for(int i = 0; i < typeArr.Length; ++i)
			{
				if (val.statusType == typeArr[i])
					return true;
			}
		}

		return false;
	}

	public bool isContainsTypeOf(eGrowStatusType type)
	{
		foreach(stGrowValue val in VALUES)
		{
			if (val.statusType == type)
				return true;
		}
		
		return false;
	}

	public void AddValue(stGrowValue growValue)
	{
		AddValue(growValue.statusType, growValue.fValue);
	}

	public void AddValue(eGrowStatusType type, float val)
	{
		var curVal = GetValue(type);
		SetValue(type, (curVal + val));
	}

	public void AddValue(GrowTemplateData data)
	{
		foreach(stGrowValue val in data.VALUES)
		{
			AddValue(val);
		}
	}

	/// <summary>
	/// Rounds to one decimal, so a stored 2.36 reads as 2.4. AddValue builds on this rounded value:
	/// adding 1 to a stored 2.36 stores 3.4.
	/// </summary>
	public float GetValue(eGrowStatusType type)
	{
		foreach (stGrowValue val in VALUES)
		{
			if (val.statusType == type)
				return (float)System.Math.Round( val.fValue, 1 );
		}
			
		return 0;
	}

	/// <summary>
	/// Writing 0 removes the type's entry, and an unknown type is added only when the value is
	/// non-zero. This keeps one entry per type and no zero entries.
	/// </summary>
	public void SetValue(eGrowStatusType type, float val)
	{
		bool isFind = false;
		stGrowValue growVal;
		for (int i = 0; i < VALUES.Count; ++i)
		{
			growVal = VALUES[i];
			
			if (growVal.statusType == type)
			{
				if (val == 0f)
				{
					// The loop breaks right after Remove, so the shifted indices are never
					// visited.
					VALUES.Remove(growVal);
				}
				else
				{
					growVal.fValue = val;
					// Reassigning the element stores the change; if stGrowValue is a struct,
					// changing growVal alone would leave the list unchanged.
					VALUES[i] = growVal;
				}

				isFind = true;
				break;
			}
		}
		
		if (isFind == false && val != 0f)
		{
			growVal = new stGrowValue();
			growVal.statusType = type;
			growVal.fValue = val;
			VALUES.Add(growVal);
		}
	}

	public void InitValue()
	{
		VALUES.Clear();
	}

	/// <summary>
	/// Replaces all current values with a copy of data's values; a null argument leaves this object
	/// unchanged.
	/// </summary>
	public void SetValue(GrowTemplateData data)
	{
		if (data == null)
			return;

		InitValue();
		
		foreach(stGrowValue val in data.VALUES)
			SetValue(val.statusType, val.fValue);
	}
}

public class GrowTemplates
{
	public string KEY{ get; set; }
	
	private int m_maxLevel;
	private Dictionary<int, GrowTemplateData> m_templates = new Dictionary<int, GrowTemplateData>();
	
	//----------------------------------------------------------------------
	public GrowTemplates(string strKey, JSONNode node)
	{
		KEY = strKey;
		Load(node);
	}

	/// <summary>
	/// Keeps the last lower level seen and stops at the first higher level with the same
	/// difficulty, so the result depends on the dictionary enumerating keys in ascending level
	/// order. If no neighbour is found, the defaults are 1 and the overall max level.
	/// </summary>
	public void _GetMinMaxLevel(int nLevel, int nDifficulty, out int nMinLevel, out int nMaxLevel)
	{
		Dictionary<int, GrowTemplateData>.Enumerator enu = m_templates.GetEnumerator();
		int nTempMin = 1;
		int nTempMax = m_maxLevel;
		while (enu.MoveNext())
		{ 
			int nKey = enu.Current.Key;
			int level = 0;
			int nTempDifficulty = 0;
			_DecodeKey(nKey, out level, out nTempDifficulty);

			if (level < nLevel && nDifficulty == nTempDifficulty )
				nTempMin = level;
			else if (level > nLevel && nDifficulty == nTempDifficulty )
			{
				nTempMax = level;
				break;
			}
		}
		nMinLevel = nTempMin;
		nMaxLevel = nTempMax;
	}

	/// <summary>
	/// A negative level falls back to the LVL value of the row stored under key 0, which is level 0
	/// at difficulty 0. That lookup throws if no such row exists.
	/// </summary>
	public GrowTemplateData Get(int nLevel, int nDifficulty = 0)
	{
		if( nLevel < 0 )
			nLevel = ( int )m_templates[ 0 ].GetValue( eGrowStatusType.LVL );

		GrowTemplateData findData = null;
		int nKey = _EncodeKey( nLevel, nDifficulty );
		if (m_templates.ContainsKey(nKey))
		{
			m_templates.TryGetValue(nKey, out findData);
			// The stored instance itself is returned, so changes made by a caller alter the table.
			return findData;
		}

		
		GrowTemplateData data = new GrowTemplateData();
		int nMinLevel = 1;
		int nMaxLevel = m_maxLevel;
		_GetMinMaxLevel(nLevel, nDifficulty, out nMinLevel, out nMaxLevel );
		
		GrowTemplateData minData = null;
		GrowTemplateData maxData = null;
		m_templates.TryGetValue(_EncodeKey(nMinLevel, nDifficulty), out minData);
		m_templates.TryGetValue(_EncodeKey(nMaxLevel, nDifficulty), out maxData);
		
		// Linear interpolation: with level 1 at 10 and level 5 at 30, level 3 gets 10 + 20 * (2 /
		// 4) = 20. Stats found only in maxData are left out.
		for(int i = 0; i < minData.VALUES.Count; ++i)
		{
			stGrowValue value = minData.VALUES[i];
			
			float minVal = value.fValue;
			float maxVal = maxData.GetValue(value.statusType);

			// A stat missing from the upper row reads as 0 and is skipped, not interpolated toward
			// zero.
			if( maxVal == 0.0f )
			{
				continue;
			}

			float subMaxMin = maxVal - minVal;
			float val = (nMaxLevel == nMinLevel) ? minVal : minVal + (subMaxMin * (((float)nLevel - (float)nMinLevel) / ((float)nMaxLevel - (float)nMinLevel)));

			data.AddValue(value.statusType, val);
		}
		
		return data;
	}

	public int MaxLevel
	{
		get { return m_maxLevel; }
	}
	
	private void Load(JSONNode root)
	{
		m_templates.Clear();
		// The max level is taken over all difficulties together.
		m_maxLevel = 0;

		foreach(JSONNode child in root.Children)
		{
			GrowTemplateData val = new GrowTemplateData(child, eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_NONE);
			int level = (int)val.GetValue(eGrowStatusType.LVL);
			int difficulty = (int)val.GetValue(eGrowStatusType.DIFFICULTY );
			// A repeated level and difficulty pair makes Add throw.
			m_templates.Add( _EncodeKey(level, difficulty), val);
			
			if(m_maxLevel < level)
				m_maxLevel = level;
		}
	}

	/// <summary>
	/// Difficulty takes the low 8 bits, so only values from 0 to 255 decode correctly. Level 3 at
	/// difficulty 2 encodes as 768 | 2 = 770.
	/// </summary>
	private int _EncodeKey(int nLevel, int difficulty)
	{
		return (nLevel << 8) | (difficulty);
	}

	private void _DecodeKey(int nKey, out int nLevel, out int nDifficulty)
	{
		nLevel = (nKey >> 8);
		nDifficulty = nKey & 0xFF;
	}
}
