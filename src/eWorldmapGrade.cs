/*
 * Difficulty values start at 1, so a default zero matches no member.
 */
using UnityEngine;

// 난이도
public enum eWorldmapGrade
{
	EASY				= 1,
	NORMAL				= 2,
	HARD				= 3,
}
