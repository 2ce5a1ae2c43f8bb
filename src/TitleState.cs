using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Title screen state. Waits for the title UI to report it has loaded, sends the login, then waits
/// for a touch before it changes state once.
/// </summary>
public class TitleState : BaseState
{
	// external property
	public eStateType	NextStateType { get { return m_NextStateType; } }
	public bool			COMPLETE { get { return bComplete; } }

	// logic member
	private eStateType	m_NextStateType;
	private bool		m_bSend;

	/// <summary>
	/// Delay in seconds before the non-real network mode sends its login, counted with
	/// smoothDeltaTime in UpdateState.
	/// </summary>
	private float m_fLimitTime = 0.1f;
	private float m_fElapsedTime;

	private bool		bComplete;
	private bool		bTouched;
	private bool		bStart;
	// 타이틀 스테이지 이벤트 헨들러
	private MainTitle_EventHandler m_mainTitle_EventHandler;
	public TitleState()
	{

	}

	public override eStateType GetStateType()
	{
		return eStateType.E_STATE_TYPE_TITLE;
	}

	public override void StartState()
	{
		base.StartState();

		bComplete = false;
		m_bSend = bTouched = bStart = false;
		m_NextStateType = eStateType.E_STATE_TYPE_NONE;

		// 누적 시간 초기화
		m_fElapsedTime = 0.0f;

		// bComplete stays false until the UI raises E_UI_TITLE_LOAD_COMPLETE, so UpdateState does
		// nothing before that.
		_LoadStateUI("Pf_Ui_MainTitle", this.LoadTitleComplete);
    }

	// 타이틀 로딩 완료
	public void LoadTitleComplete(GameObject uiObject)
    {
		// A failed UI load leaves the event handler null. Later ReadyToTouch calls are then
		// skipped and the title never accepts a touch.
		if (uiObject == null)
			return;

		m_mainTitle_EventHandler = uiObject.GetComponent<MainTitle_EventHandler>();

        // 서버 모드가 아니라면
        if (!HavanaGlobal.SERVER_MODE)
        {
            if (m_mainTitle_EventHandler != null)
                m_mainTitle_EventHandler.bMeteoOn = true;
        }
    }

	public override void EndState()
	{
        // 타이틀 스테이지 이벤트 헨들러 해제
	    m_mainTitle_EventHandler = null;
		_DestroyStateUI();

        // 누적 시간 초기화
        m_fElapsedTime = 0.0f;

		m_NextState = null;
	}

	public	override bool UpdateState()
	{
		// 로딩이 끝나지 않았다면
		if (!bComplete)
			return true;

		// 이미 상태 전환을 시작했다면
		if (bStart)
			return true;


		// 로그인 이벤트 요청 코드
		if (!m_bSend)
		{
			// In real network mode nothing is sent from here. m_bSend is only marked, so the login
			// has to be triggered elsewhere.
			if (BaseManager<NetworkManager>.Instance.NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_REAL)
			{
				m_bSend = true;
			}
			else
			{
                // 테스트 서버일 때 로그인 처리
                // 누적 시간 증가
                m_fElapsedTime += Time.smoothDeltaTime;

                // 누적 시간이 지정된 시간 이상 경과하였다면
                if (m_fElapsedTime > m_fLimitTime)
				{
                    string	Id = BaseManager<PublisherManager>.Instance.GetPlayerID();
                    // An empty player ID leaves m_bSend false, so the send is tried again on every
                    // later frame until an ID is available.
                    if (string.IsNullOrEmpty(Id))
                        return(true);

                    BaseManager<NetworkManager>.Instance.SendLoginLobby(Id, BaseManager<PublisherManager>.Instance.GetAccessToken(), null, string.Empty);

					m_bSend = true;
				}
			}
		}

		// 타이틀이 클릭되지 않았다면
		if (!bTouched)
			return true;

		// A touch that arrives before the login reply has set a next state is kept. The transition
		// happens on the frame the reply lands.
		if (m_NextStateType == eStateType.E_STATE_TYPE_NONE)
			return true;

		switch (m_NextStateType)
		{
		case eStateType.E_STATE_TYPE_LOBBY:
			{	// 로비상태로 전환시, 캐릭터가 없다면 캐릭터 선택 상태로 전환
				// A lobby target is changed to character creation when the main character list is
				// empty. The lobby background is set only if the target is still the lobby.
				if (BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetMainCharacterList().Count == 0)
					m_NextStateType = eStateType.E_STATE_TYPE_CHARACTER_CREATE;

                if (m_NextStateType == eStateType.E_STATE_TYPE_LOBBY)
                {
                    BaseManager<StateManager>.Instance.SetLobbySceneBackGround();
                }

                ChangeState(m_NextStateType); 
            }
			// bStart makes this switch run only once. Every later UpdateState call returns early.
			break;
		case eStateType.E_STATE_TYPE_CHARACTER_CREATE:
		default:
			{
                // 기본적으로 넘어온 값으로 상태를 전이
                ChangeState(m_NextStateType);
            }
			break;
		}

		// 상태가 변경되었다면
		bStart = true;

		return true;
	}

	public override void ProcessUIEvent(eUIEvent uiEvent, object[] parameters)
	{
		base.ProcessUIEvent(uiEvent, parameters);

		switch (uiEvent)
		{
		case eUIEvent.E_UI_TITLE_LOAD_COMPLETE:
			bComplete = true;
			break;
		case eUIEvent.E_UI_TITLE_PREPARE_FINISHED:
			bTouched = true;
			break;
		}
	}
	/// <summary>
	/// 메시지가 수신됨.
	/// </summary>
	/// <param name="messageType">수신 받은 메세지의 타입.</param>
	/// <param name="body">수신 받은 json포맷의 Body</param>
	public override void OnReceivedTCPMessage(eTCP_MessageType messageType, JSONNode body)
	{
        base.OnReceivedTCPMessage(messageType, body);

        switch (messageType)
		{
		case eTCP_MessageType.LOGIN_LOBBY:
			_LoginLobby(body);
			break;
		}
	}

	/// <summary>
	/// 회원 식별번호를 데이터 서버에서 검증을 하여 결과를 받았을 때.
	/// </summary>
	/// <param name="recvBody">수신 받은 데이터</param>
	private	void	_LoginLobby(JSONNode recvBody)
	{
		ClientDataSet	dataSet = BaseManager<UserManager>.Instance.GetSelf().DATA_SET;

		// The result is read from the shared data set, not from recvBody. Any result other than
		// these two leaves the next state unset, and touch is never enabled.
		switch (dataSet.LastPacketResult)
		{
		case ePacketResult.PACKET_RESULT_SUCCESSED:
			{
				m_NextStateType = eStateType.E_STATE_TYPE_LOBBY;

                // 로그인 성공 시 터치 허용
                if (m_mainTitle_EventHandler != null)
                    m_mainTitle_EventHandler.ReadyToTouch();
            }
            break;
		case ePacketResult.PACKET_RESULT_NEW_ACCOUNT:
			{
				// A new account goes to the prologue, not to character creation.
				m_NextStateType = eStateType.E_STATE_TYPE_PROLOGUE;

                // 로그인 성공 시 터치 허용
                if (m_mainTitle_EventHandler != null)
                    m_mainTitle_EventHandler.ReadyToTouch();
            }
            break;
		}
	}

	/// <summary>
	/// 로비에 진입하기 위한 이벤트를 수신 받았을 때.
	/// </summary>
	/// <param name="recvBody">수신 받은 데이터</param>
	private	void	_LoginGame(object recvBody)
	{
		List<CharacterInstanceData>	mainCharacterList =
				BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetMainCharacterList();

		if (mainCharacterList == null || mainCharacterList.Count == 0)
			m_NextStateType = eStateType.E_STATE_TYPE_CHARACTER_CREATE;
		else
			m_NextStateType = eStateType.E_STATE_TYPE_LOBBY;
	}

	private void TutorialShow()
	{
		BattleTutorialInitData	initData = BaseManager<UITutorialManager>.Instance.GetBattileTutorialInitData();
		if (initData == null)
		{
			BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
			return;
		}

		var stageData = BaseManager<StageTemplateManager>.Instance.GetStage(initData.GRADE, initData.EPSOIDE, initData.STAGE);
		if (stageData == null)
		{
			BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
			return;
		}

        BaseManager<StateManager>.Instance.SceneNameChange(eStateType.E_STATE_TYPE_BALLTE_TUTOIRAL, stageData);
		BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_BALLTE_TUTOIRAL, stageData);
	}

	private void TutorialSkip()
	{
		BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);
	}
}
