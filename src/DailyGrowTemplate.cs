/*
 * Loads one daily growth template from a JSON array into rows keyed by growth factor value, and
 * tracks the smallest and largest factor values seen. Lookups answer the grow count or recovery
 * amount for a factor value. A value above the largest key gets the largest row, an exact key gets
 * its own row, and any other value gets the smallest row. Every lookup returns -1 when no rows
 * were loaded.
 */
using System.Collections.Generic;
using SimpleJSON;

public class DailyGrowTemplate {

	/// <summary>
	/// Rows keyed by GROW_FACTOR_VALUE; a duplicate value in the JSON makes Dictionary.Add throw
	/// during Load.
	/// </summary>
	private Dictionary<int,stDailyItemGrow> m_DailyDic = new Dictionary<int, stDailyItemGrow>();
	private int m_TID;
	private eDailyItemGrowFactorType m_GrowFactorType;
	private int m_MaxFactorValue;
	/// <summary>
	/// Starts at int.MaxValue so that the first loaded row always becomes the minimum.
	/// </summary>
	private int m_MinFactorValue = int.MaxValue;

	public DailyGrowTemplate( eDailyItemGrowFactorType factorType , int tID , JSONArray jsonArray )
	{
		m_TID = tID;
		m_GrowFactorType = factorType;
		Load (jsonArray);
	}
	public int TemplateID {
		get{ return m_TID ;}
	}

	public eDailyItemGrowFactorType GrowFactorType{
		get{ return m_GrowFactorType;}
	}


	private void Load(JSONArray jArray)
	{
		if (jArray == null)
			return;

		// Load clears the rows but not the min and max fields; those hold correct values only
		// because the constructor is the sole caller.
		m_DailyDic.Clear();

		foreach (JSONNode child in jArray) {
			stDailyItemGrow data = new stDailyItemGrow();

			data.GROW_FACTOR_VALUE=child[eDailyItemGrowProperty.GROW_FACTOR_VALUE.ToString("F")].AsInt;
			data.GROW_COUNT=child[eDailyItemGrowProperty.GROW_COUNT.ToString("F")].AsInt;
			data.RECOVERY_AMOUNT = child [eDailyItemGrowProperty.RECOVERY_AMOUNT.ToString ("F")].AsInt;

			m_DailyDic.Add (data.GROW_FACTOR_VALUE, data);

			if (m_MaxFactorValue < data.GROW_FACTOR_VALUE) {
				m_MaxFactorValue = data.GROW_FACTOR_VALUE;
			}
			if (m_MinFactorValue > data.GROW_FACTOR_VALUE) {
				m_MinFactorValue = data.GROW_FACTOR_VALUE;
			}
		}
	}

	/// <summary>
	/// Example with keys 1, 5 and 10: an input of 12 gives row 10, an input of 5 gives row 5, and
	/// an input of 3 gives row 1, not the nearest lower key.
	/// </summary>
	public int GetGrowCount(int factorValue)
	{
		if (m_DailyDic == null || m_DailyDic.Count <= 0)
			return -1;

		if (m_MaxFactorValue < factorValue) {
			return m_DailyDic [m_MaxFactorValue].GROW_COUNT;
		}

		if( !m_DailyDic.ContainsKey( factorValue))
		{
			return m_DailyDic[m_MinFactorValue].GROW_COUNT;
		}
		return  m_DailyDic[factorValue].GROW_COUNT;
	}
	/// <summary>
	/// Returns the grow count of the row with the smallest factor value, which is the same fallback
	/// GetGrowCount uses for an unmatched value.
	/// </summary>
	public int GetDefaultCount()
	{
		if (m_DailyDic == null || m_DailyDic.Count <= 0)
			return -1;

		return m_DailyDic [m_MinFactorValue].GROW_COUNT;
	}

	/// <summary>
	/// Picks its row the same way as GetGrowCount but returns RECOVERY_AMOUNT.
	/// </summary>
	public int GetRecoveryAmount( int factorValue )
	{
		if (m_DailyDic == null || m_DailyDic.Count <= 0)
			return -1;

		if (m_MaxFactorValue < factorValue) {
			return m_DailyDic [m_MaxFactorValue].RECOVERY_AMOUNT;
		}

		if (!m_DailyDic.ContainsKey (factorValue)) {
			return m_DailyDic [m_MinFactorValue].RECOVERY_AMOUNT;
		}
		return m_DailyDic [factorValue].RECOVERY_AMOUNT;
	}
}
