/*
 * Holds explore character stats keyed by reinforce level. LoadStatData fills the table from a JSON
 * array of rows, and GetCharacterStat reads a row back by its reinforce value.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExploreCharacterStat
{
	private Dictionary<int, stCharacterStat> m_listCharacterStat = new Dictionary<int, stCharacterStat>();

	public bool LoadStatData(SimpleJSON.JSONNode nodeData)
	{
		SimpleJSON.JSONArray jsonarray = nodeData as SimpleJSON.JSONArray;
		// Returns false without changing the table when the node is not an array.
		if (jsonarray == null)
		{
			return false;
		}
		// Each row becomes one stCharacterStat; a second row with the same REINFORCE value makes
		// Dictionary.Add throw, and earlier rows stay in the table.
		foreach (SimpleJSON.JSONNode jsonnode in jsonarray)
		{
			stCharacterStat value = new stCharacterStat();
			value.Reinforce = JSONDataStruct.GetDataInt(jsonnode, eExploreCharacterStatProperty.REINFORCE.ToString("F"));
			value.nWeaponGather = JSONDataStruct.GetDataInt(jsonnode, eExploreCharacterStatProperty.WEAPON_GATHER.ToString("F"));
			value.nArmorGather = JSONDataStruct.GetDataInt(jsonnode, eExploreCharacterStatProperty.ARMOR_GATHER.ToString("F"));
			value.nAccessoryGather = JSONDataStruct.GetDataInt(jsonnode, eExploreCharacterStatProperty.ACCESSORY_GATHER.ToString("F"));
			value.nAdventureGreateSuccess = JSONDataStruct.GetDataInt(jsonnode, eExploreCharacterStatProperty.GREATE_SUCCESS.ToString("F"));
			value.nBravery = JSONDataStruct.GetDataInt(jsonnode, eExploreCharacterStatProperty.BRAVERY.ToString("F"));
			value.nIntelligence = JSONDataStruct.GetDataInt(jsonnode, eExploreCharacterStatProperty.INTELLIGENCE.ToString("F"));
			value.nCharm = JSONDataStruct.GetDataInt(jsonnode, eExploreCharacterStatProperty.CHARM.ToString("F"));
			this.m_listCharacterStat.Add(value.Reinforce, value);
		}
		return true;
	}

	/// <summary>
	/// On a miss it sets characterStat to stCharacterStat.EmptyData and returns false, so the out
	/// value is set either way.
	/// </summary>
	public bool GetCharacterStat(int nReinforce, out stCharacterStat characterStat)
	{
		if (!this.m_listCharacterStat.TryGetValue(nReinforce, out characterStat))
		{
			characterStat = stCharacterStat.EmptyData;
			return false;
		}
		return true;
	}
}
