using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Singleton holding all battle tutorial locks, per-skill target overrides and the list of AI
/// actions a step waits for. Every lock query returns false while no tutorial is playing, so
/// callers need not check PLAY_BATTLE_TUTORIAL themselves.
/// </summary>
public class BattleTutorialManager : BaseManager<BattleTutorialManager> 
{
    /// <summary>
    /// 배틀 튜토리얼을 플레이 하는지 여부
    /// </summary>
    public bool						PLAY_BATTLE_TUTORIAL { get; set; } = false;

	public bool						INVINCIBILITY_MODE { get; set; } = false;

	/// <summary>
	/// 카메라 블랙 브라이트 여부
	/// </summary>
	public bool						SHOW_CAMERA_BLACK_BRIGHT
	{
		// Reading also forces the stored flag off when no tutorial is playing, so a value set
		// during a tutorial does not survive into normal battle.
		get
		{
			if (PLAY_BATTLE_TUTORIAL == false)
			{
				m_bCameraBlackBright = false;
			}
			return m_bCameraBlackBright;
		}

		set
		{
			// Writes are ignored outside a tutorial; the flag can only become true while
			// PLAY_BATTLE_TUTORIAL is true.
			if (PLAY_BATTLE_TUTORIAL == false)
			{
				m_bCameraBlackBright = false;
			}
			else
			{
				m_bCameraBlackBright = value;
			}
		}
	}

	/// <summary>
	/// 현재 튜토리얼 상태
	/// </summary>
	private eBattleTutorialStateType	m_eCurrentTutorialState = eBattleTutorialStateType.E_BATTLE_TUTORIAL_NONE;


	private bool						m_bMainCharacterTouchSkillLock = false;
	private bool						m_bMainCharacterDragSkillLock = false;
	private bool						m_bMasterAutoSkillLock = false;
	private bool						m_bMasterTouchSkillLock = false;
	private bool						m_bMasterDragSkillLock = false;
	private bool						m_bHavanaSkillLock = false;
	private bool						m_bMonsterSkillLock = false;
	private bool						m_bMonsterSkillSelect = false;
	private int							m_nMonsterSkillIndex = 0;
	private bool						m_bCameraBlackBright = false;

	//AI 관련된 struct
	public struct						BattleTutorialAIStausInfo
	{
		public GameCharacter			m_Target;
		public eAIStatus				m_eAIStatus;
		public bool						m_bComplate;
	}

	/// <summary>
	/// 해당 튜토리얼 대상 AI 등록 관리
	/// </summary>
	private List<BattleTutorialAIStausInfo> m_ListRegistCharacter = new List<BattleTutorialAIStausInfo>();

	/// <summary>
	/// 마스터 자동 AI/ 스킬 리스트 예외 케릭터 등록
	/// </summary>
	private List<GameCharacter>			m_listlMasterAutoLock = new List<GameCharacter>();

	/// <summary>
	/// 마스터 터치 스킬 예외 케릭터 등록
	/// </summary>
	private List<GameCharacter>			m_listlMasterTouchLock = new List<GameCharacter>();

	/// <summary>
	/// 마스터 드래그 스킬 예외 케릭터 등록
	/// </summary>
	private List<GameCharacter>			m_listlMasterDragLock = new List<GameCharacter>();

	/// <summary>
	/// 몬스터 입장에서 스킬을 실행하게끔 할 예외 케릭터 등록
	/// </summary>
	private List<GameCharacter>			m_listlMonsterLock = new List<GameCharacter>();


	/// <summary>
	/// Keyed by the skill owner, then by skill index. Neither StartBattleTutorial,
	/// EndBattleTutorial nor the state transitions clear it; entries go away only through
	/// RemoveCharacterTarget.
	/// </summary>
	private Dictionary<GameCharacter, Dictionary<int, GameCharacter>>	m_dicTargetCharcter = new Dictionary<GameCharacter, Dictionary<int, GameCharacter>>();


	/// <summary>
	/// 배틀 스줃르 초기화
	/// </summary>
	public override void Init()
	{
		base.Init();
	}

	/// <summary>
	/// 배틀 튜토리얼 시작
	/// </summary>
	public void StartBattleTutorial()
	{
		// Starting a tutorial locks every skill group, so each step must unlock what it wants to
		// teach. The exception lists are emptied so no character stays exempt from an earlier run.
		PLAY_BATTLE_TUTORIAL = true;

		//기본 세팅은 전투에서 제외 해줌
		m_bMasterAutoSkillLock				= true;
		m_bMainCharacterDragSkillLock		= true;
		m_bMainCharacterTouchSkillLock		= true;
		m_bMasterTouchSkillLock				= true;
		m_bMasterDragSkillLock				= true;
		m_bHavanaSkillLock					= true;
		m_bMonsterSkillLock					= true;
		m_bCameraBlackBright				= false;
        INVINCIBILITY_MODE                  = false;

        m_ListRegistCharacter.Clear();
		m_listlMasterAutoLock.Clear();
		m_listlMasterTouchLock.Clear();
		m_listlMasterDragLock.Clear();
		m_listlMonsterLock.Clear();
    }

	public void EndBattleTutorial()
	{
		// Turns every lock off and empties the lists. The monster skill selection and the target
		// dictionary are left as they are.
		PLAY_BATTLE_TUTORIAL = false;
		m_bMainCharacterTouchSkillLock		= false;
		m_bMasterAutoSkillLock				= false;
		m_bMainCharacterDragSkillLock		= false;
		m_bMasterTouchSkillLock				= false;
		m_bMasterDragSkillLock				= false;
		m_bHavanaSkillLock					= false;
		m_bMonsterSkillLock					= false;
		m_bCameraBlackBright				= false;
        INVINCIBILITY_MODE                  = false;

        m_ListRegistCharacter.Clear();
		m_listlMasterAutoLock.Clear();
		m_listlMasterTouchLock.Clear();
		m_listlMasterDragLock.Clear();
		m_listlMonsterLock.Clear();
	}

	/// <summary>
	/// 튜토리얼 상태 시작
	/// </summary>
	/// <param name="eState"></param>
	public void StartTutorialState(eBattleTutorialStateType eState)
	{

		// No case does anything; every state ends up in the same assignment and clears below.
		switch (eState)
		{
			//해당 케이스는 시작하면 안되는 케이스
			case eBattleTutorialStateType.E_BATTLE_TUTORIAL_NONE:
				break;
			//해당 케이스는 기본적인 케이스로 Lock을 하지 않는다.
			case eBattleTutorialStateType.E_BATTLE_TUTORIAL_STORY:
				break;
			case eBattleTutorialStateType.E_BATTLE_TUTORIAL_CHARACTER_MOVE:
				break;
			case eBattleTutorialStateType.E_BATTLE_TUTORIAL_ENEMY_ATK:
				break;
			case eBattleTutorialStateType.E_BATTLE_TUTORIAL_MAIN_SKILL_CONTROL:
				break;
			case eBattleTutorialStateType.E_BATTLE_TUTORIAL_MASTER_SKILL_CONTROL:
				break;
			case eBattleTutorialStateType.E_BATTLE_TUTORIAL_MONSTER_CONTROL:
				break;
			case eBattleTutorialStateType.E_BATTLE_TUTORIAL_MONSTER_SKILL_CONTROL:
				break;
			case eBattleTutorialStateType.E_BATTLE_TUTORIAL_SYSTEM_CONTROL:
				break;
			case eBattleTutorialStateType.E_BATTLE_TUTORIAL_CHARACTER_PAUSE:
				break;
			case eBattleTutorialStateType.E_BATTLE_TUTORIAL_END:
				break;
			default:
				break;
		}

		m_eCurrentTutorialState		= eState;

		// Entering any state drops the previous step's watched AI actions and exception
		// characters, so a step must register its own after this call.
		RegistCharacterClear();

		ExcptionCharacterClear();
	}

	/// <summary>
    /// 몬스터의 스킬 사용 시 트리거 추가
    /// </summary>
    /// <param name="bSelect"></param>
    /// <param name="nSkillIndex"></param>
	public void SelectMonsterSkillIndex ( bool bSelect, int nSkillIndex )
	{
		// Both values stay until the next call; nothing here resets them when a step or the
		// tutorial ends.
		m_bMonsterSkillSelect		= bSelect;
		m_nMonsterSkillIndex		= nSkillIndex;
	}

	/// <summary>
	/// 선택된 몬스터 스킬 가져오기
	/// </summary>
	/// <returns></returns>
	public int GetSelectMonsterSkillIndex ()
	{
		return m_nMonsterSkillIndex;
	}

    /// <summary>
    /// 튜토리얼 상태 종료
    /// </summary>
	public void EndTutorialState()
	{
		m_eCurrentTutorialState = eBattleTutorialStateType.E_BATTLE_TUTORIAL_NONE;

		RegistCharacterClear();

		ExcptionCharacterClear();
	}

    /// <summary>
    /// 몬스터의 스킬 사용 체크
    /// </summary>
    /// <returns></returns>
	public bool IsMonsterSkillSelect ()
	{
		return m_bMonsterSkillSelect;
	}


	/// <summary>
	/// 마스터 자동 스킬 및 AI 세팅 체크 
	/// </summary>
	/// <returns></returns>
	public bool IsMasterAutoSkillLock(GameCharacter excptionCharacter = null)
	{
		if (PLAY_BATTLE_TUTORIAL == false)
		{
			return false;
		}

		if (excptionCharacter == null)
			return m_bMasterAutoSkillLock;

		// An exception only lifts an active lock. With the lock off, listed characters still get
		// false through the final return.
		if (m_bMasterAutoSkillLock == true && m_listlMasterAutoLock != null && m_listlMasterAutoLock.Contains(excptionCharacter) == true)
			return false;

		return m_bMasterAutoSkillLock;
	}

	/// <summary>
	/// 메인 캐릭터 터치 스킬 체크
	/// </summary>
	/// <returns></returns>
	public bool IsMainTouchSkillLock()
	{
		if (PLAY_BATTLE_TUTORIAL == false)
		{
			return false;
		}

		return m_bMainCharacterTouchSkillLock;
	}

	/// <summary>
	/// 메인 캐릭터 터치 스킬 채크
	/// </summary>
	/// <returns></returns>
	public bool IsMainDragSkillLock()
	{
		if (PLAY_BATTLE_TUTORIAL == false)
		{
			return false;
		}
		return m_bMainCharacterDragSkillLock;
	}


	/// <summary>
	/// 마스터 케릭터 터치 스킬 여부
	/// </summary>
	/// <returns></returns>
	public bool IsMasterTouchSkillLock(GameCharacter excptionCharacter = null)
	{
		if (PLAY_BATTLE_TUTORIAL == false)
		{
			return false;
		}

		// A null character gets the plain flag, so callers that pass no character never see
		// exceptions.
		if (excptionCharacter == null)
			return m_bMasterTouchSkillLock;

		if (m_bMasterTouchSkillLock == true && m_listlMasterTouchLock != null && m_listlMasterTouchLock.Contains(excptionCharacter) == true)
			return false;

		return m_bMasterTouchSkillLock;
	}

	/// <summary>
	/// 마스터 캐릭터 드래크 스킬 체크
	/// </summary>
	/// <param name="excptionCharacter"></param>
	/// <returns></returns>
	public bool IsMasterDragSkillLock(GameCharacter excptionCharacter = null)
	{
		if (PLAY_BATTLE_TUTORIAL == false)
		{
			return false;
		}
		if (excptionCharacter == null)
			return m_bMasterDragSkillLock;

		if (m_bMasterDragSkillLock == true && m_listlMasterDragLock != null && m_listlMasterDragLock.Contains(excptionCharacter) == true)
			return false;

		return m_bMasterDragSkillLock;
	}


	/// <summary>
	/// 아바타 스킬 여부
	/// </summary>
	/// <returns></returns>
	public bool IsHavanaSkillLock()
	{
		if (PLAY_BATTLE_TUTORIAL == false)
		{
			return false;
		}

		return m_bHavanaSkillLock;
	}

	/// <summary>
	/// 몬스터 스킬 체크
	/// </summary>
	/// <returns></returns>
	public bool IsMonsterSkillLock(GameCharacter excptionCharacter = null)
	{
		if (PLAY_BATTLE_TUTORIAL == false)
		{
			return false;
		}

		// Unlike the master checks there is no separate null branch; a null character is looked up
		// in the list and normally falls through to the flag.
		if (m_bMonsterSkillLock == true && m_listlMonsterLock != null && m_listlMonsterLock.Contains(excptionCharacter) == true)
			return false;

		return m_bMonsterSkillLock;
	}

	/// <summary>
	/// 마스터 AI 잠금
	/// </summary>
	/// <param name="bLock"></param>
	/// <param name="ListExceptionCharacter"></param>
	public void LockMasterAutoSkill(bool bLock, List<GameCharacter> ListExceptionCharacter = null )
	{
		// Exceptions are appended, not replaced. Calling again without ExcptionCharacterClear
		// keeps the old exceptions and can add duplicates, which Contains tolerates.
		m_bMasterAutoSkillLock = bLock;
		if (ListExceptionCharacter != null)
		{
			for (int i = 0; i < ListExceptionCharacter.Count; i++)
			{
				if (ListExceptionCharacter[i] == null)
					continue;

				m_listlMasterAutoLock.Add(ListExceptionCharacter[i]);
			}
		}
	}

	/// <summary>
	/// 메인 캐릭터 터치 스킬 잠금
	/// </summary>
	/// <param name="bLock"></param>
	public void LockMainCharacterTouchSkill(bool bLock)
	{
		m_bMainCharacterTouchSkillLock = bLock;
	}
	/// <summary>
	/// 메인 캐릭터 드래그 스킬 잠금
	/// </summary>
	/// <param name="bLoack"></param>
	public void LockMainCharacterDragSkill(bool bLoack)
	{
		m_bMainCharacterDragSkillLock = bLoack;
	}

	/// <summary>
	/// 마스터 터치 스킬 잠금
	/// </summary>
	/// <param name="bLock"></param>
	/// <param name="ListExceptionCharacter"></param>
	public void LockMasterTouchSkill(bool bLock, List<GameCharacter> ListExceptionCharacter = null)
	{
		// Same append rule as LockMasterAutoSkill. Exceptions only matter while the flag is true,
		// so a list passed with bLock false has no effect until a later call locks it.
		m_bMasterTouchSkillLock = bLock;
		if (ListExceptionCharacter != null)
		{
			for (int i = 0; i < ListExceptionCharacter.Count; i++)
			{
				if (ListExceptionCharacter[i] == null)
					continue;

				m_listlMasterTouchLock.Add(ListExceptionCharacter[i]);
			}
		}
	}

	/// <summary>
	/// 마스터 드래그 스킬 잠금
	/// </summary>
	/// <param name="bLoack"></param>
	/// <param name="ListExceptionCharacter"></param>
	public void LockMasterDragSkill(bool bLoack, List<GameCharacter> ListExceptionCharacter = null)
	{
		m_bMasterDragSkillLock = bLoack;
		if (ListExceptionCharacter != null)
		{
			for (int i = 0; i < ListExceptionCharacter.Count; i ++)
			{
				if (ListExceptionCharacter[i] == null)
					continue;

				m_listlMasterDragLock.Add(ListExceptionCharacter[i]);
			}
		}

	}

	/// <summary>
	/// 아바타 스킬 잠금
	/// </summary>
	/// <param name="bLock"></param>
	public void LockHavanaSkill(bool bLock)
	{
		m_bHavanaSkillLock = bLock;
	}

	/// <summary>
	/// 몬스터 스킬 잠금
	/// </summary>
	/// <param name="bLock"></param>
	/// <param name="ListExceptionCharacter">스킬 가능 케릭터</param>
	public void LockMonsterSkill(bool bLock, List<GameCharacter> ListExceptionCharacter = null)
	{
		// Same append rule as the master locks. Passing false unlocks all monsters, and the list
		// only takes effect once the flag is set true again.
		m_bMonsterSkillLock			= bLock;

		if (ListExceptionCharacter != null)
		{
			for (int i = 0; i < ListExceptionCharacter.Count; i++)
			{
				if (ListExceptionCharacter[i] == null)
					continue;

				m_listlMonsterLock.Add(ListExceptionCharacter[i]);
			}
		}
	}


	/// <summary>
	/// AI 튜토리얼 대상 체크 리스트 초기화
	/// </summary>
	public void RegistCharacterClear()
	{
		if (m_ListRegistCharacter == null)
			return;

		m_ListRegistCharacter.Clear();
	}

	/// <summary>
	/// 스킬 예외 케릭터 초기화
	/// </summary>
	public void ExcptionCharacterClear()
	{
		m_listlMasterAutoLock.Clear();
		m_listlMasterTouchLock.Clear();
		m_listlMasterDragLock.Clear();
		m_listlMonsterLock.Clear();
	}

	/// <summary>
	/// 튜토이얼 대상 타겟 케릭터 셋팅
	/// </summary>
	/// <param name="Owner"></param>
	/// <param name="target"></param>
	/// <param name="nSkillIndex"></param>
	public void RegistCharacterTarget(GameCharacter Owner, GameCharacter target, int nSkillIndex)
	{
		// A later call for the same owner and skill index overwrites the earlier target. For
		// example owner A with index 2 set to B, then to C, leaves only C.
		if (Owner == null || target == null)
			return;

		Dictionary<int, GameCharacter> dic = null;

		if (m_dicTargetCharcter.ContainsKey(Owner))
			dic = m_dicTargetCharcter[Owner];

		if (dic == null)
			dic = new Dictionary<int, GameCharacter>();

		if (dic.ContainsKey(nSkillIndex))
		{
			dic[nSkillIndex] = target;
		}
		else
			dic.Add(nSkillIndex, target);

		// Writes back in case the inner dictionary was just created.
		m_dicTargetCharcter[Owner] = dic;

	}

	/// <summary>
	/// 등록된 캐릭터 타겟 제거
	/// </summary>
	/// <param name="Owner"></param>
	public void RemoveCharacterTarget(GameCharacter Owner)
	{
		if (Owner == null)
			return;

		if (m_dicTargetCharcter.ContainsKey(Owner))
		{
			// Drops every skill target of this owner at once.
			m_dicTargetCharcter.Remove(Owner);
			return;
		}
	}

	/// <summary>
	/// 튜토리얼 대상 타겟 케릭터 가져오기
	/// </summary>
	/// <param name="Owner"></param>
	/// <param name="nSkillIndex"></param>
	/// <returns></returns>
	public GameCharacter GetTargetCharacter(GameCharacter Owner, int nSkillIndex)
	{
		if (Owner == null)
			return null;

		if (m_dicTargetCharcter.ContainsKey(Owner))
		{
			if (m_dicTargetCharcter[Owner] == null)
				return null;

			Dictionary<int, GameCharacter> dic = m_dicTargetCharcter[Owner];
			if (dic.ContainsKey(nSkillIndex))
			{
				return dic[nSkillIndex];
			}
		}

		return null;
	}

	/// <summary>
	/// AI 튜토이얼 확인 케릭터/ 상태 등록
	/// </summary>
	/// <param name="target"></param>
	/// <param name="eStatus"></param>
	public void RegistCharacterStatus(GameCharacter target, eAIStatus eStatus)
	{
		if (target == null)
			return;

		BattleTutorialAIStausInfo info;
		info					= new BattleTutorialAIStausInfo();
		info.m_Target			= target;
		info.m_eAIStatus		= eStatus;
		info.m_bComplate		= false;

		// Duplicates are not checked; registering the same character and status twice adds two
		// entries, and both must complete for RegistCharacterAllAIComplate.
		m_ListRegistCharacter.Add(info);

	}

	/// <summary>
	/// AI 튜토리얼 체크 케릭터 / 상태 완료 체크 
	/// </summary>
	/// <param name="target"></param>
	/// <param name="eStatus"></param>
	public void RecordAI(GameCharacter target, eAIStatus eStatus)
	{
		if (m_ListRegistCharacter == null)
			return;

		for (int i = 0; i < m_ListRegistCharacter.Count; i ++)
		{
			// Compared by reference. A null target only matches entries whose target is null, and
			// RegistCharacterStatus never adds those.
			if (m_ListRegistCharacter[i].m_Target == target)
			{
				if (m_ListRegistCharacter[i].m_eAIStatus == eStatus)
				{
					// The entry is a struct, so it must be copied, changed and stored back;
					// setting the field through the indexer would not compile.
					BattleTutorialAIStausInfo info	= m_ListRegistCharacter[i];
					info.m_bComplate				= true;
					m_ListRegistCharacter[i]		= info;
				}
			}
		}
	}

	/// <summary>
	/// 튜토리얼 AI 상태체크 
	/// </summary>
	/// <param name="target"></param>
	/// <param name="eStatus"></param>
	/// <returns></returns>
	public bool RegistCharacterAIComplate(GameCharacter target, eAIStatus eStatus)
	{
		if (m_ListRegistCharacter == null)
			return true;

		for (int i = 0; i < m_ListRegistCharacter.Count; i++)
		{
			if (m_ListRegistCharacter[i].m_Target == target)
			{
				if (m_ListRegistCharacter[i].m_eAIStatus == eStatus)
				{
					// Only the first matching entry is reported, even if there are duplicates.
					return m_ListRegistCharacter[i].m_bComplate;
				}
			}
		}

		// A pair that was never registered counts as not complete, so a step waiting on it never
		// ends through this check.
		return false;
	}

	/// <summary>
	/// 튜토리얼 AI 상태 체크 
	/// </summary>
	/// <returns></returns>
	public bool RegistCharacterAllAIComplate()
	{
		if (m_ListRegistCharacter == null)
			return true;

		for (int i = 0; i < m_ListRegistCharacter.Count; i ++)
		{
			// An empty list yields true. A step that registers nothing passes this check at once.
			if (m_ListRegistCharacter[i].m_bComplate == false)
				return false;
		}

		return true;
	}

	/// <summary>
	/// 현재 튜토리얼 스테이트 상황 가져오기
	/// </summary>
	/// <returns></returns>
	public eBattleTutorialStateType GetCurrentState()
	{
		return m_eCurrentTutorialState;
	}

	/// <summary>
	/// 모든 케릭터 움직임 잠그기
	/// </summary>
	/// <param name="listExceptHaObject"></param>
	public void AllCharacterMoveLock(List<HaObject> listExceptHaObject, bool block = true, bool bColliderEnable = true)
	{
		// Colliders follow the move lock in reverse: locking disables them and unlocking enables
		// them, unless bColliderEnable is false.
		BaseManager<HaObjectManager>.Instance.SetAllMoveLock(listExceptHaObject, block);

		if (bColliderEnable == true)
		{
			BaseManager<HaObjectManager>.Instance.SetAllColliderEnable(listExceptHaObject, !block);
		}
	}

	public void AllCharacterStop(List<HaObject> listExceptHaObject, bool bStop = true)
	{
		if (bStop == true)
		{
			if (BaseManager<PathDrawManager>.Instance != null)
			{
				BaseManager<PathDrawManager>.Instance.ClearPath();
			}

			// Infinite duration keeps characters idle until SetRestoreAllForceState or
			// SetRestoreForceState undoes it.
			BaseManager<HaObjectManager>.Instance.SetAllForceState(listExceptHaObject, eHavanaObjectState.E_HAVANA_STATE_FORCE_IDLE, float.PositiveInfinity);
			BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(listExceptHaObject, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE);
			// Targets are only removed when stopping. Resuming turns enemy search back on so the
			// AI picks new targets.
			BaseManager<HaObjectManager>.Instance.SetAllTargetRemove(listExceptHaObject);
		}
		else
		{
			// The exception list given on resume should match the one given on stop; characters
			// left out keep their forced idle.
			BaseManager<HaObjectManager>.Instance.SetRestoreAllForceState(listExceptHaObject);
			BaseManager<HaObjectManager>.Instance.SetAllAISearchMode(listExceptHaObject, eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE);
		}
	}



	/// <summary>
	/// A null list does nothing.
	/// </summary>
	public void CharacterRestoreStop(List<HaObject> listHaobject)
	{
		if (listHaobject == null)
			return ;

		for (int i = 0; i < listHaobject.Count; i++)
		{
			if (listHaobject[i] == null)
				continue;

			BaseManager<HaObjectManager>.Instance.SetRestoreForceState(listHaobject[i]);
		}
	}
}
