using UnityEngine;

public class UI_TutorialCheck_EventHandler : MonoBehaviour {

	#region SerializeField Variable

	[SerializeField]
	public MonoBehaviour	m_OnStartHookTarget = null;

	[Header("[UI_TutorialCheck_EventHandler]")]

	[SerializeField]
	public eUITutorialState	m_eTutorialState	= eUITutorialState.TUTORIAL_STATE_NONE;

	[SerializeField]
	public eUITutorialState	m_eBeforeState		= eUITutorialState.TUTORIAL_STATE_NONE;	// 이전에 완료 되어야할 튜토리얼의 상태 TUTORIAL_STATE_NONE == 첫튜토리얼


	[SerializeField]
	public eUITutorialState m_eCheckExperience	= eUITutorialState.TUTORIAL_STATE_NONE;   // 경험 확인용


	[SerializeField]
	public string			m_OnStartMethod		= string.Empty;

	#endregion

	#region Lifecycle

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void StartTutorial() {
		if ( UITutorialManager.NO_USE_TUTORIAL == true) {
			return ;
		}

		// 이전 튜토리얼 완료 여부 및, 현재 튜토리얼의 완료 여부 확인
		if ( false == CheckTutorialStart() ) {
            // 현재 UI가 튜토리얼을 시작할 수 있는 상황인지 판단
            if ( BaseManager<UITutorialManager>.Instance.CheckUITutorialStartCondition( m_eTutorialState.ToString("F")) == true) {

                // 튜토리얼 시작 명령
                BaseManager<UITutorialManager>.Instance.SetStartTutorial( m_eTutorialState);

                // 튜토리얼 실행 확인용 버튼 등록
                if (BaseManager<UITutorialManager>.Instance.listTutorialChecker.ContainsKey((int)m_eTutorialState) == false)
                {
                    BaseManager<UITutorialManager>.Instance.listTutorialChecker.Add((int)m_eTutorialState, m_eTutorialState);
                }
			}
		}
	}

	void OnEnable() {
        if (UITutorialManager.NO_USE_TUTORIAL == true)
        {
            return ;
        }

        // 이전 튜토리얼 완료 여부 및, 현재 튜토리얼의 완료 여부 확인
        if ( false == CheckTutorialStart() )
        {
            // 현재 UI가 튜토리얼을 시작할 수 있는 상황인지 판단
            if (BaseManager<UITutorialManager>.Instance.CheckUITutorialStartCondition(m_eTutorialState.ToString("F")) == true)
            {
                // 튜토리얼 시작 명령
                BaseManager<UITutorialManager>.Instance.SetStartTutorial(m_eTutorialState);

                // 튜토리얼 실행 확인용 버튼 등록
                if (BaseManager<UITutorialManager>.Instance.listTutorialChecker.ContainsKey((int)m_eTutorialState) == false)
                {
                    BaseManager<UITutorialManager>.Instance.listTutorialChecker.Add((int)m_eTutorialState, m_eTutorialState);
                }
            }
        }
	}

    // 진행중인 튜토리얼 여부 판단
	public bool CheckTutorialStart() {
         bool bStartTutorial = true;

        // 조건에 체험 튜토리얼(m_eCheckExperience)이 있다면, 
        if (m_eCheckExperience != eUITutorialState.TUTORIAL_STATE_NONE &&
             true == BaseManager<UITutorialManager>.Instance.CheckPlayedTutorial(m_eCheckExperience)
           )
        {   // 이 튜토리얼(m_eTutorialState)는 pass
            return true;
        }
        else if (m_eBeforeState != eUITutorialState.TUTORIAL_STATE_NONE)	// 이것보다 이전 튜토리얼먼저 거쳐야할 이 튜토리얼이 존재하면
        {
            bool bFlag = BaseManager<UITutorialManager>.Instance.GetStartTutorial(m_eBeforeState);
            bFlag |= BaseManager<UITutorialManager>.Instance.CheckPlayedTutorial(m_eBeforeState);

            if (true == bFlag) 
            {
                bStartTutorial = BaseManager<UITutorialManager>.Instance.CheckPlayedTutorial(m_eTutorialState);
            }
        }
        else
        {
            // 이 튜토리얼이 진행된 적이 있는지
            // false 를 리턴하면 튜토리얼이 진행
            bStartTutorial = BaseManager<UITutorialManager>.Instance.CheckPlayedTutorial(m_eTutorialState);
        }

        return bStartTutorial;
	}

	public void SavePlayingTutorial() {
		BaseManager<UITutorialManager>.Instance.SavePlayingTutorial( m_eTutorialState);
	}

	// 버튼에 바인딩한 onClick는 이쪽을 사용
	public void PlayTutorial() {
        if (UITutorialManager.NO_USE_TUTORIAL == true)
        {
            return ;
        }

        {
             // 이전 튜토리얼 완료 여부 및, 현재 튜토리얼의 완료 여부 확인
            if ( false == CheckTutorialStart() )
            {
                // 현재 UI가 튜토리얼을 시작할 수 있는 상황인지 판단
                if (BaseManager<UITutorialManager>.Instance.CheckUITutorialStartCondition(m_eTutorialState.ToString("F")) == true)
                {
                    // OnStartHookTarget 가 설정되어 있으면
                    if( null != m_OnStartHookTarget)
                    {
                        // 지정한 메소드를 불러준다.
                        // Hook 가할 스크립트 하나당 메소드 한개만 허용한다.
                        m_OnStartHookTarget.SendMessage(m_OnStartMethod);
                    }
                    
                    // 튜토리얼 시작 명령
                    BaseManager<UITutorialManager>.Instance.SetStartTutorial(m_eTutorialState);

                    // 튜토리얼 실행 확인용 버튼 등록
                    if (BaseManager<UITutorialManager>.Instance.listTutorialChecker.ContainsKey((int)m_eTutorialState) == false)
                    {
                        BaseManager<UITutorialManager>.Instance.listTutorialChecker.Add((int)m_eTutorialState, m_eTutorialState);
                    }
         
                }
            }
        }
    }
    #endregion
}
