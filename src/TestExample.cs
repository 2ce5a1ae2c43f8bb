using System.Collections;
using System.Collections.Generic;
using uZone;
using UnityEngine;
using uLobby;

public class TestExample : TestCase
{
	private bool m_stop = false;
	private bool m_workFinished = false;
	private float m_startTime;

	int CoroutineCount = 100;
	Dictionary<int, Coroutine> m_coroutineDic = new Dictionary<int, Coroutine>();

	bool onceFlag;

	protected override void WorkOnEnable()
	{
		
	}

	/// <summary>
	/// Starts 100 coroutines that wait 10 seconds each. After they all finish, a new batch starts
	/// until the test is disabled.
	/// </summary>
	protected override bool WorkUpdate()
	{
		float elapsedTime = Time.time - m_startTime;

		// Disable이 되면, Result 결과를 작성해 넘긴다.
		if (m_stop == true)
		{
			Result = TestResult.Succeed;
			return true;
		}

		// 종료상태가 아니면 일을 하도록 한다.
		if (m_workFinished == false && m_coroutineDic.Count == 0)
		{
			m_startTime = Time.time;

			for (int i = 1; i <= CoroutineCount; i++)
			{
				m_coroutineDic.Add(i, StartCoroutine(JsonTypeQuery(i)));
			}
		}

		if (onceFlag == false && m_workFinished == true)
		{
			onceFlag = true;
		}

		return false;
	}

	IEnumerator StopManager()
	{
		yield return null;
		m_stop = true;
	}

	protected override void WorkDisable()
	{
		// Update no longer runs once disabled, and a coroutine cannot start on an inactive object,
		// so the stop is taken and the result written here at once.
		m_stop = true;
		if (WorkUpdate() == true)
			m_testState = TestState.Done;
	}

	private IEnumerator JsonTypeQuery(int id)
	{
		yield return new WaitForSeconds(10f);

		// Once the last coroutine is removed, the batch is marked finished.
		m_coroutineDic.Remove(id);
		if (m_coroutineDic.Count == 0)
			m_workFinished = true;
	}
}
