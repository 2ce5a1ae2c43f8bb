/*
 * Holds a user's level, experience, rush type and auto flag in private fields that Unity
 * serializes, with each exposed through a get/set property.
 */
using System;

using UnityEngine;

// 데이터 구분
[Serializable]
public class VirtualUserInfo
{
	public int UserLevel
	{
		get { return m_nUserLevel; }
		set { m_nUserLevel = value; }
	}

	public int UserExp
	{
		get { return m_nUserExp; }
		set { m_nUserExp = value; }
	}

	public int RushType
	{
		get { return m_nRushType; }
		set { m_nRushType = value; }
	}

	public bool GameAuto
	{
		get { return m_bAuto; }
		set { m_bAuto = value; }
	}

	/// <summary>
	/// The setters store values with no range checks, so negative or overflowing numbers are saved
	/// as given.
	/// </summary>
	[SerializeField] private int m_nUserLevel;
	[SerializeField] private int m_nUserExp;
	[SerializeField] private int m_nRushType;
	[SerializeField] private bool m_bAuto;
}
