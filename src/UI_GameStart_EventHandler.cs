/*
 * Shows the stage start UI and, once the game is ready, either removes it at once or starts its
 * run animation; DestroyStartUI then marks the start as complete and removes it.
 */
using System;
using UnityEngine;
public class UI_GameStart_EventHandler : MonoBehaviour
{
	private bool m_bStart;

	private Animator m_animator;

	public bool WavePrefab
	{
		get;
		set;
	}

	private void Awake()
	{
		m_animator = base.GetComponent<Animator>();
		WavePrefab = false;
	}

	public void Update()
	{
		if (m_bStart)
		{
			return;
		}
		BaseState currentState = BaseManager<StateManager>.Instance.GetCurrentState();
		StageState stageState = currentState as StageState;
		if (currentState == null)
		{
			return;
		}
		bool isReady = false;
		// The UI counts as ready when the current state is not a stage state, or when the stage
		// state reports READY; m_bStart keeps this from firing twice.
		isReady = stageState == null || stageState.READY;
		if (isReady)
		{
			if (m_animator == null)
			{
				if (WavePrefab)
				{
					NGUITools.Destroy(base.gameObject.transform.parent);
				}
				else
				{
					UnityEngine.Object.Destroy(base.gameObject);
				}
				m_bStart = true;
			}
			else
			{
				m_animator.SetBool("RUN", true);
				m_bStart = true;
			}
		}
	}

	public void DestroyStartUI()
	{
		// The start-animation flag set here is what lets the battle panel's ready handlers accept
		// skill input.
		BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation = true;
		BaseManager<UserManager>.Instance.PlayStageInfo.lStartTime = DateTime.Now.Ticks;
		if (WavePrefab)
		{
			NGUITools.Destroy(base.gameObject.transform.parent);
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
