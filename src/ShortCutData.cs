/*
 * Holds one shortcut entry parsed from a JSON node: its type, UI kind, condition type, grade,
 * episode and stage numbers, title and tooltip strings, and two integer lists converted from the
 * CONDITION_OR and CONDITION_AND string arrays. All parsing happens in the constructor; the
 * properties only return the stored values, and the two list properties hand out the same list
 * instances the object holds.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class ShortCutData
{
	#region Member Variable
	private eShortCutType m_eShortCutType;
	private eShortCutUIType m_eUiType;
	private int m_nGrade;
	private int m_nEpisode;
	private int m_nStage;
	private eShortCutConditionType m_eConditionType;

	private string m_strKey = string.Empty;
	private string m_strTitle = string.Empty;
	private string m_strTooltip = string.Empty;

	private List<int> m_listORCondition = new List<int>();
	private List<int> m_listANDCondition = new List<int>();
	#endregion

	#region Constructor
	public ShortCutData(string strKey, JSONNode nodeData)
	{
		// With a null node the object keeps its defaults: empty key, title and tooltip,
		// zero-valued enums and numbers, and empty lists.
		if (nodeData == null)
			return;

		m_strKey = strKey;

		m_eShortCutType = (eShortCutType)JSONDataStruct.GetDataInt(nodeData, "SHORTCUT_TYPE");
		m_eUiType = (eShortCutUIType)JSONDataStruct.GetDataInt(nodeData, "UI");
		m_eConditionType = (eShortCutConditionType)JSONDataStruct.GetDataInt(nodeData, "CONDITION_TYPE");
		m_nGrade = JSONDataStruct.GetDataInt(nodeData, "GRADE");
		m_nEpisode = JSONDataStruct.GetDataInt(nodeData, "EPISODE");
		m_nStage = JSONDataStruct.GetDataInt(nodeData, "STAGE");
		m_strTitle = JSONDataStruct.GetDataString(nodeData, "TITLE");
		m_strTooltip = JSONDataStruct.GetDataString(nodeData, "TOOLTIP");

		m_listORCondition.Clear();
		List<string>listOrCondition = JSONDataStruct.GetDataArrayString(nodeData, "CONDITION_OR");
		if (listOrCondition != null)
		{
			for (int i = 0; i < listOrCondition.Count; ++i)
			{
				// Empty or null entries are skipped, so an array of three entries with one blank
				// yields at most two integers.
				if (string.IsNullOrEmpty(listOrCondition[i]))
					continue;

				// Any exception from converting an OR entry is swallowed and only that entry is
				// dropped.
				try
				{
					m_listORCondition.Add(HavanaGlobal.GetInteger(listOrCondition[i]));
				}
				catch (System.Exception)
				{
				
				}
			}
		}
		// The OR string list is emptied once converted; the same variable is then reassigned to
		// the AND array.
		if (listOrCondition != null)
			listOrCondition.Clear();

		m_listANDCondition.Clear();
		listOrCondition = JSONDataStruct.GetDataArrayString(nodeData, "CONDITION_AND");
		if (listOrCondition != null)
		{
			for (int i = 0; i < listOrCondition.Count; ++i)
			{
				if (string.IsNullOrEmpty(listOrCondition[i]))
					continue;

				// Unlike the OR loop, conversion here is not wrapped in try, so an exception from
				// GetInteger leaves the constructor.
				m_listANDCondition.Add(HavanaGlobal.GetInteger(listOrCondition[i]));
			}
		}

	}
	#endregion

	#region Property
	public eShortCutType SHORT_CUT_TYPE
	{
		get { return m_eShortCutType; }
	}

	public eShortCutUIType UI_TYPE
	{
		get { return m_eUiType; }
	}

	public string TITLE
	{
		get { return m_strTitle; }
	}

	public string TOOLTIP
	{
		get { return m_strTooltip; }
	}

	public eShortCutConditionType CONDITION_TYPE
	{
		get { return m_eConditionType; }
	}

	public int GRADE
	{
		get { return m_nGrade; }
	}

	public int EPISODE
	{
		get { return m_nEpisode; }
	}

	public int STAGE
	{
		get { return m_nStage; }
	}

	public List<int> OPEN_OR_CONDITION
	{
		get { return m_listORCondition; }
	}

	public List<int> OPEN_AND_CONDITION
	{
		get { return m_listANDCondition; }
	}
	#endregion
}
