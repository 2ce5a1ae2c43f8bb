/*
 * Scene handler that exposes itself through a static INSTANCE while alive and wraps the prologue
 * movie: preparing, starting and polling it for its end.
 */
using UnityEngine;
using System.Collections;

public class Prologue_EventHandler : CacheObject
{
	public static Prologue_EventHandler INSTANCE = null;

	[SerializeField] private Movie	m_PrologueMovie = null;
	bool	bChangeScene;

	void	Awake()
	{
		INSTANCE = this;
		bChangeScene = false;
	}

	IEnumerator InitActor()
	{
		if(m_PrologueMovie != null)
			yield return m_PrologueMovie.InitActor();
	}

	public void PlayPrologueMovie()
	{
		if(m_PrologueMovie != null)
		{
			m_PrologueMovie.gameObject.SetActive(true);
			m_PrologueMovie.PlayMovie();
		}
	}

	public bool IsEndMovie()
	{
		// Reads the movie's own end flag directly.
		return m_PrologueMovie.m_IsMovieEnd;
	}

	void OnDestroy()
	{
		INSTANCE = null;
		m_PrologueMovie = null;
	}
}
