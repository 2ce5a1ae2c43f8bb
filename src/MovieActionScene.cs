/*
 * Plays a scenario made of the enabled MovieAction_Base components on this GameObject. They are
 * collected, given the Movie and this scene, and then run one after another as nested coroutines.
 * A shared countdown tracks the unfinished actions: EndMovieAction lowers it, and
 * SetEndMovieActionScene zeroes it to cut the sequence short. PlayMovieActionSceneEnumerator gives
 * the required order: collect, initialize, start, end. The start phase calls UIGateKeeper.Open
 * with MOVIE_EVENT_BLOCK_KEY, and the end phase makes the matching Close unless the movie was
 * skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovieActionScene : MonoBehaviour
{
	private Movie m_Movie;
	private Coroutine m_MovieActionSceneRoutine;

	[HideInInspector]
	public List<MovieAction_Base> m_MovieActionList = new List<MovieAction_Base>();
	/// <summary>
	/// Countdown that is set to the list size when the sequence starts, lowered by one on each
	/// EndMovieAction call and forced to 0 by SetEndMovieActionScene. The action loop stops after
	/// the current action only when it is exactly 0, while both wait loops end once it is no longer
	/// positive. Example: 3 actions start it at 3, and three EndMovieAction calls release the final
	/// wait.
	/// </summary>
	private int m_MovieActionCount = 0;

        private bool bstartupdate;

	public int getmovieActionCount()
	{
		return m_MovieActionCount;
	}

	public void InitMovieAction()
	{
		m_MovieActionList.Clear();

		// Only components on this same GameObject are gathered, in GetComponents order, and
		// disabled ones are left out. The Clear above keeps a second call from adding them twice.
		MovieAction_Base[] components = GetComponents<MovieAction_Base>();
		for (int i = 0; i < components.Length; ++i)
		{
			if (components[i].enabled == true)
			{
				m_MovieActionList.Add(components[i]);
			}
		}
	}

	public void InitMovieActionScene(Movie movie)
	{
		m_Movie = movie;

		for (int eachMovieAction = 0, iMovieActionCount = m_MovieActionList.Count; eachMovieAction < iMovieActionCount; ++eachMovieAction)
		{
			m_MovieActionList[eachMovieAction].InitMovieAction(movie, this);
		}
	}

	public IEnumerator StartMovieActionScene()
	{
		m_MovieActionCount = m_MovieActionList.Count;

                bstartupdate = true;

		foreach(MovieAction_Base eachMovieAction in m_MovieActionList)
		{
			if (eachMovieAction == null)
			{
				continue;
			}
			// Yielding the nested coroutine makes each action run to completion before the next
			// one starts.
			yield return StartCoroutine(eachMovieAction.StartMoiveAction());

			// 시나리오를 종료한다.
			if (IsEndMovieActionScene() == true)
			{
				break;
			}
		}

		// 시나리오 끝날때 카메라를 한번 더 렌더링 해준다.
		UIGateKeeper.Open("MOVIE_EVENT_BLOCK_KEY");

		if (m_Movie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler != null && m_Movie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_TutorialCamera != null)
		{
			m_Movie.m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler.m_TutorialCamera.Render();
		}

		//finish
		while (m_MovieActionCount > 0)
		{
			yield return new WaitForEndOfFrame();
		}
	}

        void Update()
        {
            if (bstartupdate)
            {
            }
        }

	private bool IsEndMovieActionScene()
	{
		return m_MovieActionCount == 0;
	}

	public void SetEndMovieActionScene()
	{
		m_MovieActionCount = 0;
	}

	public IEnumerator EndMovieActionScene()
	{
		while (m_MovieActionCount > 0)
		{
			yield return null;
		}
		m_MovieActionCount = 0;

		if (m_Movie != null && m_Movie.IsSkipPushed == true)
			yield break;

		//end
		UIGateKeeper.Close("MOVIE_EVENT_BLOCK_KEY");

		yield return new WaitForEndOfFrame();
	}

	public void EndMovieAction()
	{
		m_MovieActionCount--;
	}

	[ContextMenu("Play MovieActionScene")]
	public void PlayMovieActionScene()
	{
		if (m_MovieActionSceneRoutine != null)
		{
			Debug.ForceLogError("PlayMovieActionScene() m_MovieActionSceneRoutine stopcoroutine : " + name);
			StopAllCoroutines();
		}
		m_MovieActionSceneRoutine = StartCoroutine(PlayMovieActionSceneEnumerator());
	}

	public IEnumerator PlayMovieActionSceneEnumerator()
	{
		if (m_Movie == null)
		{
			yield break;
		}

		if (m_Movie.m_MovieRountine != null)
		{
			Debug.ForceLogError("PlayMovieActionSceneEnumerator() m_MovieRountine stopcoroutine : " + name);
			StopCoroutine(m_Movie.m_MovieRountine);
		}

		InitMovieAction();
		InitMovieActionScene(m_Movie);

		yield return StartCoroutine(StartMovieActionScene());
		yield return StartCoroutine(EndMovieActionScene());
	}
}
