using UnityEngine;

public struct stCharacterStat
{
	public int Reinforce;
	public int nWeaponGather;
	public int nArmorGather;
	public int nAccessoryGather;
	public int nAdventureGreateSuccess;
	/// <summary>
	/// 용맹 -> 명예로 변경됨
	/// </summary>
	public int nBravery;
	public int nIntelligence;
	/// <summary>
	/// 매력 -> 영웅으로 변경됨
	/// </summary>
	public int nCharm;
	
	/// <summary>
	/// Default instance with all stats at 0; every read hands out a copy.
	/// </summary>
	public static stCharacterStat EmptyData = new stCharacterStat();
}
