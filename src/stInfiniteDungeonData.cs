/*
 * Key, grade ID, maximum episode number and title for a dungeon.
 */
using UnityEngine;

public struct stInfiniteDungeonData
{
	public string strKey;
	public int GRADE_ID;
	public int MAX_EPISODE;
	public string TITLE;
}
