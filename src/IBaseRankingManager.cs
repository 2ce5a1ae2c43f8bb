using UnityEngine;

/// <summary>
/// What a ranking instance asks of the manager that ranks it.
/// </summary>
public interface IBaseRankingManager<KeyType>
{
	int GetPlayerRanking(KeyType key, int rankingId = -1);
	int GetMaxUserCount(int rankingId = -1);
	Coroutine StartCoroutine(System.Collections.IEnumerator routine);
}
