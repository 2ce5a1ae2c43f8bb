/*
 * Counts the coin effects that are currently enabled, through a shared static tally that each
 * instance raises on enable and lowers on disable.
 */
using UnityEngine;

public class CoinCounter : MonoBehaviour {
	public static int MAX_COIN_EFFECT_COUNT = 5;
	public static int s_Coin_Effect_Count;

	public static bool IsMaxCount()
	{
		if(s_Coin_Effect_Count > MAX_COIN_EFFECT_COUNT)
		{
			return false;
		}

		return true;
	}

	void OnEnable()
	{
		s_Coin_Effect_Count++;
	}

	void OnDisable()
	{
		s_Coin_Effect_Count--;
	}
}
