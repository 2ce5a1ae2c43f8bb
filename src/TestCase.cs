/*
 * Base component for tests driven by a state field. StartTest sets Doing; Update then calls
 * WorkUpdate each frame until it returns true, which sets Done. Result reads NotFinished until
 * Done. Subclasses override the Work hooks.
 */
using uZone;
using UnityEngine;

public class TestCase : MonoBehaviour
{
	private bool m_bEnabled = false;

	protected TestState m_testState;
	private TestResult m_result;
	public TestResult Result
	{
		get
		{
			if (isDone == false)
				return TestResult.NotFinished;
			else
				return m_result;
		}

		set
		{
			m_result = value;
		}
	}

	public bool isDone
	{
		get
		{
			return (TestState.Done == m_testState);
		}
	}

	public string GetName()
	{
		return GetType().Name;
	}

	public void StartTest()
	{
		m_testState = TestState.Doing;
	}

	void OnEnable()
	{
		// The first enable is skipped; WorkOnEnable runs only on later re-enables.
		if (m_bEnabled == false)
		{
			m_bEnabled = true;
				return;
		}

		WorkOnEnable();
	}

	void Update()
	{
		if (m_testState == TestState.Doing && WorkUpdate() == true)
		{
			m_testState = TestState.Done;
		}
	}

	void OnDisable()
	{
		// WorkDisable runs only once the state has left NotStarted.
		if (m_testState != TestState.NotStarted)
			WorkDisable();
	}

	protected virtual void WorkOnEnable()
	{

	}

	protected virtual bool WorkUpdate()
	{
		return true;
	}

	protected virtual void WorkDisable()
	{

	}

	public virtual void OnWorkingForFiveSeconds()
	{

	}
}
