/*
 * Shows a title through the current movie's title event handler, and hides that handler again when
 * the step ends. The start coroutine waits for the base start, calls PlayTitle, waits one frame,
 * then calls OnGateKeeper.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("MovieAction/MovieAction_TITLE")]
public class MovieAction_TITLE : MovieAction_Base
{
	public enum eState
	{
		TITLE = 0,
		DESC,
		MAX,
	}
	public eState m_eState = eState.TITLE;
	public string m_TitleKey = string.Empty;
	public float m_DurationTime = 1.0F;
	public LayerMask m_LayerMask = 1 << 23;
	public bool m_bUseDecoTexture = true;

	public override IEnumerator StartMoiveAction()
	{
		yield return StartCoroutine(base.StartMoiveAction());

		PlayTitle();

		yield return null;
		OnGateKeeper();
	}

	public override void EndMovieAction()
	{
		if (null != m_CurMovie.m_MovieAction_TITLE_EventHandler)
			m_CurMovie.m_MovieAction_TITLE_EventHandler.gameObject.SetActive(false);
		base.EndMovieAction();
	}

	public void PlayTitle()
	{
		// With no handler or an empty key, nothing is shown and EndMovieAction is not reached from
		// here.
		if (m_CurMovie.m_MovieAction_TITLE_EventHandler == null)
			return;
		if (string.IsNullOrEmpty(m_TitleKey))
			return;
		if (m_CurMovie.m_MovieAction_TITLE_EventHandler != null)
		{
			m_CurMovie.m_MovieAction_TITLE_EventHandler.gameObject.SetActive(true);
		}
		m_CurMovie.m_MovieAction_TITLE_EventHandler.Show(m_TitleKey, EndMovieAction, m_eState, m_LayerMask, m_DurationTime, m_bUseDecoTexture);	
	}
}
