/*
 * Tutorial movie action that, after the base start, records the movie's current action-scene index
 * and starts a per-frame coroutine. MOVE keeps setting the main character's path goal to
 * m_GoalPosition, and TARGET_BOSS keeps aiming the path at the boss monster; MAX starts nothing.
 * Each coroutine ends the action at once so the movie can move on while it keeps running. It stops
 * when the scene index changes, removing the character from PathDrawManager, or when there is no
 * main character, in which case nothing is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("MovieAction/MovieAction_TUTORIAL_PATH_DRAW")]
public class MovieAction_TUTORIAL_PATH_DRAW : MovieAction_Base
{
	public enum eState
	{
		MOVE = 0,
		TARGET_BOSS = 1,
		MAX = 2,
	}
	public eState m_eState = eState.MAX;
	public Vector3 m_GoalPosition = Vector3.zero;

	private int m_PreMovieActionSceneIndex = -1;


	public override IEnumerator StartMoiveAction()
	{
		yield return StartCoroutine( base.StartMoiveAction() );

		// This snapshot is how the loops detect that the movie has moved to another action scene.
		m_PreMovieActionSceneIndex = m_CurMovie.m_CurrentMovieActionScene;

		switch( m_eState )
		{
		case eState.MOVE:
			StartCoroutine( PlayMove_Coroutine() );
			break;
		case eState.TARGET_BOSS:
			StartCoroutine( PlayTargetBoss_Coroutine() );
			break;
		case eState.MAX:
			break;
		}

		yield return null;
		OnGateKeeper();
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();

		switch( m_eState )
		{
		case eState.MOVE:
			break;
		case eState.TARGET_BOSS:
			break;
		case eState.MAX:
			break;
		}
	}

	private IEnumerator PlayMove_Coroutine()
	{
        // The action ends before the loop starts, so the path keeps updating across later frames.
        EndMovieAction();

		while (true)
		{
			HaObject Maincharacter = BaseManager<CharacterManager>.Instance.MainCharacter;
			if (Maincharacter == null)
			{
				yield break;
			}

			if (m_PreMovieActionSceneIndex != m_CurMovie.m_CurrentMovieActionScene)
			{
				BaseManager<PathDrawManager>.Instance.RemoveCharacter(Maincharacter.OBJECT_DATA);
				break;
			}

			BaseManager<PathDrawManager>.Instance.ChangePosition(Maincharacter.OBJECT_DATA, m_GoalPosition);

			yield return null;
		}

        yield break;
	}

	private IEnumerator PlayTargetBoss_Coroutine()
	{
        EndMovieAction();

		while (true)
		{
			HaObject Maincharacter = BaseManager<CharacterManager>.Instance.MainCharacter;
			if (Maincharacter == null)
			{
				yield break;
			}

			if (m_PreMovieActionSceneIndex != m_CurMovie.m_CurrentMovieActionScene)
			{
				BaseManager<PathDrawManager>.Instance.RemoveCharacter(Maincharacter.OBJECT_DATA);
				break;
			}


			// The as-cast gives null when the boss lookup returns null or something that is not a
			// GameCharacter.
			BaseManager<PathDrawManager>.Instance.ChangeTargetPosition( Maincharacter.OBJECT_DATA, BaseManager<HaObjectManager>.Instance.GetBossMonster() as GameCharacter );

			yield return null;
		}

        yield break;
	}
}
