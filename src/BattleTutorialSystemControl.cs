using UnityEngine;

/// <summary>
/// A tutorial step that switches one system mode on its first update and, when m_bAotuRestore is
/// set, restores the previous values once m_fLifeTime has elapsed.
/// </summary>
public class BattleTutorialSystemControl : BaseBattleTutorialTriggerState
{
	/// <summary>
	/// 튜토리얼에서 조작할수 있는 시스템의 타입을 나타낸다.
	/// </summary>
	public enum eBattleTutotialSystemType
	{
		/// <summary>
		/// 무적 모드 설정 - 일정시간 절대 무적 실행시 활용
		/// </summary>
		INVINCIBILITY_MODE,

		/// <summary>
		/// 일정시간 메인 캐릭터 스킬 시전을 잠근다. (key박)
		/// </summary>
		MAIN_CHARACTER_SKILL_LOCK,

		/// <summary>
		/// 일정시간 동료들의 스킬 시전을 잡근다.
		/// </summary>
		MASTER_SKILL_LOCK,

		/// <summary>
		/// 일정시간 몬스터들의 스킬시전을 잠근다.
		/// </summary>
		MONSTER_SKILL_LOCK,

		/// <summary>
		/// 모든 캐릭터의 스킬을 잠근다.
		/// </summary>
		ALL_CHARACTER_SKILL_LOCK,

		/// <summary>
		/// BubbleCount를 강제로 증가 시킨다.
		/// </summary>
		ADD_BUBBLE_COUNT,
	}

	/// <summary>
	/// 클래스에 등록되어 있는 eBattleTutotialSystemType 값을 참조한다.
	/// </summary>
	[SerializeField]
	eBattleTutotialSystemType m_eTutorialSystem = eBattleTutotialSystemType.INVINCIBILITY_MODE;

	/// <summary>
	/// 강제로 증가시킬 BubbleCount
	/// </summary>
	[SerializeField]
	int m_nBubbleCount = 0;

	/// <summary>
	/// 모드 변경 유지 시간이 경과 했을때 true이면 이전 상태로 회복한다.
	/// </summary>
	[SerializeField]
	bool m_bAotuRestore = false;
	/// <summary>
	/// 모드 유지 시간, 이 시간이 되면 m_bAotuRestore에 true가 설정되어 있을경우 이전 상태로 회복한다.
	/// </summary>
	[SerializeField]
	float m_fLifeTime = 0.0f;	

	// 시간의 흐름을 무시할지 여부. m_fElaspedTime 에 실제 시간의 흐름을 더하기 때문에
	// 모드에 따라 UnityEngine.Time.unscaledDeltaTime, UnityEngine.Time.smoothDeltaTime 을 설정해준다.
	[SerializeField]
	bool m_bIgnoreTimeScale = false;

	/// <summary>
	/// ModeOn에 따라 해당 Mode 동작 여부, false이면 잠금 true이면 커맨드
	/// </summary>
	[SerializeField]
	bool m_bModeOn = true;

	/// <summary>
	/// 모드가 켜진 시간
	/// </summary>
	float m_fElaspedTime = 0.0f;

	// 모드 변경 유지 시간이 경과 했을때 m_bAotuRestore가 true이면 이전 상태로 회복한다.
	// 이전 상태 보관
	bool m_bPrevMode = false;

	/// <summary>
	/// These hold the lock values captured in ModeChange, so RestoreMode can put back exactly what
	/// was there before.
	/// </summary>
	bool m_bPrevMainDragSkillLock = false;
	bool m_bPrevMainTouchLock = false;
	bool m_bPrevHavanaSkillLock = false;

	bool m_bPrevMasterDragSkillLock = false;
	bool m_bPrevMasterTouchLock = false;
	bool m_bPrevMasterAutoSkillLock = false;

	bool m_bPrevMonsterSkillLock = false;

	override public eBattleTutorialStateType GetState()
	{
		return eBattleTutorialStateType.E_BATTLE_TUTORIAL_SYSTEM_CONTROL;
	}

	override public void InitState()
	{
		base.InitState();

		// All previous-state fields are reset so that values from an earlier run never leak into
		// the restore.
		m_fElaspedTime = 0.0f;
		m_bPrevMode = false;

		m_bPrevMainDragSkillLock = false;
		m_bPrevMainTouchLock = false;
		m_bPrevHavanaSkillLock = false;

		m_bPrevMasterDragSkillLock = false;
		m_bPrevMasterTouchLock = false;
		m_bPrevMasterAutoSkillLock = false;

		m_bPrevMonsterSkillLock = false;
	}

	override public bool UpdateState()
	{
		// Mode에 적용되는 시간이 캐릭터 시간 정지 시간(?)에도 적용되게
		// 처리하려면 Time.smoothDeltaTime 이 아닌 Time.unscaledDeltaTime 을 사용해준다.
		// 이 방법을 모드 사용 시간의 적용 여부에 따라 선택적으로 사용할 수 있게된다.  
		
		// 첫프레임에 Mode의 활성화 또는 비활성화를 시킨다.
		if(m_bStart == true)
		{
			// The mode is changed only once, on the first frame. The clock starts counting on the
			// next frame.
			ModeChange();
			m_bStart = false;
			return true;
		}

		if (m_bIgnoreTimeScale)
		{
			// Unscaled time lets the step expire even while the time scale is zero, for example
			// while characters are paused.
			m_fElaspedTime += Time.unscaledDeltaTime;
		}
		else
		{
			m_fElaspedTime += Time.smoothDeltaTime;
		}

		// The comparison is strict, so with m_fLifeTime 0 the step ends on the first timed frame.
		if(m_fLifeTime < m_fElaspedTime)
		{
			// Once expired, m_bEnd and the restore are applied again on every later update until
			// the step is removed.
			m_bEnd = true;
			if(m_bAotuRestore == true)
				RestoreMode();
		}
		return true;
	}	

	/// <summary>
	/// 시스템 타입에 따라 모드를 변경한다.
	/// </summary>
	void ModeChange()
	{
		// Each case captures the current state before overwriting it. Reversing that order would
		// make the restore a no-op.
		switch (m_eTutorialSystem)
		{
		case eBattleTutotialSystemType.INVINCIBILITY_MODE:

			// 이전 상태 저장
			m_bPrevMode = BaseManager<BattleTutorialManager>.Instance.INVINCIBILITY_MODE;
			BaseManager<BattleTutorialManager>.Instance.INVINCIBILITY_MODE = m_bModeOn;
			break;
		case eBattleTutotialSystemType.MAIN_CHARACTER_SKILL_LOCK:

			// 이전 상태 저장
			m_bPrevMainDragSkillLock = BaseManager<BattleTutorialManager>.Instance.IsMainDragSkillLock();
			m_bPrevMainTouchLock = BaseManager<BattleTutorialManager>.Instance.IsMainTouchSkillLock();
			m_bPrevHavanaSkillLock = BaseManager<BattleTutorialManager>.Instance.IsHavanaSkillLock();
			BaseManager<BattleTutorialManager>.Instance.LockMainCharacterDragSkill(m_bModeOn);
			BaseManager<BattleTutorialManager>.Instance.LockMainCharacterTouchSkill(m_bModeOn);
			BaseManager<BattleTutorialManager>.Instance.LockHavanaSkill(m_bModeOn);
			break;
		case eBattleTutotialSystemType.MASTER_SKILL_LOCK:

			// 이전 상태 저장
			m_bPrevMasterDragSkillLock = BaseManager<BattleTutorialManager>.Instance.IsMasterDragSkillLock();
			m_bPrevMasterTouchLock = BaseManager<BattleTutorialManager>.Instance.IsMasterTouchSkillLock();
			m_bPrevMasterAutoSkillLock = BaseManager<BattleTutorialManager>.Instance.IsMasterAutoSkillLock();
			BaseManager<BattleTutorialManager>.Instance.LockMasterAutoSkill(m_bModeOn);
			BaseManager<BattleTutorialManager>.Instance.LockMasterDragSkill(m_bModeOn);
			BaseManager<BattleTutorialManager>.Instance.LockMasterTouchSkill(m_bModeOn);
			break;
		case eBattleTutotialSystemType.MONSTER_SKILL_LOCK:

			// 이전 상태 저장
			m_bPrevMonsterSkillLock = BaseManager<BattleTutorialManager>.Instance.IsMonsterSkillLock();
			BaseManager<BattleTutorialManager>.Instance.LockMonsterSkill(m_bModeOn);
			break;
		case eBattleTutotialSystemType.ALL_CHARACTER_SKILL_LOCK:

			// 이전 상태 저장
			m_bPrevMainDragSkillLock = BaseManager<BattleTutorialManager>.Instance.IsMainDragSkillLock();
			m_bPrevMainTouchLock = BaseManager<BattleTutorialManager>.Instance.IsMainTouchSkillLock();
			m_bPrevHavanaSkillLock = BaseManager<BattleTutorialManager>.Instance.IsHavanaSkillLock();
			m_bPrevMasterDragSkillLock = BaseManager<BattleTutorialManager>.Instance.IsMasterDragSkillLock();
			m_bPrevMasterTouchLock = BaseManager<BattleTutorialManager>.Instance.IsMasterTouchSkillLock();
			m_bPrevMasterAutoSkillLock = BaseManager<BattleTutorialManager>.Instance.IsMasterAutoSkillLock();
			m_bPrevMonsterSkillLock = BaseManager<BattleTutorialManager>.Instance.IsMonsterSkillLock();

			// 상태 변경
			BaseManager<BattleTutorialManager>.Instance.LockMainCharacterDragSkill(m_bModeOn);
			BaseManager<BattleTutorialManager>.Instance.LockMainCharacterTouchSkill(m_bModeOn);
			BaseManager<BattleTutorialManager>.Instance.LockHavanaSkill(m_bModeOn);
			BaseManager<BattleTutorialManager>.Instance.LockMasterAutoSkill(m_bModeOn);
			BaseManager<BattleTutorialManager>.Instance.LockMasterDragSkill(m_bModeOn);
			BaseManager<BattleTutorialManager>.Instance.LockMasterTouchSkill(m_bModeOn);
			BaseManager<BattleTutorialManager>.Instance.LockMonsterSkill(m_bModeOn);
			break;
		// ADD_BUBBLE_COUNT has no previous state, so RestoreMode does nothing for it.
		case eBattleTutotialSystemType.ADD_BUBBLE_COUNT:
            HaObject character = BaseManager<CharacterManager>.Instance.MainCharacter;
            // When there is no main character, the bubble count is left unchanged.
            if (character == null)
                break;

            BaseSwapCharacter swap = BaseManager<SwapCharacterManager>.Instance.GetSwapCharacter(character.OBJECT_DATA);
            if (swap != null)
            {
                swap.IncreaseBubbleCount(m_nBubbleCount, false);
            }
			break;
		}
	}

	/// <summary>
	/// 조작한 ModeChange를 RestoreMode 이전 상태로 되돌린다.
	/// </summary>
	void RestoreMode()
	{
		// Only the fields captured for the same system type are written back.
		switch (m_eTutorialSystem)
		{
		case eBattleTutotialSystemType.INVINCIBILITY_MODE:
			BaseManager<BattleTutorialManager>.Instance.INVINCIBILITY_MODE = m_bPrevMode;
			break;
		case eBattleTutotialSystemType.MAIN_CHARACTER_SKILL_LOCK:
			BaseManager<BattleTutorialManager>.Instance.LockMainCharacterDragSkill(m_bPrevMainDragSkillLock);
			BaseManager<BattleTutorialManager>.Instance.LockMainCharacterTouchSkill(m_bPrevMainTouchLock);
			BaseManager<BattleTutorialManager>.Instance.LockHavanaSkill(m_bPrevHavanaSkillLock);
			break;
		case eBattleTutotialSystemType.MASTER_SKILL_LOCK:
			BaseManager<BattleTutorialManager>.Instance.LockMasterAutoSkill(m_bPrevMasterAutoSkillLock);
			BaseManager<BattleTutorialManager>.Instance.LockMasterDragSkill(m_bPrevMasterDragSkillLock);
			BaseManager<BattleTutorialManager>.Instance.LockMasterTouchSkill(m_bPrevMasterTouchLock);
			break;
		case eBattleTutotialSystemType.MONSTER_SKILL_LOCK:
			BaseManager<BattleTutorialManager>.Instance.LockMonsterSkill(m_bPrevMonsterSkillLock);
			break;
		case eBattleTutotialSystemType.ALL_CHARACTER_SKILL_LOCK:
			BaseManager<BattleTutorialManager>.Instance.LockMainCharacterDragSkill(m_bPrevMainDragSkillLock);
			BaseManager<BattleTutorialManager>.Instance.LockMainCharacterTouchSkill(m_bPrevMainTouchLock);
			BaseManager<BattleTutorialManager>.Instance.LockHavanaSkill(m_bPrevHavanaSkillLock);
			BaseManager<BattleTutorialManager>.Instance.LockMasterAutoSkill(m_bPrevMasterAutoSkillLock);
			BaseManager<BattleTutorialManager>.Instance.LockMasterDragSkill(m_bPrevMasterDragSkillLock);
			BaseManager<BattleTutorialManager>.Instance.LockMasterTouchSkill(m_bPrevMasterTouchLock);
			BaseManager<BattleTutorialManager>.Instance.LockMonsterSkill(m_bPrevMonsterSkillLock);
			break;
		}
	}
}
