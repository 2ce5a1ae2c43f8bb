/*
 * Holds one tutorial character entry read from a JSON node: tree index, level, reinforce and rank
 * under a key. Values are set only in the constructor and read through get-only properties.
 */
using UnityEngine;
using SimpleJSON;

public class TutorialCharacterInfoData
{
	private int m_TreeIndex;
	private int m_Level;
	private int m_Reinforce;
	private int m_Rank;

	private string m_strKey = string.Empty;

	public TutorialCharacterInfoData(string strKey, JSONNode nodeData)
	{
		// A null node leaves an empty key and all numbers at zero, and strKey is dropped.
		if (nodeData == null)
		{
			return;
		}

		m_strKey = strKey;
		m_TreeIndex = JSONDataStruct.GetDataInt(nodeData, eTutorialCharacterInfoProperty.TREE_INDEX);
		m_Level = JSONDataStruct.GetDataInt(nodeData, eTutorialCharacterInfoProperty.LEVEL);
		m_Reinforce = JSONDataStruct.GetDataInt(nodeData, eTutorialCharacterInfoProperty.REINFORCE);
		m_Rank = JSONDataStruct.GetDataInt(nodeData, eTutorialCharacterInfoProperty.RANK);
	}

	#region GETTER

	public string KEY
	{
		get { return m_strKey; }
	}

	public int TREEINDEX
	{
		get { return m_TreeIndex; }
	}

	public int LEVEL
	{
		get { return m_Level; }
	}

	public int REINFORCE
	{
		get { return m_Reinforce; }
	}

	public int RANK
	{
		get { return m_Rank; }
	}

	#endregion

	/// <summary>
	/// Prints the key, then tree index, level, reinforce and rank.
	/// </summary>
	public override string ToString()
	{
		return string.Format("TutorialCharacterInfoData : {0}, {1}, {2}, {3}, {4}",
							   m_strKey, m_TreeIndex, m_Level, m_Reinforce, m_Rank
							 );
	}
}
