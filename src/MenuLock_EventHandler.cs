/*
 * Shows or hides a lock sprite whenever the object is enabled. It compares the required episode
 * and stage with reached values, both fixed at 1 here.
 */
using UnityEngine;

public class MenuLock_EventHandler : MonoBehaviour
{
	[SerializeField]
	private UISprite m_spriteLock;

	[SerializeField]
	private int	m_nRequireEpisode = 1;

	[SerializeField]
	private int	m_nRequireStage = 1;

	private void CheckRequirement()
	{
		if (m_spriteLock == null)
			return;

		int nEpisodeMax = 1;
		int nStageMax = 1;

		// The episode decides first, and the stage counts only when the episodes match. Requiring
		// 1-1 hides the lock, while requiring 1-2 shows it.
		if (m_nRequireEpisode < nEpisodeMax)
		{
			m_spriteLock.gameObject.SetActive(false);
		}
		else if (m_nRequireEpisode > nEpisodeMax)
		{
			m_spriteLock.gameObject.SetActive(true);
		}
		else if (m_nRequireEpisode == nEpisodeMax && m_nRequireStage > nStageMax)
		{
			m_spriteLock.gameObject.SetActive(true);
		}
		else
		{
			m_spriteLock.gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		CheckRequirement();
	}

	private void Update()
	{
		
	}
}
