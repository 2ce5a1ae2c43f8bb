/*
 * Base class for one battle tutorial step. InitState gathers the characters named by the exception
 * keys, can release their stop and move locks, and tells the battle tutorial manager which state
 * started. UpdateState runs the per-frame hook only while the play flag is set. DestoryState
 * clears that flag, can release the locks again, and tells the manager the state ended.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseBattleTutorialTriggerState : CacheObject
{
	protected List<HaObject> m_listException = new List<HaObject>();

	protected bool m_bPlay;

	protected bool m_bEnd;

	[SerializeField]
	protected bool m_bUnLockOnInit;

	[SerializeField]
	private bool m_bUnlockOnExit;

	protected bool m_bStart;

	[Header("Start At Idle Exception")]
	[SerializeField]
	private List<string> m_listExceptionCharacterKey;

	public virtual eBattleTutorialStateType GetState()
	{
		return eBattleTutorialStateType.E_BATTLE_TUTORIAL_NONE;
	}

	public virtual void InitState()
	{
		m_bPlay = true;
		m_bEnd = false;
		m_listException.Clear();
		m_bStart = true;
		if (m_listExceptionCharacterKey != null)
		{
			for (int i = 0; i < m_listExceptionCharacterKey.Count; i++)
			{
				// Keys with no tutorial character are skipped, so a missing key leaves the
				// exception list shorter instead of failing.
				BaseObject cheracter = BaseManager<HaObjectManager>.Instance.GetTutorialCheracter(m_listExceptionCharacterKey[i]);
				if (cheracter == null)
				{
					continue;
				}
				HaObject ho = cheracter.Parent as HaObject;
				// Two keys that resolve to the same parent object add it only once.
				if (!m_listException.Contains(ho))
				{
					m_listException.Add(ho);
				}
			}
		}
		if (m_bUnLockOnInit)
		{
			BaseManager<BattleTutorialManager>.Instance.AllCharacterStop(m_listException, false);
			BaseManager<BattleTutorialManager>.Instance.AllCharacterMoveLock(m_listException, false, true);
		}
		// GetState is virtual, so a subclass override decides which state type the manager is told
		// about; this base class reports NONE.
		BaseManager<BattleTutorialManager>.Instance.StartTutorialState(GetState());
	}

	public virtual void PrevUpdateState()
	{
	}

	public virtual bool UpdateState()
	{
		// After DestoryState clears m_bPlay, UpdateState returns false and PrevUpdateState is no
		// longer called.
		if (!m_bPlay)
		{
			return false;
		}
		PrevUpdateState();
		return true;
	}

	public virtual void DestoryState()
	{
		m_bPlay = false;
		m_bEnd = false;
		if (m_bUnlockOnExit)
		{
			BaseManager<BattleTutorialManager>.Instance.AllCharacterStop(m_listException, false);
			BaseManager<BattleTutorialManager>.Instance.AllCharacterMoveLock(m_listException, false, true);
		}
		BaseManager<BattleTutorialManager>.Instance.EndTutorialState();
	}

	public bool EndCheck()
	{
		return m_bEnd;
	}

	public bool IsPlay()
	{
		return m_bPlay;
	}
}
