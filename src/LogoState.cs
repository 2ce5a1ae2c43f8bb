/*
 * Holds the logo screen until a UI event reports that asset loading is finished, then changes to
 * the title state. Touches raycast the Terrain and Character layers and report either the player's
 * mini-game character or the terrain hit.
 */
using UnityEngine;

public class LogoState : BaseState
{
    /// <summary>
    /// Steps arrive in this order from UI events; only the last one lets UpdateState leave the
    /// logo.
    /// </summary>
    public enum eLogoStateType
    {
		E_STARTED,				// 로고 들어옴
		E_LOGO_FINISHED,		// 로고가 끝났고
		E_TERMS_AGREED,			// 이용약관에 동의하면 옴
		E_DOWNLOAD_FINISHED,	// 시리얼 키도 받음
		E_ASSET_LOAD_FINISHED	// 로컬 작업까지 끝나면 Title로 이동
    }

    /// <summary>
    /// Set only by ProcessUIEvent; starts at E_STARTED and is not reset by StartState.
    /// </summary>
    eLogoStateType m_curState;
    DataLoader  m_Loader;

	private float	m_fElapsedTime;
	private bool	bComplete;

	public override eStateType GetStateType()
	{
		return eStateType.E_STATE_TYPE_LOGO;
	}


	public override void StartState()
	{
		base.StartState();
		m_fElapsedTime		= 0;
		bComplete = false;
	}


	public override void EndState()
	{
		_DestroyStateUI();
		m_fElapsedTime		= 0;
		m_NextState = null;
	}


	/// <summary>
	/// Every earlier step simply waits. Example: after E_ASSET_LOAD_FINISHED, a frame with
	/// smoothDeltaTime 0.016 makes the elapsed time greater than 0, so ChangeState is called on
	/// that same update.
	/// </summary>
	public override bool UpdateState()
	{
		switch (m_curState)
		{
		case eLogoStateType.E_STARTED:
		case eLogoStateType.E_LOGO_FINISHED:
		case eLogoStateType.E_TERMS_AGREED:
		case eLogoStateType.E_DOWNLOAD_FINISHED:
			return true;
		case eLogoStateType.E_ASSET_LOAD_FINISHED:
			break;
		}

		m_fElapsedTime		+= Time.smoothDeltaTime;

		if (m_fElapsedTime > 0)
		{
			ChangeState(eStateType.E_STATE_TYPE_TITLE);
		}

		return true;
	}


	public override void ProcessUIEvent(eUIEvent uiEvent, object[] parameters)
	{
		base.ProcessUIEvent(uiEvent, parameters);

		switch (uiEvent)
		{
		case eUIEvent.E_UI_LOGO_STATE_CHANGE :
			// parameters[0] must be an eLogoStateType; anything else makes .Value throw
			// InvalidOperationException.
			m_curState = (parameters[0] as eLogoStateType?).Value;
			break;
		}
	}

    /// <summary>
    /// Casts a ray from the touch point through the main camera, up to 100 units. Hits are checked
    /// from the last array element to the first, and the first result that is not NONE is returned.
    /// </summary>
    public override eTouchSelectType TouchEvent(out stTouchEventData eventData)
    {
        eventData = new stTouchEventData();

        if (UICamera.currentTouch == null)
        {
            return eTouchSelectType.NONE;
        }

        Vector2 touchPosition = UICamera.currentTouch.pos;

        Ray ray = Camera.main.ScreenPointToRay(touchPosition);

        int layerMask = 0;

        layerMask |= 1 << LayerMask.NameToLayer("Terrain");
        layerMask |= 1 << LayerMask.NameToLayer("Character");

        RaycastHit[] hits = Physics.RaycastAll(ray, 100, layerMask);

        if (hits == null || hits.Length == 0)
        {
            return eTouchSelectType.NONE;
        }


        eTouchSelectType rayTouch = eTouchSelectType.NONE;

        for (int iter = hits.Length - 1; iter >= 0; --iter)
        {
            RaycastHit hit = hits[iter];
            rayTouch = _TouchCheck(out eventData, ref hit);

            if (rayTouch != eTouchSelectType.NONE)
                break;
        }

        return rayTouch;
    }

    /// <summary>
    /// A MiniGameObject counts as the main character only if it is on the player team and the
    /// mini-game handler has a character; otherwise it returns NONE so the next hit is checked. Any
    /// other collider counts as terrain.
    /// </summary>
    private eTouchSelectType _TouchCheck(out stTouchEventData eventData, ref RaycastHit hit)
    {
        MiniGameObject mainCharacter = hit.collider.gameObject.GetComponent<MiniGameObject>();

        if (mainCharacter != null)
        {
            if (MiniGameHandler.Instance != null && MiniGameHandler.Instance.Character != null && mainCharacter.TeamType == eHavanaTeamType.E_TEAM_PLAYER)
            {
                eventData = new stTouchEventData();
                eventData.SELECT_OBJECT = mainCharacter.SelfObject;
                eventData.HIT_POSITION = hit.point;

                return eTouchSelectType.CHARACTER_SELF_MAIN;
            }

            eventData = new stTouchEventData();
            
            return eTouchSelectType.NONE;
        }

       

        eventData = new stTouchEventData();
        eventData.SELECT_OBJECT = hit.collider.gameObject;
        eventData.HIT_POSITION = hit.point;

        return eTouchSelectType.TERRAIN;
    }
}
