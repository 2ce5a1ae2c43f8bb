using UnityEngine;

public enum eExploreCharacterStatProperty
{
	REINFORCE ,		//강화
	WEAPON_GATHER,	//채집수집
	ARMOR_GATHER,	//소재수집
	ACCESSORY_GATHER,	//제작확률
	GREATE_SUCCESS,		//대성공확률
	BRAVERY,	//용맹
	INTELLIGENCE,	//지능
	CHARM,		//매력
};
