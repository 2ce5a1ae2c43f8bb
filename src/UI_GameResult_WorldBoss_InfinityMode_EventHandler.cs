/*
 * Result panel for world boss infinity mode. Awake hides the new-record marker, and SetResultUI
 * shows it from WorldBossManager.NewRecord and starts WaitSocialMotion. Once the social motion
 * ends, that coroutine applies the reward for the played wave count and writes the score into the
 * stage ID label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_GameResult_WorldBoss_InfinityMode_EventHandler : UI_GameResult_Stage_EventHandler
{
	[Header("[WorldBoss NormalMode]")]
	[SerializeField]
	GameObject m_NewRecordObject;
	protected override void Awake()
	{
		base.Awake();
		if (m_NewRecordObject != null)
		{
			m_NewRecordObject.SetActive(false);
		}
	}

	protected override void SetResultUI()
	{
		base.SetResultUI();

		StartCoroutine(WaitSocialMotion());

		if (m_NewRecordObject != null)
		{
			m_NewRecordObject.SetActive(BaseManager<WorldBossManager>.Instance.NewRecord);
		}
	}

	void _RefreshWave()
	{
		if (m_StageIDLabel != null)
		{
			WorldBossInstance worldboss = BaseManager<UserManager>.Instance.GetSelf().WorldBoss_Instance_Manager.GetWorldBossInstance(
				BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.GRADE_ID,
				BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.EPISODE_ID);

			if (worldboss != null)
			{
				// The score is the damage computed for the boss instance's top cleared wave.
				double damage = BaseManager<WorldBossManager>.Instance.CalcDamage(
					worldboss.TopClearWave,
					worldboss);

				// The "#,000" format pads to at least three digits, so 5 reads "005" and 12345
				// reads "12,345".
				m_StageIDLabel.text = "SCORE : " + damage.ToString("#,000");
			}		
		}
	}

	protected override IEnumerator WaitSocialMotion()
	{
		while (EndSocialMotion == false)
		{
			yield return null;
		}

		SetWorldBossInfinityReward(BaseManager<UserManager>.Instance.PlayStageInfo.m_nWorldBossInfinity_WaveCount);

		_RefreshWave();
	}
}
