/*
 * Shows the episode name and current wave number for a world boss stage. It mirrors the wave into
 * the user's PlayStageInfo so other code reads the same count. Start seeds the wave from the
 * player's top cleared wave, and AddWaveCount steps it up.
 */
using UnityEngine;

public class UI_WorldBoss_Wave_EventHandler : MonoBehaviour {

	public UILabel m_WorldBossEpisodeLabel;
	public UILabel m_WaveCountLabel;

	private string episodeName = string.Empty;
	private int nEpisodeID = 0;
	public int m_CurWaveCount = 1;

	void Start () {

		episodeName = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.EPISODE_NAME;
		nEpisodeID = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.EPISODE_ID;

		WorldBossInstance pWorldBossInstance = BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.GetWorldBossInstance(
				BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.GRADE_ID,
				BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.EPISODE_ID);

		// Zero or no instance keeps the default of 1.
		if( pWorldBossInstance != null && pWorldBossInstance.TopClearWave != 0 )
		{
			m_CurWaveCount = pWorldBossInstance.TopClearWave;
		}
			
		BaseManager<UserManager>.Instance.PlayStageInfo.m_nWorldBossInfinity_WaveCount = m_CurWaveCount;
			
		RefreshWaveCount();
	}

	public void AddWaveCount()
	{
		m_CurWaveCount++;

		// 에피소드 3 이하는 최대 12 까지만 증가
		if( nEpisodeID <= 3 && m_CurWaveCount > 12 )
		{
			m_CurWaveCount = 12;
		}

		BaseManager<UserManager>.Instance.PlayStageInfo.m_nWorldBossInfinity_WaveCount = m_CurWaveCount;

		RefreshWaveCount();
	}

	public void RefreshWaveCount()
	{
		if( m_WorldBossEpisodeLabel != null )
		{
			m_WorldBossEpisodeLabel.text = BaseManager<StringTable>.Instance.GetString( episodeName );
		}
		if( m_WaveCountLabel != null )
		{
			// A wave count of 5 shows as "Wave 5".
			m_WaveCountLabel.text = string.Format( "Wave {0}", m_CurWaveCount );
		}		
	}
}
