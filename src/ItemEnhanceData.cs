/*
 * Holds enhancement info per grade for one named item and tracks the highest grade added; lookups
 * return null or -1 when a grade is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemEnhanceData
{
	stItemEnhanceInfo		m_MaxEnhanceInfo;
	public	int				MAX_GRADE		= 0;

	string					m_strName		= string.Empty;

	Dictionary<int, stItemEnhanceInfo>			m_dicData	= new Dictionary<int, stItemEnhanceInfo>();


	public ItemEnhanceData()
	{
	}

	//----------------------------------------------------------
	public string		NAME
	{
		get{ return m_strName; }
		set{ m_strName = value; }
	}

	//----------------------------------------------------------
	public	void		AddEnhance(int nGrade, stItemEnhanceInfo data)
	{
		//MAX_GRADE를 갱신한다
		m_dicData.Add(nGrade, data);
		
		// Dictionary.Add above throws on a repeated grade before MAX_GRADE is touched. Since
		// MAX_GRADE starts at 0, negative grades never raise it.
		if( MAX_GRADE < nGrade )
			MAX_GRADE = nGrade;
	}
	//----------------------------------------------------------
	public	stItemEnhanceInfo?		GetEnhanceInfoByGrade( int grade)
	{
		stItemEnhanceInfo info;

		// The nullable return lets callers tell a missing grade apart from a default struct.
		if (m_dicData.TryGetValue(grade, out info) == false)
			return null;

		return info;
	}

	//-------------------------------------------------------------------
	public		int		GetRequireGoldCostByGrade( int nGrade )
	{
		int nRequireGold = -1;

		stItemEnhanceInfo info;

		if (m_dicData.TryGetValue(nGrade, out info) == false)
			return -1;

		nRequireGold = info.m_Require_Gold;

		return nRequireGold;
	}

	//-------------------------------------------------------------------
	public		List<string>		GetListAbilityType( int nGrade )
	{
		List<string> listAbilityType = new List<string>();

		stItemEnhanceInfo info;

		if (m_dicData.TryGetValue(nGrade, out info) == false)
			return null;

		// Returns the list held by the stored info, not a copy, so changes a caller makes show up
		// in later lookups.
		listAbilityType = info.m_listAbilityType;

		return listAbilityType;
	}

	//-------------------------------------------------------------------
	public		List<string>		GetListIncreaseFactor(int nGrade)
	{
		List<string>	listIncreaseFactor = new List<string>();

		stItemEnhanceInfo		info;

		if (m_dicData.TryGetValue(nGrade, out info) == false)
			return null;

		// This is the same shared stored list, as in GetListAbilityType.
		listIncreaseFactor = info.m_listIncreaseFactor;

		return listIncreaseFactor;
	}
}
