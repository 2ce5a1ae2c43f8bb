using UnityEngine;
using ProtocolEnum;

public enum eGetRuneAbilityMode
{
	KEEP,
	RANDOM, 
	MAX,
}
