/*
 * Tutorial steps that each subclass BaseBattleTutorialTriggerState and are driven through
 * InitState, repeated UpdateState calls and DestoryState. Each one sets m_bEnd once its goal is
 * reached. They steer the BattleTutorialManager singleton: its lock flags and exception lists
 * decide who may move or use which skill, RegistCharacterStatus adds a (character, AI status)
 * entry whose completion flag RecordAI later sets, and RegistCharacterTarget maps an owner's skill
 * index to a forced target. Most UpdateState overrides do their one-time setup while the inherited
 * m_bStart is true, clear it, and afterwards only poll the manager for completion. The inherited
 * m_listException names the objects spared from global stops and locks.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 캐릭터 이동
/// </summary>
public class BattleTutorialCharacterMoveState : BaseBattleTutorialTriggerState
{
	/// <summary>
	/// Counts the RegistCharacterStatus calls made by this state; completion is only polled after
	/// at least one.
	/// </summary>
	[SerializeField]
	private int				m_nRegistCharacter = 0;

	public override eBattleTutorialStateType GetState()
	{
		return eBattleTutorialStateType.E_BATTLE_TUTORIAL_CHARACTER_MOVE;
	}

	public override void InitState()
	{
		base.InitState();
	}

	public override bool UpdateState()
	{
		// On the first update, unless m_bUnLockOnInit is set, this frees movement and re-enables
		// colliders for everything outside m_listException, then falls through to register the
		// main character.
		if (m_bStart == true)
		{
			if(m_bUnLockOnInit == false)
				BaseManager<BattleTutorialManager>.Instance.AllCharacterMoveLock(m_listException, false, true);

			m_bStart = false;
			m_nRegistCharacter = 0;
		}
		else
		{
			// Later updates return here, before the registration below, so the main character is
			// registered once. The state ends only when RegistCharacterAllAIComplate finds every
			// entry in the manager list marked by RecordAI, not just this one.
			if (m_bUnLockOnInit == false)
			{
				if (m_nRegistCharacter > 0)
				{
					if (BattleTutorialManager.Instance.RegistCharacterAllAIComplate() == true)
					{
						m_bEnd = true;
					}
				}

				return true;
			}
		}


		BaseManager<BattleTutorialManager>.Instance.RegistCharacterStatus(BaseManager<CharacterManager>.Instance.MainCharacter.OBJECT_DATA, eAIStatus.E_AI_STATUS_MOVE);
		m_nRegistCharacter++;

		// With m_bUnLockOnInit the state ends in the same update that registers the move, without
		// waiting for the AI to report it.
		if (m_bUnLockOnInit == true)
			m_bEnd = true;

		return true;
	}

	public override void DestoryState()
	{
		base.DestoryState();
	}
}

/// <summary>
/// 적공격
/// </summary>
public class BattleTutorialEnemyAttackState : BaseBattleTutorialTriggerState
{
	/// <summary>
	/// When true, InitState halts everyone outside m_listException: AllCharacterStop clears any
	/// drawn path, forces idle for an infinite duration, disables auto enemy search and removes
	/// targets.
	/// </summary>
	[SerializeField]
	private bool m_bEnemyAllStop = false;

	public override eBattleTutorialStateType GetState()
	{
		return eBattleTutorialStateType.E_BATTLE_TUTORIAL_ENEMY_ATK;
	}

	public override void InitState()
	{
		base.InitState();

		if (m_bEnemyAllStop == true)
		{
			BaseManager<BattleTutorialManager>.Instance.AllCharacterStop(m_listException, m_bEnemyAllStop);
		}
	}

	public override bool UpdateState()
	{
		bool bContinue = base.UpdateState();
		if (bContinue == false)
		{
			return false;
		}

		// Once the main character reports its tutorial attack, every character (null exception
		// list) has its forced state restored and auto enemy search re-enabled before the state
		// ends.
		if (BaseManager<CharacterManager>.Instance.MainCharacter.IsTutorialAttact() == true)
		{
			BaseManager<BattleTutorialManager>.Instance.AllCharacterStop(null, false);
			m_bEnd = true;
		}

		return true;
	}

	public override void DestoryState()
	{
		base.DestoryState();
	}
}

/// <summary>
/// 메인 케릭터 일반 스킬 사용
/// </summary>
public class BattleTutorialMainSkillControlState : BaseBattleTutorialTriggerState
{
	/// <summary>
	/// Picks which main-character skill inputs InitState unlocks. E_TYPE_NONE leaves the manager's
	/// touch and drag locks as they were, and StartBattleTutorial sets both to locked.
	/// </summary>
	[System.Serializable]
	public enum eMainSkillControlType
	{
		E_TYPE_NONE = -1,
		E_TYPE_TOUCH_OPEN = 0,
		E_TYPE_ALL_OPEN = 1,
	}


	/// <summary>
	/// Key of the character whose SKILL completion ends this state and whose parent object is
	/// exempted from the stop.
	/// </summary>
	[SerializeField]
	private		string						m_CharacterTutorialKey = string.Empty;	//타겟 키

	[SerializeField]
	private		List<stTutorialSkillControlData>	m_listSkillControlData; //스킬을 순차적으로 사용할때 타겟을 지정해줄 리스트

	[SerializeField]
	private		eMainSkillControlType		m_eControlType = eMainSkillControlType.E_TYPE_NONE;

	private		GameCharacter				m_SelectMaster;
	

	public override eBattleTutorialStateType GetState()
	{
		return eBattleTutorialStateType.E_BATTLE_TUTORIAL_MAIN_SKILL_CONTROL;
	}

	public override void InitState()
	{
		base.InitState();

		// Stops every character first; each listed target is then released on its own below.
		if (m_bUnLockOnInit == false)
			BaseManager<BattleTutorialManager>.Instance.AllCharacterStop(null, true);

		//케릭터 등록
		for (int i = 0; i < m_listSkillControlData.Count; i ++)
		{
			// For each entry whose target is found, this restores its parent's forced state,
			// unlocks its movement, turns auto enemy search on, registers it for SKILL completion
			// and maps the main character's nSkillIndex to it. Entries with no match are skipped.
			GameCharacter target = BaseManager<HaObjectManager>.Instance.GetTutorialCheracter(m_listSkillControlData[i].TargetTutorialKey) as GameCharacter;

			if (target == null)
				continue;
			
			HaObject parentObject = target.Parent as HaObject;


			//특정 스킬 선택하여 튜토이얼 할때 해당 캐릭터 만이 그 스킬을 사용할 가능성이 있어서 이것에 대한 체크 필요
			BaseManager<HaObjectManager>.Instance.SetRestoreForceState(parentObject);
			BaseManager<HaObjectManager>.Instance.SetMoveLock(parentObject, false);

			//AI 검색 모드 모두 변경
			stGetCustomData data = new stGetCustomData();
			data.Temp_Bool1		 = true;
			BaseObject.ThrowObject(parentObject, eThrowEventType.E_THROW_EVENT_TYPE_AUTO_ENEMY_SEARCH_MODE, data);

			BaseManager<BattleTutorialManager>.Instance.RegistCharacterStatus(target, eAIStatus.E_AI_STATUS_SKILL);

			//타겟의 스킬 등록
			BaseManager<BattleTutorialManager>.Instance.RegistCharacterTarget(BaseManager<CharacterManager>.Instance.MainCharacter.OBJECT_DATA, target, m_listSkillControlData[i].nSkillIndex);
		}

		//잠글 캐릭의 예외 처리
		m_SelectMaster = BaseManager<HaObjectManager>.Instance.GetTutorialCheracter(m_CharacterTutorialKey) as GameCharacter;
		if (m_SelectMaster != null)
		{
			m_listException.Add(m_SelectMaster.Parent as HaObject);
		}

		//AI, 인터렉션 등록을 잠궈주겠끔하기 위해서 추가
		List<GameCharacter> listEx = new List<GameCharacter>();
		listEx.Add(m_SelectMaster);

		// Empties the manager's master and monster exception lists so ones left by an earlier
		// state no longer apply.
		BaseManager<BattleTutorialManager>.Instance.ExcptionCharacterClear();

		switch (m_eControlType)
		{
			case eMainSkillControlType.E_TYPE_NONE:
				break;
			case eMainSkillControlType.E_TYPE_TOUCH_OPEN:
				BaseManager<BattleTutorialManager>.Instance.LockMainCharacterTouchSkill(false);
				BaseManager<BattleTutorialManager>.Instance.LockMainCharacterDragSkill(true);
				break;
			case eMainSkillControlType.E_TYPE_ALL_OPEN:
				BaseManager<BattleTutorialManager>.Instance.LockMainCharacterTouchSkill(false);
				BaseManager<BattleTutorialManager>.Instance.LockMainCharacterDragSkill(false);
				break;
		}

	}

	public override bool UpdateState()
	{
		bool bContinue = base.UpdateState();
		if (bContinue == false)
		{
			return false;
		}

		// RegistCharacterAIComplate returns false when no entry matches. This therefore waits
		// until m_SelectMaster has been registered with SKILL status and RecordAI has marked it;
		// then movement and colliders are freed for all.
		if (BaseManager<BattleTutorialManager>.Instance.RegistCharacterAIComplate(m_SelectMaster, eAIStatus.E_AI_STATUS_SKILL) == true)
		{
			if (m_bUnLockOnInit == false)
				BaseManager<BattleTutorialManager>.Instance.AllCharacterMoveLock(null, false, true);

			m_bEnd = true;
		}

		return true;
	}

	public override void DestoryState()
	{
		base.DestoryState();
	}
}


/// <summary>
/// 마스터 캐릭터 스킬 사용
/// </summary>
public class BattleTutorialMasterSkillControlState : BaseBattleTutorialTriggerState
{
	[SerializeField]
	private		string						m_MasterTutorialKey = string.Empty;		//마스터 키

	[SerializeField]
	private		eTutorialMasterSkillControlType	m_eControlType;					//스킬 오픈시 형식

	[SerializeField]
	private		List<stTutorialSkillControlData>	m_listSkillControlData;	    //스킬을 순차적으로 사용할때 타겟을 지정해줄 리스트

	/// <summary>
	/// Set only for AUTO_SKILL_OPEN and SOCIAL_TOUCH, and sent as Temp_Bool1 of the search-mode
	/// event on the first update.
	/// </summary>
	private		bool						m_bAutoSerchEnemy = false;				//AI 자동 검색 여부
	private		GameCharacter				m_SelectMaster;							//선택된 마스터


	/// <summary>
	/// Holds only m_SelectMaster and is handed to the manager's Lock calls, so the master reads as
	/// unlocked while the flag stays set for others. For example, with AUTO_SKILL_OPEN,
	/// IsMasterAutoSkillLock(master) is false but IsMasterAutoSkillLock(other) is true.
	/// </summary>
	private		List<GameCharacter>			m_listExcptionGamecharacter = new List<GameCharacter>();	//예외 케릭터 보관

	public override eBattleTutorialStateType GetState()
	{
		return eBattleTutorialStateType.E_BATTLE_TUTORIAL_MASTER_SKILL_CONTROL;
	}

	public override void InitState()
	{
		// Both exception lists are cleared so entries added by an earlier run of this state do not
		// carry over.
		m_listExcptionGamecharacter.Clear();
		m_listException.Clear();

		base.InitState();

		if(m_bUnLockOnInit == false)
			BaseManager<BattleTutorialManager>.Instance.AllCharacterStop(null, true);

		//AI 자동 서치 설정 여부
		m_bAutoSerchEnemy = false;




		HaObject mainChracter = BaseManager<CharacterManager>.Instance.MainCharacter;

		//마스터 케릭
		m_SelectMaster = BaseManager<HaObjectManager>.Instance.GetTutorialCheracter(m_MasterTutorialKey) as GameCharacter;

		//케릭터 등록
		if (m_listSkillControlData != null)
		{
			for (int i = 0; i < m_listSkillControlData.Count; i ++)
			{
				// Entries with an empty key or skill index 0 are skipped, so index 0 is never
				// mapped. RegistCharacterTarget also ignores a null m_SelectMaster.
				if (string.IsNullOrEmpty(m_listSkillControlData[i].TargetTutorialKey) == true || m_listSkillControlData[i].nSkillIndex == 0)
					continue;

				GameCharacter target = BaseManager<HaObjectManager>.Instance.GetTutorialCheracter(m_listSkillControlData[i].TargetTutorialKey) as GameCharacter;

				if (target == null)
					continue;

				BaseManager<BattleTutorialManager>.Instance.RegistCharacterTarget(m_SelectMaster, target, m_listSkillControlData[i].nSkillIndex);
			}
		}

		//스킬을 보일 캐릭터에만 예외 처리
		if (m_SelectMaster != null)
			m_listException.Add(m_SelectMaster.Parent as HaObject);

		//AI, 인터렉션 등록을 잠궈주겠끔하기 위해서 추가
		m_listExcptionGamecharacter.Add(m_SelectMaster);

		// This must come before the switch, because the Lock calls below append the master to the
		// same manager lists that this empties.
		BaseManager<BattleTutorialManager>.Instance.ExcptionCharacterClear();
		switch (m_eControlType)
		{ 
			case eTutorialMasterSkillControlType.E_TYPE_NONE:
				break;
			// All three master skill inputs are locked, but the master stays exempt from the auto
			// lock, so only its automatic skill use runs.
			case eTutorialMasterSkillControlType.E_TYPE_AUTO_SKILL_OPEN:
				BaseManager<BattleTutorialManager>.Instance.LockMasterAutoSkill(true, m_listExcptionGamecharacter);
				BaseManager<BattleTutorialManager>.Instance.LockMasterTouchSkill(true);
				BaseManager<BattleTutorialManager>.Instance.LockMasterDragSkill(true);
				m_bAutoSerchEnemy = true; //자동 검색이 됨으로 해당 상황을 추가해줌
				break;
			case eTutorialMasterSkillControlType.E_TYPE_SOCIAL_TOUCH:
				BaseManager<BattleTutorialManager>.Instance.LockMasterAutoSkill(true);
				BaseManager<BattleTutorialManager>.Instance.LockMasterTouchSkill(false, m_listExcptionGamecharacter);
				BaseManager<BattleTutorialManager>.Instance.LockMasterDragSkill(true);
				m_bAutoSerchEnemy = true; //자동 검색이 됨으로 해당 상황을 추가해줌
				break;
			// Drag is opened while auto and touch stay locked. m_bAutoSerchEnemy stays false, so
			// the master's auto search is switched off on the first update.
			case eTutorialMasterSkillControlType.E_TYPE_SOCIAL_DRAG:
				BaseManager<BattleTutorialManager>.Instance.LockMasterAutoSkill(true);
				BaseManager<BattleTutorialManager>.Instance.LockMasterTouchSkill(true);
				BaseManager<BattleTutorialManager>.Instance.LockMasterDragSkill(false, m_listExcptionGamecharacter);
				break;
		}
	}

	public override bool UpdateState()
	{
		bool bContinue = base.UpdateState();
		if (bContinue == false)
		{
			return false;
		}

		// A missing master ends the state at once; once it has ended, later updates return before
		// touching m_SelectMaster.
		if (m_SelectMaster == null)
		{
			m_bEnd = true;
		}

		if (m_bEnd == true)
			return true;

		// The master is freed and registered here. Everything outside m_listException, which holds
		// the master's parent, is then move-locked with its colliders left as they are.
		if (m_bStart == true)
		{
			HaObject go = m_SelectMaster.Parent as HaObject;
			BaseManager<HaObjectManager>.Instance.SetRestoreForceState(go);
			BaseManager<HaObjectManager>.Instance.SetMoveLock(go, false);

			//AI 검색 모드 모두 변경
			stGetCustomData data	= new stGetCustomData();
			data.Temp_Bool1			= m_bAutoSerchEnemy;
			HaObject.ThrowObject(go, eThrowEventType.E_THROW_EVENT_TYPE_AUTO_ENEMY_SEARCH_MODE, data);

			BaseManager<BattleTutorialManager>.Instance.RegistCharacterStatus(m_SelectMaster, eAIStatus.E_AI_STATUS_SKILL);

			BaseManager<BattleTutorialManager>.Instance.AllCharacterMoveLock(m_listException, true, false);
			m_bStart = false;
		}
		
		if (BaseManager<BattleTutorialManager>.Instance.RegistCharacterAIComplate(m_SelectMaster, eAIStatus.E_AI_STATUS_SKILL) == true)
		{
			m_bEnd = true;
		}

		return true;
	}

	public override void DestoryState()
	{
		// Drops the master's skill-to-target map so that GetTargetCharacter returns null for it
		// afterwards.
		if (m_SelectMaster != null)
		{
			BaseManager<BattleTutorialManager>.Instance.RemoveCharacterTarget(m_SelectMaster);
		}

		// Only AUTO_SKILL_OPEN releases a lock on exit, and only when m_bUnLockOnInit is set. The
		// other types leave the manager flags as InitState set them.
		if (m_bUnLockOnInit == true)
		{
			switch (m_eControlType)
			{
				case eTutorialMasterSkillControlType.E_TYPE_NONE:
					break;
				case eTutorialMasterSkillControlType.E_TYPE_AUTO_SKILL_OPEN:
					BaseManager<BattleTutorialManager>.Instance.LockMasterAutoSkill(false);
					break;
				case eTutorialMasterSkillControlType.E_TYPE_SOCIAL_TOUCH:
				case eTutorialMasterSkillControlType.E_TYPE_SOCIAL_DRAG:
					break;
			}
		}
		
		base.DestoryState();
	}
}



/// <summary>
/// 아바타 제어
/// </summary>
public class BattleTutorialHavanaControlState : BaseBattleTutorialTriggerState
{
	
}


/// <summary>
/// 몬스터 제어
/// </summary>
public class BattleTutorialMonsterControlState : BaseBattleTutorialTriggerState
{
	[SerializeField]
	private eBattleTutorialMonsterControlType   m_ControlType;	

	public override eBattleTutorialStateType GetState()
	{
		return eBattleTutorialStateType.E_BATTLE_TUTORIAL_MONSTER_CONTROL;
	}

	public override void InitState()
	{
		base.InitState();
	}

	public override bool UpdateState()
	{
		// Runs once: every enemy of the main character whose parent is not in m_listException is
		// set to the DIE state, and the state ends in that same update. Unlike the skill states,
		// it does not consult base.UpdateState.
		if (m_bStart == true)
		{
			List<GameCharacter> listCharacter = BaseManager<CharacterManager>.Instance.GetlistEnemyCharacter(BaseManager<CharacterManager>.Instance.MainCharacter.OBJECT_DATA);
			if (listCharacter != null && listCharacter.Count != 0)
			{
				for (int i = 0; i < listCharacter.Count; i++)
				{
					if (m_listException.Contains(listCharacter[i].Parent as HaObject))
						continue;

					if (listCharacter[i] != null && listCharacter[i].Parent != null)
					{
						listCharacter[i].Parent.SetState(eBaseObjectState.E_OBJECT_STATE_DIE);
					}
				}
			}


			m_bEnd = true;
		}


		return true;
	}

}

/// <summary>
/// 몬스터 스킬 제어
/// </summary>
public class BattleTutorialMonsterSkillControl : BaseBattleTutorialTriggerState
{
	/// <summary>
	/// When true, the main character joins m_listException on the first update and is spared the
	/// stop and the move lock.
	/// </summary>
	[SerializeField]
	private		bool	m_bExceptionMainCharacter;
	[SerializeField]
	private		bool	m_bSkillSelect = false;		//튜토리얼 스킬 셀렉트
	/// <summary>
	/// m_bSkillSelect and this index are forwarded to SelectMonsterSkillIndex, after which
	/// GetSelectMonsterSkillIndex returns this value.
	/// </summary>
	[SerializeField]
	private		int		m_nSkillIndex  = 0;			//튜토리얼 스킬 인덱스
	[SerializeField]
	private		string	m_MonsterTutorialKey = string.Empty;
	[SerializeField]
	private		List<stTutorialSkillControlData>	m_listSkillControlData; //스킬을 순차적으로 사용할때 타겟을 지정해줄 리스트

	private		GameCharacter			m_TargetMonster;
	private List<GameCharacter>			m_listExcptionGamecharacter = new List<GameCharacter>();	//예외 케릭터 보관

	public override eBattleTutorialStateType GetState()
	{
		return eBattleTutorialStateType.E_BATTLE_TUTORIAL_MONSTER_SKILL_CONTROL;
	}

	public override void InitState()
	{
		base.InitState();

		m_listExcptionGamecharacter.Clear();
		m_TargetMonster					= BaseManager<HaObjectManager>.Instance.GetTutorialCheracter(m_MonsterTutorialKey) as GameCharacter;
		// The monster goes into this local list, which ExcptionCharacterClear leaves alone because
		// it only empties the manager's lists. LockMonsterSkill later copies the list in and skips
		// a null monster.
		m_listExcptionGamecharacter.Add(m_TargetMonster);
		BaseManager<BattleTutorialManager>.Instance.ExcptionCharacterClear();

		if (m_listSkillControlData != null)
		{
			for (int i = 0; i < m_listSkillControlData.Count; i++)
			{
				if (string.IsNullOrEmpty(m_listSkillControlData[i].TargetTutorialKey) == true || m_listSkillControlData[i].nSkillIndex == 0)
					continue;

				GameCharacter target = BaseManager<HaObjectManager>.Instance.GetTutorialCheracter(m_listSkillControlData[i].TargetTutorialKey) as GameCharacter;

				if (target == null)
					continue;

				BaseManager<BattleTutorialManager>.Instance.RegistCharacterTarget(m_TargetMonster, target, m_listSkillControlData[i].nSkillIndex);
			}
		}
	}

	public override bool UpdateState()
	{
		bool bContinue = base.UpdateState();
		if (bContinue == false)
		{
			return false;
		}

		if (m_TargetMonster == null)
		{
			m_bEnd = true;
			return true;
		}


		if (m_bStart == true)
		{
			if (m_bExceptionMainCharacter == true)
			{
				m_listException.Add(BaseManager<CharacterManager>.Instance.MainCharacter);
			}

			HaObject go = m_TargetMonster.Parent as HaObject;

			m_listException.Add(go);

			// Unless m_bUnLockOnInit is set, everyone outside the exceptions is stopped,
			// move-locked and has colliders disabled, since AllCharacterMoveLock sets colliders to
			// the opposite of the lock flag.
			if (m_bUnLockOnInit == false)
			{
				BaseManager<BattleTutorialManager>.Instance.AllCharacterStop(m_listException, true);
				BaseManager<BattleTutorialManager>.Instance.AllCharacterMoveLock(m_listException, true, true);
			}
			
			BaseManager<HaObjectManager>.Instance.SetRestoreForceState(go);
			BaseManager<BattleTutorialManager>.Instance.RegistCharacterStatus(m_TargetMonster, eAIStatus.E_AI_STATUS_SKILL);

			// Clears the monster skill lock and adds the monster to the manager's monster
			// exception list.
			BaseManager<BattleTutorialManager>.Instance.LockMonsterSkill(false, m_listExcptionGamecharacter);

			if (m_bSkillSelect == true)
			{
				BaseManager<BattleTutorialManager>.Instance.SelectMonsterSkillIndex(m_bSkillSelect, m_nSkillIndex);
			}

			m_bStart = false;
		}
		else
		{
			// Later updates push the monster's AI into SKILL status on every call until RecordAI
			// marks its entry complete.
			HaObject go = m_TargetMonster.Parent as HaObject;
			BaseAI ai = go.GetAI();

			if (ai != null)
			{
				ai.ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
			}
		}

		if (BaseManager<BattleTutorialManager>.Instance.RegistCharacterAIComplate(m_TargetMonster, eAIStatus.E_AI_STATUS_SKILL) == true)
		{
			m_bEnd = true;
		}
		

		return true;
	}

	public override void DestoryState()
	{
		// Drops the monster's skill-to-target map that InitState registered.
		if(m_TargetMonster != null)
			BaseManager<BattleTutorialManager>.Instance.RemoveCharacterTarget(m_TargetMonster);

		base.DestoryState();
	}
}
