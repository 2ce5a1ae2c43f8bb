/*
 * Reads the character level threshold and the list of opened rune slot numbers from one JSON node;
 * each slot string goes through Convert.ToInt32, which throws on non-numeric text.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;


public class RuneSlotSetting
{
	public List<int>		OpenRuneSlot;

	public RuneSlotSetting(JSONNode nodeData)
	{
		OpenRuneSlot = new List<int>();
		OverChracterLevel	= JSONDataStruct.GetDataInt( nodeData, eRuneSlotSetting.OVER_CHARACTER_LEVEL );

		List<string>	tempStr	= new List<string>();
		JSONDataStruct.GetDataArrayString(nodeData, ((eRuneSlotSetting)eRuneSlotSetting.OPEN_RUNE_SLOT).ToString("F"), ref tempStr, false);
		
		foreach (var str in tempStr)
		{
			OpenRuneSlot.Add(System.Convert.ToInt32(str));
		}
		tempStr.Clear();
	}

	public int	OverChracterLevel	{ get; set; }
}
