/*
 * Holds one ability's ID, type number and value range, read and written through plain properties
 * with no checks.
 */
using UnityEngine;

public class ItemAbilityData
{
	int						m_nAbilityID;
	int						m_nType;
	/// <summary>
	/// Nothing here keeps MIN_VALUE at or below MAX_VALUE; both start at 0.
	/// </summary>
	float					m_fMinValue;
	float					m_fMaxValue;

	public ItemAbilityData()
	{
	}

	//--------------------------------------------------------------
	public		int			ABILITY_ID
	{
		get{ return m_nAbilityID; }
		set{ m_nAbilityID = value; }
	}

	//--------------------------------------------------------------
	public		int			TYPE
	{
		get{ return m_nType; }
		set{ m_nType = value; }
	}

	//--------------------------------------------------------------
	public		float		MIN_VALUE
	{
		get{ return m_fMinValue; }
		set{ m_fMinValue = value; }
	}

	//--------------------------------------------------------------
	public		float		MAX_VALUE
	{
		get{ return m_fMaxValue; }
		set{ m_fMaxValue = value; }
	}
}
