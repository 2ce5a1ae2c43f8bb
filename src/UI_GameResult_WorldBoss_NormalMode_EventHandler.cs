/*
 * Both stage buttons are hidden in Awake. After the stage setup, a victory shows the next button
 * and a loss shows the retry button. Any other result type leaves both hidden.
 */
using UnityEngine;

public class UI_GameResult_WorldBoss_NormalMode_EventHandler : UI_GameResult_Stage_EventHandler
{
	[Header("[WorldBoss NormalMode]")]
	[SerializeField]
	GameObject m_NextStageButton;
	[SerializeField]
	GameObject m_RetryStageButton;

	protected override void Awake()
	{
		base.Awake();

		if (m_NextStageButton != null)
		{
			m_NextStageButton.SetActive(false);
		}

		if (m_RetryStageButton != null)
		{
			m_RetryStageButton.SetActive(false);
		}
	}

	protected override void SetResultUI ()
	{
		base.SetResultUI ();

		if (m_ResultType == eUIGameResultType.E_UI_GAME_RESULT_TYPE_VICTORY)
		{
			if (m_NextStageButton != null)
			{
				m_NextStageButton.SetActive(true);
			}

			if (m_RetryStageButton != null)
			{
				m_RetryStageButton.SetActive(false);
			}
		}
		else if (m_ResultType == eUIGameResultType.E_UI_GAME_RESULT_TYPE_LOSE)
		{
			if (m_NextStageButton != null)
			{
				m_NextStageButton.SetActive(false);
			}

			if (m_RetryStageButton != null)
			{
				m_RetryStageButton.SetActive(true);
			}
		}
	}
}
