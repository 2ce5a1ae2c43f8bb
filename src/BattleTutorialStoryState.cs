using UnityEngine;

/// <summary>
/// A tutorial trigger step that can also act as a story step. It ends as soon as the base trigger
/// condition passes.
/// </summary>
public class BattleTutorialStoryState : BaseBattleTutorialTriggerState
{
	[SerializeField]
	GameObject m_StroyObject = null;
	[SerializeField]
	bool m_StartAtLock = false;

	override public eBattleTutorialStateType GetState()
	{
		return eBattleTutorialStateType.E_BATTLE_TUTORIAL_STORY;
	}

	override public void InitState()
	{

		// 잠근 상태로 시작시 trigger init 전에 여기서 초기화해야 한다.
		//-----------------------------
		if(m_StartAtLock == true)
			m_bUnLockOnInit = false;
		//-----------------------------

		base.InitState();

		/// Tigger State가 아닌 StoryState로 활용할 경우에 설정 입니다.
		if (m_StartAtLock == true)
		{
			// Every character except those in m_listException is stopped and then move-locked.
			BaseManager<BattleTutorialManager>.Instance.AllCharacterStop(m_listException);
			BaseManager<BattleTutorialManager>.Instance.AllCharacterMoveLock(m_listException);
		}
	}

	override public bool UpdateState()
	{
		bool bCheck = base.UpdateState();
		if (bCheck == false)
			return false;
		// true인 상태에서 스토리를 띄울 준비를 한다.
		m_bEnd = true;
		return true;
	}

	override public void DestoryState()
	{
		base.DestoryState();
	}

	void OnDrawGizmos()
	{
		// The editor setting is kept consistent so that m_StartAtLock always implies no unlock on
		// init.
		if (m_StartAtLock)
			m_bUnLockOnInit = false;
	}
}
