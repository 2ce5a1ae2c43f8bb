using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cutscene: plays its MovieActionScene steps one after another with the actors placed in the
/// movie, and raises m_IsMovieEnd when the last scene has ended or the movie was skipped.
/// </summary>
public class Movie : CacheObject
{
	/// <summary>Actors of the movie; MovieAction_Base.m_ActorIndex picks one.</summary>
	public List<HaObject> m_ActorList = new List<HaObject>();

	/// <summary>Scenes in playing order; when empty, the scenes under the movie object are played in hierarchy order.</summary>
	[SerializeField]
	private List<MovieActionScene> m_MovieActionSceneList = new List<MovieActionScene>();

	public MovieAction_BOTTOM_CHATTING_EventHandler m_MovieAction_BOTTOM_CHATTING_EventHandler;
	public MovieAction_TITLE_EventHandler m_MovieAction_TITLE_EventHandler;
	public MovieAction_TUTORIAL_FOCUS_UI_EventHandler m_MovieAction_TUTORIAL_FOCUS_UI_EventHandler;

	/// <summary>Objects MovieAction_CREATE_PREFAB keeps while the movie plays; destroyed when it ends.</summary>
	[HideInInspector]
	public List<GameObject> listCreated = new List<GameObject>();

	/// <summary>Index of the scene being played.</summary>
	[HideInInspector]
	public int m_CurrentMovieActionScene = 0;

	[HideInInspector]
	public Coroutine m_MovieRountine;

	/// <summary>Set by MovieTrigger: the movie is played inside a stage.</summary>
	[HideInInspector]
	public bool m_IsInGame = false;

	[HideInInspector]
	public bool m_IsMovieEnd = false;

	public bool IsSkipPushed { get; private set; }

	/// <summary>
	/// Makes every actor that has no AI yet a character of the player team driven by MovieActorAI,
	/// with the stats of its template and a move component (MovieActorAI sets its walkable areas);
	/// one actor per frame.
	/// </summary>
	public IEnumerator InitActor()
	{
		for (int i = 0; i < m_ActorList.Count; ++i)
		{
			HaObject actor = m_ActorList[i];
			if (actor == null || actor.AI != null)
				continue;

			CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetTemplate(actor.CharacterTemplateID);
			if (templateData == null)
				continue;

			string growTemplateID = templateData.GetString(eCharacterTemplateDataType.GROW_TEMPLATE_ID);
			CharacterFactorTable factorTable = new CharacterFactorTable(growTemplateID, actor.MonsterLevel, 0, 1, null, null, actor.MonsterDifficulty, 1);

			actor.InitObject(factorTable, actor.CharacterTemplateID, eHavanaTeamType.E_TEAM_PLAYER,
				eLanlefenObjectType.E_OBJECT_TYPE_CHARACTER, eAIType.E_AI_TYPE_MOIVIE_ACTOR, false, false, true);

			yield return null;
		}
	}

	/// <summary>Plays the movie from its first scene (a movie still playing starts over).</summary>
	public void PlayMovie()
	{
		if (m_MovieRountine != null)
		{
			StopCoroutine(m_MovieRountine);
		}

		m_IsMovieEnd = false;
		IsSkipPushed = false;
		m_CurrentMovieActionScene = 0;

		m_MovieRountine = StartCoroutine(PlayMovieEnumerator());
	}

	/// <summary>Ends the scene being played and the movie with it; the scenes left are not played.</summary>
	public void SkipMovie()
	{
		IsSkipPushed = true;

		List<MovieActionScene> listScene = GetSceneList();
		if (m_CurrentMovieActionScene < listScene.Count && listScene[m_CurrentMovieActionScene] != null)
		{
			listScene[m_CurrentMovieActionScene].SetEndMovieActionScene();
		}

		if (m_MovieRountine == null)
		{
			EndMovie();
		}
	}

	IEnumerator PlayMovieEnumerator()
	{
		yield return StartCoroutine(InitActor());

		List<MovieActionScene> listScene = GetSceneList();
		for (m_CurrentMovieActionScene = 0; m_CurrentMovieActionScene < listScene.Count; ++m_CurrentMovieActionScene)
		{
			if (IsSkipPushed)
				break;

			MovieActionScene scene = listScene[m_CurrentMovieActionScene];
			if (scene == null)
				continue;

			scene.InitMovieAction();
			scene.InitMovieActionScene(this);

			yield return StartCoroutine(scene.StartMovieActionScene());
			yield return StartCoroutine(scene.EndMovieActionScene());
		}

		m_MovieRountine = null;
		EndMovie();
	}

	List<MovieActionScene> GetSceneList()
	{
		if (m_MovieActionSceneList.Count == 0)
		{
			m_MovieActionSceneList.AddRange(GetComponentsInChildren<MovieActionScene>(true));
		}
		return m_MovieActionSceneList;
	}

	void EndMovie()
	{
		for (int i = 0; i < listCreated.Count; ++i)
		{
			if (listCreated[i] != null)
			{
				Destroy(listCreated[i]);
			}
		}
		listCreated.Clear();

		m_IsMovieEnd = true;
	}
}
