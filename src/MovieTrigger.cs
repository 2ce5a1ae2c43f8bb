/*
 * Plays an in-game movie built from a director prefab, either once per player or every time. Awake
 * instantiates the prefab inactive when it should play. The first OK update activates it, forces
 * time scale to 1, saves and turns off time-scale control, and in once mode records the play in
 * PlayerPrefs under a key of player ID plus prefab name. While the movie runs the trigger
 * suppresses trigger collisions and returns OK; when the movie reports its end it restores both
 * settings and returns END.
 */
using UnityEngine;

public class MovieTrigger : HavanaTrigger
{

	public enum ePlay
	{
		ONCE,			// 한번.
		CONTINUE,		// 계속.
	};

	public Movie m_Movie;
	public GameObject m_MovieDirectorPrefab = null;
	public ePlay m_ePlay = ePlay.ONCE;

	private bool m_bPrevTimeScaleControl = false;
	private bool m_IsMovieStart = false;

	public override eHavanaTriggerType GetTriggerType()
	{
		return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_MOVIE;
	}

	/// <summary>
	/// Player ID followed by prefab name forms the key, so each player on the device keeps a
	/// separate record.
	/// </summary>
	public bool m_HavePlay
	{
		get 
		{
			string strUserKey = string.Empty;

			if (BaseManager<PublisherManager>.Instance != null)
			{
				strUserKey = BaseManager<PublisherManager>.Instance.GetPlayerID();
			}

			return GetBool(StringUtils.Append(strUserKey, m_MovieDirectorPrefab.name));
		}
		
		set 
		{
			string strUserKey = string.Empty;

			if (BaseManager<PublisherManager>.Instance != null)
			{
				strUserKey = BaseManager<PublisherManager>.Instance.GetPlayerID();
			}

			SetBool(StringUtils.Append(strUserKey, m_MovieDirectorPrefab.name), value); 
		}
	}

	void Awake()
	{
		switch (m_ePlay)
		{
			case ePlay.ONCE:
			{
				// A stored play means the prefab is never instantiated, and the update then ends
				// the trigger on its first OK pass.
				if( m_HavePlay == false )
				{
					MovieInit();
				}
			}
			break;
			case ePlay.CONTINUE:
			{
				MovieInit();
			}
			break;
		}
	}

	public override void InitTrigger()
	{
		base.InitTrigger ();
		RunCallTime = true;
	}

	public override eHavanaTriggerUpdateResult UpdateTrigger ()
	{
		eHavanaTriggerUpdateResult ret = base.UpdateTrigger();
	
		if( ret != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK )
		{
			return ret;
		}

		// Collisions stay ignored while the movie runs and are cleared again on both END paths
		// below.
		BaseManager<TriggerManager>.Instance.IGNORE_TRIGGER_COLLISION = true; 

		if (m_IsMovieStart == false)
		{
			switch (m_ePlay)
			{
				case ePlay.ONCE:
				{
					if( m_HavePlay == false )
					{
						MovieStart();
						// The play is recorded when the movie starts, not when it ends, so leaving
						// mid-movie still counts as played.
						m_HavePlay = true;
					}
					else
					{
						BaseManager<TriggerManager>.Instance.IGNORE_TRIGGER_COLLISION = false; 
						return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
					}
				}
				break;
				case ePlay.CONTINUE:
				{
					// m_IsMovieStart is set only when a Movie exists, so without one MovieStart
					// runs again on every update.
					MovieStart();
				}
				break;
			}
		}

		RunCallTime = true;
		EventComplete = true;

		// A null m_Movie never passes this check, so the trigger keeps returning OK.
		if (m_Movie != null && m_Movie.m_IsMovieEnd)
		{
			BaseManager<TriggerManager>.Instance.IGNORE_TRIGGER_COLLISION = false; 
			BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = m_bPrevTimeScaleControl;
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
		}
		else
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
		}
	}

	void MovieInit()
	{
		GameObject pGameObject = NGUITools.AddChild(null, m_MovieDirectorPrefab);
		if (pGameObject != null)
		{
			m_Movie = pGameObject.GetComponent<Movie>();
			if (m_Movie != null)
			{
				m_Movie.m_IsInGame = true;
				m_Movie.gameObject.SetActive(false);
			}
		}
	}

	void MovieStart()
	{
		CameraController.Instance.EndAnimationCamera();
		RenderSettings.skybox = BaseManager<UIManager>.Instance.GameSceneSkyBoxMaterial;
		CameraController.Instance.GetCamera().backgroundColor = BaseManager<UIManager>.Instance.EpCameraBackGroundColor;
		
		BaseManager<OptionManager>.Instance.SetTimeScale(1.0f, true);
		// The control flag is read after SetTimeScale and is written back only when the movie
		// ends.
		m_bPrevTimeScaleControl = BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL;
		BaseManager<OptionManager>.Instance.TIME_SCALE_CONTROL = false;
		
		if (m_Movie != null)
		{
			m_Movie.gameObject.SetActive(true);
			m_Movie.PlayMovie();
			m_IsMovieStart = true;
		}
	}

	public static bool GetBool(string key)
	{
		string val = PlayerPrefs.GetString(key);
		// A missing key reads back empty and counts as false; other text goes through
		// Convert.ToBoolean, which reads the True/False text SetBool writes and throws a
		// FormatException on anything else.
		if( val == string.Empty)
		{
			return false;
		}

		return System.Convert.ToBoolean(val);
	}
	
	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetString(key, value.ToString());
	}
};
