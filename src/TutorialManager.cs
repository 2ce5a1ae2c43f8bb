using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the current tutorial once per frame and dispatches on the state it returns.
/// </summary>
public class TutorialManager : BaseManager<TutorialManager>
{
	delegate void ResultAction();

	private BaseTutorial m_CurrentTutorial;
	private List<BaseTutorial> m_listTutorial = new List<BaseTutorial>();
	/// <summary>
	/// There is one slot per eTutorialStateType, indexed by its int value, so the enum must stay
	/// within 0 to 4.
	/// </summary>
	private ResultAction[] m_TutorialStateAction = new ResultAction[5];

	public TutorialManager()
	{
	}

	public override void Init()
	{
		base.Init();

		// The loaded file is not kept: the JSONDataStruct is discarded after loading.
		_LoadJsonToFile("template");

		// 상태별 함수 매칭
		m_TutorialStateAction[(int)eTutorialStateType.E_TUTORIAL_NONE]					= null;
		m_TutorialStateAction[(int)eTutorialStateType.E_TUTORIAL_WAIT]					= new ResultAction(_UpdateWait);
		m_TutorialStateAction[(int)eTutorialStateType.E_TUTORIAL_PLAY]					= new ResultAction(_UpdatePlay);
		m_TutorialStateAction[(int)eTutorialStateType.E_TUTORIAL_NEXT_TUTORIAL_PLAY]	= new ResultAction(_UpdateNextTutorialPlay);
		m_TutorialStateAction[(int)eTutorialStateType.E_TUTORIAL_END]					= new ResultAction(_UpdateEnd);
	}

	/// <summary>
	///  Json Configfile Load
	/// </summary>
	private void _LoadJsonToFile(string strFileName)
	{
		if (string.IsNullOrEmpty(strFileName) == true)
			return;

		JSONDataStruct LoadConfigFile = new JSONDataStruct();
		if (LoadConfigFile.LoadJSONFile(strFileName) == false)
			return;
	}

	private void Update()
	{
		// 튜토리얼이 Setting 되어 있지 않을시 return.
		if (m_CurrentTutorial == null)
			return;
		
		eTutorialStateType state = m_CurrentTutorial.UpdateTutorial();

		// ResultAction 실행.
		if (m_TutorialStateAction[(int)state] != null)
		{
			m_TutorialStateAction[(int)state]();

		}
	}

	/// <summary>
	/// 튜토리얼 Skip ~
	/// </summary>
	public void Skip()
	{
		// 튜토리얼이 Setting 되어 있지 않을시 Skip Return.
		if (m_CurrentTutorial == null)
			return;
	}

	// 대기중 일시 - 임시
	private void _UpdateWait()
	{

	}

	// 튜토리얼 진행중 일시 - 임시
	private void _UpdatePlay()
	{

	}

	// 튜토리얼 진행중 으로
	private void _UpdateNextTutorialPlay()
	{
		// This advances to the next tutorial. A null NEXT_TUTORIAL stops all updates.
		m_CurrentTutorial = m_CurrentTutorial.NEXT_TUTORIAL;
	}

	// 튜토리얼 종료 일시
	private void _UpdateEnd()
	{
		m_CurrentTutorial = null;
	}
	
	// 튜토리얼 최초 조건을 체크
	public bool TutorialStartCondirionCheck()
	{
		return false;
	}
}
