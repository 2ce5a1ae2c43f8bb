/*
 * Open condition and table name; static EmptyData holds default values.
 */
using UnityEngine;

public struct stAdventureData
{
		public int nOpenCondition;
		public string AdventureTable;

		public static stAdventureData EmptyData = new stAdventureData();
}
