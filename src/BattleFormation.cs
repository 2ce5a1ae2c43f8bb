/*
 * Loads spawn formation templates from a JSON data file and picks one for a main character and its
 * sub characters. FormationManager reads the file into two tables: one maps a soldier type to its
 * master order, the other maps a main tree index to a FormationInstance. Each FormationInstance
 * groups FormationInfoData rows by their maximum character count. A lookup counts the main
 * character plus each non-null sub character, and counts the ATTACK or DEFENCE subs among them. It
 * then returns the first row in the matching group whose master class count equals that second
 * count.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Read-only formation row whose values are set once in the constructor.
/// </summary>
public class FormationInfoData
{
	private int m_nMaxCharacterCount;

	private int m_nMasterShotTypeCount;

	private int m_nMainTreeIndex;

	private int m_nMainStartPosition;

	private string m_strFormationName = string.Empty;

	public FormationInfoData(SimpleJSON.JSONNode nodeData)
	{
		// A null node leaves every count at 0 and the name empty, and FormationManager then skips
		// the row because its tree index is 0.
		if (nodeData == null)
		{
			return;
		}
		this.m_strFormationName = JSONDataStruct.GetDataString(nodeData, eFormationInfoDataType.FORMATION_NAME.ToString());
		this.m_nMaxCharacterCount = JSONDataStruct.GetDataInt(nodeData, eFormationInfoDataType.CHARACTER_MAX.ToString());
		this.m_nMasterShotTypeCount = JSONDataStruct.GetDataInt(nodeData, eFormationInfoDataType.MASTER_CLASS_SHORT.ToString());
		this.m_nMainTreeIndex = JSONDataStruct.GetDataInt(nodeData, eFormationInfoDataType.MAIN_TREE_INDEX.ToString());
		this.m_nMainStartPosition = JSONDataStruct.GetDataInt(nodeData, eFormationInfoDataType.MAIN_START_POINT.ToString());
	}

	public int GetMaxCount()
	{
		return this.m_nMaxCharacterCount;
	}

	public int GetMainTreeIndex()
	{
		return this.m_nMainTreeIndex;
	}

	public int GetMainPositionIndex()
	{
		return this.m_nMainStartPosition;
	}

	public int GetMasterClassShort()
	{
		return this.m_nMasterShotTypeCount;
	}

	public string GetFormationName()
	{
		return this.m_strFormationName;
	}
}

/// <summary>
/// Groups the rows of one main tree index by CHARACTER_MAX, and rows with equal maximums keep file
/// order within their list.
/// </summary>
public class FormationInstance
{
	private Dictionary<int, List<FormationInfoData>> m_dicFormationData = new Dictionary<int, List<FormationInfoData>>();

	public bool AddFormationData(FormationInfoData data)
	{
		int maxCount = data.GetMaxCount();
		// Rows with no character maximum are rejected, and the caller gets false.
		if (maxCount == 0)
		{
			return false;
		}
		List<FormationInfoData> list = null;
		if (!this.m_dicFormationData.TryGetValue(maxCount, out list))
		{
			list = new List<FormationInfoData>();
		}
		list.Add(data);
		// Writing back is needed for a new list; for an existing list it stores the same reference
		// again.
		this.m_dicFormationData[maxCount] = list;
		return true;
	}

	/// <summary>
	/// Returns the first row in the nMaxCharacterCount group whose MASTER_CLASS_SHORT equals
	/// nShotRangeCharacterCount, or null when the group or a match is missing, so a later row with
	/// the same counts is never reached.
	/// </summary>
	public FormationInfoData GetFormatioInfoData(int nMaxCharacterCount, int nShotRangeCharacterCount)
	{
		List<FormationInfoData> list = null;
		if (!this.m_dicFormationData.TryGetValue(nMaxCharacterCount, out list))
		{
			return null;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].GetMasterClassShort() == nShotRangeCharacterCount)
			{
				return list[i];
			}
		}
		return null;
	}
}

public class FormationManager : BaseManager<FormationManager>
{
	private Dictionary<int, FormationInstance> m_dicFormation = new Dictionary<int, FormationInstance>();

	/// <summary>
	/// Maps a soldier type to the MASTER_ORDER read from the CHA_SPAWN_TEMPLATE array.
	/// </summary>
	private Dictionary<eCharacterSoldier, int> m_dicOrderOfPriorty = new Dictionary<eCharacterSoldier, int>();

	public override void Init()
	{
		// Clears only the formation table; the priority table is not reset here.
		this.m_dicFormation.Clear();
		this.LoadDataFile("SPAWN_FORMATION_TEMPLATE", new DataFileLoaderFunc(this.LoadTemplateData), eLoadDataPriority.NORMAL);
	}

	/// <summary>
	/// Reads every top-level array other than CHA_SPAWN_TEMPLATE as formation rows, and ignores a
	/// root that is not an object and values that are not arrays.
	/// </summary>
	private void LoadTemplateData(SimpleJSON.JSONNode root)
	{
		SimpleJSON.JSONObject jsonobject = root as SimpleJSON.JSONObject;
		if (jsonobject == null)
		{
			return;
		}
		foreach (KeyValuePair<string, SimpleJSON.JSONNode> keyValuePair in jsonobject)
		{
			if (keyValuePair.Key == "CHA_SPAWN_TEMPLATE")
			{
				if (keyValuePair.Value is SimpleJSON.JSONArray)
				{
					SimpleJSON.JSONArray jsonarray = keyValuePair.Value.AsArray;
					for (int i = 0; i < jsonarray.Count; i++)
					{
						eCharacterSoldier key = (eCharacterSoldier)jsonarray[i]["TYPE_SOLDIER"].AsInt;
						int masterOrder = jsonarray[i]["MASTER_ORDER"].AsInt;
						// The first entry for a soldier type wins, and later duplicates are
						// dropped.
						if (!this.m_dicOrderOfPriorty.ContainsKey(key))
						{
							this.m_dicOrderOfPriorty.Add(key, masterOrder);
						}
					}
				}
			}
			else if (keyValuePair.Value is SimpleJSON.JSONArray)
			{
				SimpleJSON.JSONArray jsonarray = keyValuePair.Value.AsArray;
				for (int j = 0; j < jsonarray.Count; j++)
				{
					FormationInfoData formationInfoData = new FormationInfoData(jsonarray[j]);
					int mainTreeIndex = formationInfoData.GetMainTreeIndex();
					// Rows without a main tree index are skipped.
					if (mainTreeIndex != 0)
					{
						FormationInstance formationInstance = null;
						if (!this.m_dicFormation.TryGetValue(mainTreeIndex, out formationInstance))
						{
							formationInstance = new FormationInstance();
						}
						formationInstance.AddFormationData(formationInfoData);
						// The instance is stored even when AddFormationData rejected the row, so a
						// tree index can map to an empty instance whose lookups return null.
						this.m_dicFormation[mainTreeIndex] = formationInstance;
					}
				}
			}
		}
	}

	/// <summary>
	/// Example: slots holding one ATTACK character, one null and one character of another type give
	/// characterCount 3 (main plus two) and shotRangeCount 1.
	/// </summary>
	public FormationInfoData GetFormationData(int nMainTreeIndex, GameCharacter[] arrSubCharacter)
	{
		// A null or empty array yields null, even though the main character alone would count as
		// 1.
		if (arrSubCharacter == null || arrSubCharacter.Length == 0)
		{
			return null;
		}
		FormationInstance formationInstance = null;
		if (!this.m_dicFormation.TryGetValue(nMainTreeIndex, out formationInstance))
		{
			return null;
		}
		// Starts at 1 to count the main character, which is not in the array.
		int characterCount = 1;
		int shotRangeCount = 0;
		for (int i = 0; i < arrSubCharacter.Length; i++)
		{
			if (!(arrSubCharacter[i] == null))
			{
				characterCount++;
				if (arrSubCharacter[i].SoldierType == eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK || arrSubCharacter[i].SoldierType == eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE)
				{
					shotRangeCount++;
				}
			}
		}
		return formationInstance.GetFormatioInfoData(characterCount, shotRangeCount);
	}

	/// <summary>
	/// Counts characters the same way as GetFormationData and returns the matched row's name, or an
	/// empty string on any miss.
	/// </summary>
	public string GetSwapObjectName(int nMainTreeIndex, GameCharacter[] arrSubCharacter)
	{
		if (arrSubCharacter == null || arrSubCharacter.Length == 0)
		{
			return string.Empty;
		}
		FormationInstance formationInstance = null;
		if (!this.m_dicFormation.TryGetValue(nMainTreeIndex, out formationInstance))
		{
			return string.Empty;
		}
		int characterCount = 1;
		int shotRangeCount = 0;
		for (int i = 0; i < arrSubCharacter.Length; i++)
		{
			if (!(arrSubCharacter[i] == null))
			{
				characterCount++;
				if (arrSubCharacter[i].SoldierType == eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK || arrSubCharacter[i].SoldierType == eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE)
				{
					shotRangeCount++;
				}
			}
		}
		FormationInfoData formatioInfoData = formationInstance.GetFormatioInfoData(characterCount, shotRangeCount);
		if (formatioInfoData == null)
		{
			return string.Empty;
		}
		return formatioInfoData.GetFormationName();
	}

	/// <summary>
	/// Returns the MASTER_ORDER loaded for the soldier type, or -1 when none was loaded.
	/// </summary>
	public int GetSoliderTypePrioty(eCharacterSoldier eType)
	{
		if (this.m_dicOrderOfPriorty == null)
		{
			return -1;
		}
		int result = -1;
		return (!this.m_dicOrderOfPriorty.TryGetValue(eType, out result)) ? -1 : result;
	}
}
