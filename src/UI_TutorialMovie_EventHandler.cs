using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_TutorialMovie_EventHandler : CacheObject {
	#region Variable

	public bool NO_EXCUTE_TUTORIAL = false;

	// 무비가 존재하는 Transform
	public Transform m_CoroutinerTransform = null;
	// 무비 진행용 코루틴
	private Coroutine m_CurCoroutine = null;
	// 스킵 오브젝트
	public GameObject m_SkipObject = null;

	// 무비 객체 리스트
	public List<Movie> m_MovieList = new List<Movie>();

	// 무비 번호용 딕셔너리
	public Dictionary<eUITutorialState, System.Func<eUITutorialState, IEnumerator> > m_dicShowMovie = new Dictionary<eUITutorialState, System.Func<eUITutorialState, IEnumerator> >();

	private eUITutorialState m_CurCoroutineState = eUITutorialState.MAX;

	#endregion

	#region Lifecycle

	public void Init() {
		// 플레이 된것은 파괴처리.
		for(int i = 0; i < 128; i++) {
			if(BaseManager<UITutorialManager>.Instance.CheckPlayedTutorial((eUITutorialState)i) == true) {
				if(m_MovieList.Count <= i) {
					break;
				}
				if(null == m_MovieList[i] || null == m_MovieList[i].gameObject) {
					continue;
				}
				Destroy(m_MovieList[i].gameObject);
				m_MovieList[i] = null;
			}
		}
	}

	#endregion

	#region General

	// 튜토리얼 진행함수
	public void ShowTutorialMovie(eUITutorialState _eNextUITutorialState) {
		if(true == NO_EXCUTE_TUTORIAL)
		{
			BaseManager<UITutorialManager>.Instance.Skip_UITutorial();
			return;
		}

		if(_eNextUITutorialState == eUITutorialState.MAX ) {
			if(null != m_CurCoroutine) {
				ResetCoroutiner();
			}
			return;
		}

		// 현재 코루틴의 상태가 eNextUITutorialState 이 아니면
		if(m_CurCoroutineState != _eNextUITutorialState) {
			// 튜토리얼 잠그기
			 UIGateKeeper.Close("UI_TUTORIAL_START_LOCK");
			// 잠금과 동시에 바로 튜토리얼 상태를 변경해준다.
			UITutorialManager.IS_PLAYTING_TUTORIAL	= true;
            BaseManager<UITutorialManager>.Instance.TutorialPlayFlag = true;
			++UITutorialManager.PLAYING_TUTORIAL_COUNT;

			// 현재 튜토리얼 실행중인 상황 저장해놓음.
			BaseManager<UITutorialManager>.Instance.CUR_UITUTORIAL_STATE = _eNextUITutorialState;
			Coroutiner.StartCoroutine(ProcessTutorial(_eNextUITutorialState), m_CoroutinerTransform, "CurCoroutine :" + _eNextUITutorialState.ToString());
			m_CurCoroutineState = _eNextUITutorialState;
		}

		return;
	}

	// 코루틴 해제
	private void ResetCoroutiner() {
		return;
	}

	// 튜토리얼 진행
	private IEnumerator ProcessTutorial(eUITutorialState _eUITutorialState) {

		// 무비 코루틴 처리
		yield return Coroutiner.StartCoroutine(PlayMovie_UITutorial(_eUITutorialState), m_CoroutinerTransform, StringUtils.Append(new string[] { "PlayMovie_", _eUITutorialState.ToString() }));

		if(null == m_MovieList[(int)_eUITutorialState]) {
			// 무비 실패하면 코루틴 끝.
			BaseManager<UITutorialManager>.Instance.TutorialPlayFlag = false;
			yield break;
		}

		// 무비가 끝난 시점을 체크(무비는 입력을 가지지 않음)
		while(false == m_MovieList[(int)_eUITutorialState].m_IsMovieEnd) {
			yield return null;
		}

		yield return Coroutiner.StartCoroutine(EndMovie_UITutorial(_eUITutorialState), m_CoroutinerTransform, StringUtils.Append(new string[] { "EndMovie_", _eUITutorialState.ToString() }));

		BaseManager<UITutorialManager>.Instance.SavePlayingTutorial( _eUITutorialState);
	}

	// 영상을 돌린다.
	private IEnumerator PlayMovie_UITutorial(eUITutorialState _eUITutorialState) {
		if(null == m_MovieList[(int)_eUITutorialState]) {
			yield break;
		}

		m_MovieList[(int)_eUITutorialState].gameObject.SetActive(true);
		m_MovieList[(int)_eUITutorialState].PlayMovie();

		yield return null;
		//스킵 버튼 보이게 처리
		if (null != m_SkipObject) m_SkipObject.SetActive(true);

		DebugCustom.Log("PlayMovie_UITutorial" + _eUITutorialState.ToString(), DebugColor.green);
	}

	// 영상 종료 처리
	private IEnumerator EndMovie_UITutorial(eUITutorialState _eUITutorialState) {
		if(null == m_MovieList[(int)_eUITutorialState]) {
			yield break;
		}

		DebugCustom.Log("EndMovie_UITutorial" + _eUITutorialState.ToString(), DebugColor.green);
	}

	// 해당 UI가 현재 UI 스택 최상단인지 확인
	private bool IsStackUI(eUIName _eUIName) {
		if(BaseManager<UIManager>.Instance.IsStackUIEmpty()) {
			return false;
		}

		stStackUI stackUI = BaseManager<UIManager>.Instance.PeekStackUI();	// 윗것을 꺼내고
		eUIName eCurUIName = stackUI.uiName;
		if(_eUIName != eCurUIName)	{
			return false;
		}

		return true;
	}

	// 튜토리얼 스킵 확인 창 열기
	public void OnClick_Skip() {
		BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(											
			BaseManager<StringTable>.Instance.GetString("STRING_TUTO_TOOLTIP"),					// 설명해주는 메세지박스 속의 제목
			BaseManager<StringTable>.Instance.GetString("STRING_TUTO_END_TOOLTIP"),				// 설명해주는 메세지박스 속의 내용
			this, "Skip_UITutorial", string.Empty, false);																			//함수의 정보 (이 스크립트에 Skip_UITutorial 이란 함수의 실행)
		return;
	}
	// 튜토리얼 스킵했을 경우
	public void Skip_UITutorial() {
		ResetCoroutiner();
		// 무비 스킵
		if(true == (bool)m_MovieList[(int)m_CurCoroutineState]) {
			m_MovieList[(int)m_CurCoroutineState].SkipMovie();
		}

		// 튜토리얼 매니저에 등록된 스킵 실행
		BaseManager<UITutorialManager>.Instance.Skip_UITutorial();
	}
	#endregion
}
