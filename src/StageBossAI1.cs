/*
 * Drives a stage boss on top of DefaultAI through a 16-slot table of enter, update and exit hooks,
 * indexed by the integer value of an AI status. InitAI fills three slots through MakeCustomAI and
 * sets up a repeating two-page timer that PreUpdateAI advances each frame. Each status coroutine
 * override runs its slot's update hook before the base coroutine. ChangeStatus runs the old slot's
 * exit hook and the new slot's enter hook around the base switch. Most actions are requested
 * through AddNextAI with a packed stGetCustomData, but RandomUseSkill calls ProcessSkill directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageBossAI1 : DefaultAI
{
	public delegate void Enter();

	public delegate void Exit();

	public delegate void Update();

	public struct stAIStatusDelegate
	{
		public Enter EnterDelegate;

		public Update UpdateDelegate;

		public Exit ExitDelegate;
	}

	private float m_AIElapseTime;

	private float m_fTotalPageTime;

	private float[] m_AIPageTime;

	private int m_nTotalPageCount;

	private int m_nCurrentPage;

	public bool m_Checker;

	/// <summary>
	/// The index is the status's integer value, so a status of 16 or more would fall outside this
	/// array in ChangeStatus.
	/// </summary>
	public stAIStatusDelegate[] m_statusAI;

	public bool m_bSkillUse;

	public int m_nPageStep;

	public bool m_NormalAttackCycleComplete;

	public int m_nAttackCount;

	public int m_nSkillCount;

	public int m_nLastUseSkill;

	public int m_nLastUseAttackIndex;

	private int nAttackCnt;

	private SkillInstance readySkill;

	private List<SkillInstance> m_usedSkillList;

	public StageBossAI1()
	{
		m_statusAI = new stAIStatusDelegate[16];
		m_nPageStep = 1;
		m_usedSkillList = new List<SkillInstance>();
	}

	private void SetPage()
	{
		m_nTotalPageCount = 2;
		m_AIPageTime = new float[m_nTotalPageCount];
		m_AIPageTime[0] = 60f;
		m_AIPageTime[1] = 60f;
		for (int i = 0; i < m_nTotalPageCount; i++)
		{
			m_fTotalPageTime += m_AIPageTime[i];
		}
	}

	/// <summary>
	/// Finds the page holding the elapsed time within the repeating cycle by subtracting page
	/// lengths until the remainder reaches zero or below. With two 60 s pages, 75 s gives 75 % 120
	/// = 75, then 15 after page 0 and -45 after page 1, so page 1. 130 s gives 10, then -50, so
	/// page 0.
	/// </summary>
	private void PageCheck()
	{
		m_AIElapseTime += Time.smoothDeltaTime;
		float remainingTime = m_AIElapseTime % m_fTotalPageTime;
		for (int i = 0; i < m_nTotalPageCount; i++)
		{
			remainingTime -= m_AIPageTime[i];
			if (!(remainingTime <= 0f))
			{
				continue;
			}
			m_nCurrentPage = i;
			break;
		}
	}

	public override void PreUpdateAI()
	{
		PageCheck();
	}

	/// <summary>
	/// SetPage must run before the first PageCheck, which takes the elapsed time modulo the total
	/// it computes.
	/// </summary>
	public override void InitAI()
	{
		base.InitAI();
		MakeCustomAI();
		SetPage();
	}

	/// <summary>
	/// Returns the next skill in a round-robin over GetSkillList, using the inherited 1-based
	/// cursor m_nLastUseSkillID. In the battle tutorial, once a monster skill is selected, the
	/// first skill with the tutorial's index is returned instead and the cursor is left alone.
	/// </summary>
	public SkillInstance GetSequenceSkill()
	{
		List<SkillInstance> skillList = GetSkillList();
		if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL && BaseManager<BattleTutorialManager>.Instance.IsMonsterSkillSelect())
		{
			for (int i = 0; i < skillList.Count; i++)
			{
				if (skillList[i] != null && skillList[i].SkillDataIndex == BaseManager<BattleTutorialManager>.Instance.GetSelectMonsterSkillIndex())
				{
					return skillList[i];
				}
			}
		}
		// The cursor must lie between 1 and the list's count, or the index is out of range. An
		// empty list throws here.
		SkillInstance skillInstance = skillList[m_nLastUseSkillID - 1];
		// The cursor only moves past a non-null slot, so a null slot is returned again on every
		// later call. With three skills, cursor 3 reads index 2, becomes 4 and wraps to 1.
		if (skillInstance != null)
		{
			m_nLastUseSkillID++;
			if (m_nLastUseSkillID >= skillList.Count + 1)
			{
				m_nLastUseSkillID = 1;
			}
		}
		return skillInstance;
	}

	/// <summary>
	/// Integer Random.Range excludes the upper bound, so any index from 0 to Count-1 can be picked.
	/// A null slot means no skill this time. All work happens before the only yield.
	/// </summary>
	public IEnumerator RandomUseSkill()
	{
		List<SkillInstance> skillList = GetSkillList();
		int randomPoint = UnityEngine.Random.Range(0, skillList.Count);
		SkillInstance target = skillList[randomPoint];
		if (target != null)
		{
			BaseObject targetChar = null;
			if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL)
			{
				targetChar = BaseManager<BattleTutorialManager>.Instance.GetTargetCharacter(m_baseObject, target.SkillDataIndex);
			}
			if (targetChar == null)
			{
				targetChar = GetTargetCharacter();
			}
			ProcessSkill(target.SkillDataIndex, targetChar);
		}
		yield break;
	}

	/// <summary>
	/// Queues the next rotation skill with the same data packing as SkillReservation, but without
	/// its cooldown or IsAddStatusPossible check. The fallback target is the one stored on the
	/// parent.
	/// </summary>
	public IEnumerator SequenceUseSkill()
	{
		SkillInstance target = GetSequenceSkill();
		if (target != null)
		{
			BaseObject targetChar = null;
			if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL)
			{
				targetChar = BaseManager<BattleTutorialManager>.Instance.GetTargetCharacter(m_baseObject, target.SkillDataIndex);
			}
			if (targetChar == null)
			{
				targetChar = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
			}
			stGetCustomData customData = default(stGetCustomData);
			customData.Temp_Int1 = target.SkillDataIndex;
			customData.Temp_Object1 = targetChar;
			customData.Temp_Bool1 = true;
			customData.Temp_Bool2 = false;
			customData.Temp_Object2 = null;
			AddNextAI(eAIStatus.E_AI_STATUS_SKILL, customData);
		}
		yield break;
	}

	/// <summary>
	/// A normal social only queues idle. An action social tied to the selected skill may move the
	/// boss, waits according to the skill's end type and then queues what follows. m_bUpdate is
	/// cleared on every path, including those where the skill or its client data is missing and
	/// nothing is queued.
	/// </summary>
	public IEnumerator SocialProcess()
	{
		if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
		}
		else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
		{
			SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
			// Only FIRST and LAST actions load social settings. Any other action keeps the
			// defaults below, so there is no move and end type 0 waits on the animator.
			eSkillAction actionType = (skillInstance != null) ? skillInstance.SkillAction : default(eSkillAction);
			if (skillInstance != null)
			{
				SkillClientDataSet? clientDataSet = skillInstance.ClientDataSet;
				if (clientDataSet.HasValue)
				{
					SkillClientDataSet value = clientDataSet.Value;
					int nMoveType = 0;
					Vector3 movePosition = Vector3.zero;
					float fMoveSpeed = 1f;
					int nType = 0;
					if (actionType == eSkillAction.E_SKILL_ACTION_FIRST)
					{
						nType = (int)value.FIRST_SOCIAL_END_TYPE;
						nMoveType = (int)value.FIRST_SOCIAL_MOVE_TYPE;
						fMoveSpeed = value.FIRST_SOCIAL_MOVE_SPEED;
						movePosition = value.FIRST_SOCIAL_MOVE_POS;
					}
					else if (actionType == eSkillAction.E_SKILL_ACTION_LAST)
					{
						nType = (int)value.LAST_SOCIAL_END_TYPE;
						nMoveType = (int)value.LAST_SOCIAL_MOVE_TYPE;
						fMoveSpeed = value.LAST_SOCIAL_MOVE_SPEED;
						movePosition = value.LAST_SOCIAL_MOVE_POS;
					}
					// Move type 0 rotates the offset by the parent's rotation, adds it to the
					// current position and flattens it to y = 0. Offsets of 0.1 or shorter cause
					// no move.
					if (nMoveType == 0)
					{
						if (movePosition.magnitude > 0.1)
						{
							Vector3 dest = Parent.SelfTransform.rotation * movePosition;
							dest = SelfTransform.position + dest;
							dest.y = 0f;
							MoveDestination(dest, fMoveSpeed);
						}
					}
					else if (nMoveType == 1 && movePosition.magnitude > 0.1)
					{
						BaseObject targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
						// Type 1 stops the offset's length short of the target along the boss's
						// facing. Without a target there is no move.
						if (targetObject != null)
						{
							Vector3 dest2 = targetObject.SelfTransform.position - movePosition.magnitude * Parent.SelfTransform.forward;
							dest2.y = 0f;
							MoveDestination(dest2, fMoveSpeed);
						}
					}
					// End type 0 polls at the end of each frame until a SOCIAL-tagged state has
					// played through with no transition pending.
					if (nType == 0)
					{
						Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
						if (animator != null)
						{
							AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
							AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);
							while (true)
							{
								currentInfo = animator.GetCurrentAnimatorStateInfo(0);
								nextInfo = animator.GetNextAnimatorStateInfo(0);
								if (currentInfo.IsTag("SOCIAL") && nextInfo.length == 0f && currentInfo.normalizedTime >= 1f)
								{
									break;
								}
								yield return new WaitForEndOfFrame();
							}
						}
					}
					else if (nType == 2)
					{
						// End type 2 waits one frame. If a move was requested, it then polls until
						// the flattened position is within 0.1 of m_prevMovePosition or the move
						// component stops, and stops the move either way.
						yield return new WaitForEndOfFrame();
						if (movePosition.magnitude > 0.1)
						{
							while (true)
							{
								Vector3 pos = SelfTransform.position;
								pos.y = 0f;
								if (Vector3.Distance(pos, m_prevMovePosition) < 0.1f)
								{
									break;
								}
								if (!MOVE_COMPONENT.IsMoving())
								{
									break;
								}
								yield return new WaitForEndOfFrame();
							}
						}
						StopDestination();
					}
					else if (nType == 1)
					{
						// End type 1 holds for the FIRST or LAST end time in seconds. Any other
						// action waits zero seconds.
						float waitTime = 0f;
						if (actionType == eSkillAction.E_SKILL_ACTION_FIRST)
						{
							waitTime = value.FIRST_SOCIAL_END_TIME;
						}
						else if (actionType == eSkillAction.E_SKILL_ACTION_LAST)
						{
							waitTime = value.LAST_SOCIAL_END_TIME;
						}
						yield return new WaitForSeconds(waitTime);
					}
					// The social type is read again after the waits. After a FIRST action, a
					// skill-type instance continues with a normal attack on the stored target, and
					// any other instance type continues with the reserved skill. After any other
					// action the boss idles.
					if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
					{
						AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
					}
					else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
					{
						if (skillInstance.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST)
						{
							stGetCustomData nextAiData = default(stGetCustomData);
							if (skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL)
							{
								nextAiData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
								nextAiData.Temp_Int1 = 0;
								nextAiData.Temp_Bool1 = false;
								AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, nextAiData);
							}
							else
							{
								nextAiData.Temp_Int1 = m_nReservationSkill;
								nextAiData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
								nextAiData.Temp_Bool1 = m_bSkillID;
								nextAiData.Temp_Bool2 = true;
								nextAiData.Temp_Object2 = null;
								AddNextAI(eAIStatus.E_AI_STATUS_SKILL, nextAiData);
							}
						}
						else
						{
							AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
						}
					}
				}
			}
		}
		m_bUpdate = false;
	}

	/// <summary>
	/// Records the inherited normal index as the last used one and returns the inherited
	/// m_bAttackCycled flag unchanged.
	/// </summary>
	public bool CheckNormalAttackCycle()
	{
		m_nLastUseAttackIndex = m_nNormalIndex;
		return m_bAttackCycled;
	}

	/// <summary>
	/// Each hook call below is synchronous and runs once per coroutine start. Idle and Attack leave
	/// m_bUpdate as the base left it, while the others clear it after the base finishes.
	/// </summary>
	public override IEnumerator Idle()
	{
		if (m_statusAI[1].UpdateDelegate != null)
		{
			m_statusAI[1].UpdateDelegate();
		}
		yield return StartCoroutine(base.Idle());
	}

	public override IEnumerator Attack()
	{
		if (m_statusAI[2].UpdateDelegate != null)
		{
			m_statusAI[2].UpdateDelegate();
		}
		yield return StartCoroutine(base.Attack());
	}

	public override IEnumerator Rest()
	{
		if (m_statusAI[10].UpdateDelegate != null)
		{
			m_statusAI[10].UpdateDelegate();
		}
		yield return StartCoroutine(base.Rest());
		m_bUpdate = false;
	}

	public override IEnumerator Move()
	{
		if (m_statusAI[3].UpdateDelegate != null)
		{
			m_statusAI[3].UpdateDelegate();
		}
		yield return StartCoroutine(base.Move());
		m_bUpdate = false;
	}

	public override IEnumerator Skill()
	{
		if (m_statusAI[6].UpdateDelegate != null)
		{
			m_statusAI[6].UpdateDelegate();
		}
		yield return StartCoroutine(base.Skill());
		m_bUpdate = false;
	}

	public override IEnumerator Die()
	{
		if (m_statusAI[7].UpdateDelegate != null)
		{
			m_statusAI[7].UpdateDelegate();
		}
		yield return StartCoroutine(base.Die());
		m_bUpdate = false;
	}

	public override IEnumerator Social()
	{
		if (m_statusAI[8].UpdateDelegate != null)
		{
			m_statusAI[8].UpdateDelegate();
		}
		yield return StartCoroutine(base.Social());
		m_bUpdate = false;
	}

	public override IEnumerator CrowdControl()
	{
		if (m_statusAI[9].UpdateDelegate != null)
		{
			m_statusAI[9].UpdateDelegate();
		}
		yield return StartCoroutine(base.CrowdControl());
		m_bUpdate = false;
	}

	/// <summary>
	/// During the tutorial a locked skill change returns before any hook runs, and every other
	/// change is recorded. The exit hook runs while CurrentStatus is still the old status, and the
	/// enter hook runs after the base switch.
	/// </summary>
	public override void ChangeStatus(eAIStatus status)
	{
		if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL)
		{
			if (status == eAIStatus.E_AI_STATUS_SKILL && BaseManager<BattleTutorialManager>.Instance.IsMonsterSkillLock(base.m_baseObject))
			{
				return;
			}
			BaseManager<BattleTutorialManager>.Instance.RecordAI(base.m_baseObject, status);
		}
		int oldIndex = (int)CurrentStatus;
		int newIndex = (int)status;
		if (m_statusAI[oldIndex].ExitDelegate != null)
		{
			m_statusAI[oldIndex].ExitDelegate();
		}
		base.ChangeStatus(status);
		if (m_statusAI[newIndex].EnterDelegate != null)
		{
			m_statusAI[newIndex].EnterDelegate();
		}
	}

	public void NormalAttack()
	{
		stGetCustomData customData = default(stGetCustomData);
		customData.Temp_Object1 = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
		customData.Temp_Int1 = 0;
		customData.Temp_Bool1 = false;
		AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, customData);
	}

	public IEnumerator NormalSkill()
	{
		yield return StartCoroutine(base.Skill());
	}

	/// <summary>
	/// Alternates on m_Checker: one call queues idle and sets it, and the next starts
	/// SequenceUseSkill and clears it. RandomSkillUse shares the flag, so mixing the two
	/// interleaves their turns.
	/// </summary>
	public void SequenceSkillUse()
	{
		if (!m_Checker)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
			m_Checker = true;
		}
		else
		{
			StartCoroutine(SequenceUseSkill());
			m_Checker = false;
		}
	}

	public void RandomSkillUse()
	{
		if (!m_Checker)
		{
			// Idle is entered at once through ChangeStatus, so the hooks run now instead of the
			// change being queued.
			ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
			m_Checker = true;
		}
		else
		{
			StartCoroutine(RandomUseSkill());
			m_Checker = false;
		}
	}

	/// <summary>
	/// With duplicate indexes the last match wins. Returns null when nothing matches.
	/// </summary>
	public SkillInstance GetSkillInstance(int nSkillID)
	{
		SkillInstance result = null;
		List<SkillInstance> skillList = GetSkillList();
		foreach (SkillInstance item in skillList)
		{
			if (item != null && item.SkillDataIndex == nSkillID)
			{
				result = item;
			}
		}
		return result;
	}

	/// <summary>
	/// Queues a skill only when its remaining cooldown is exactly zero and a skill status may be
	/// added, and returns true only then. The target starts as the tutorial's choice or the stored
	/// target. Template DEST 2 or 6 replaces it with GetNearRangeAllyCharacter's result for range
	/// 9999, and DEST 0 replaces it with the boss itself. For TYPE 5 or 6 the target's position is
	/// saved as OriginalPosition.
	/// </summary>
	public bool SkillReservation(SkillInstance instance)
	{
		bool result = false;
		if (instance != null)
		{
			float restCooltime = instance.GetRestCooltime();
			if (restCooltime == 0f && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
			{
				if (instance.SkillDataIndex == 8005210)
				{
					SetInvincible(5f);
				}
				BaseObject baseObject = null;
				if (BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL)
				{
					baseObject = BaseManager<BattleTutorialManager>.Instance.GetTargetCharacter(base.m_baseObject, instance.SkillDataIndex);
				}
				if (baseObject == null)
				{
					baseObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
				}
				Skill_TemplateData skillTemplate = instance.GetSkillTemplate();
				if (skillTemplate != null)
				{
					int destType = skillTemplate.GetInteger(eSkillTemplateProperty.DEST);
					if (destType == 2 || destType == 6)
					{
						if (base.m_baseObject != null)
						{
							baseObject = BaseManager<CharacterManager>.Instance.GetNearRangeAllyCharacter(base.m_baseObject, 9999f);
						}
					}
					else if (destType == 0 && base.m_baseObject != null)
					{
						baseObject = base.m_baseObject;
					}
					if (skillTemplate.GetInteger(eSkillTemplateProperty.TYPE) == 5 || skillTemplate.GetInteger(eSkillTemplateProperty.TYPE) == 6)
					{
						if (baseObject != null && baseObject.SelfTransform != null)
						{
							instance.OriginalPosition = baseObject.SelfTransform.position;
						}
					}
				}
				stGetCustomData customData = default(stGetCustomData);
				customData.Temp_Int1 = instance.SkillDataIndex;
				customData.Temp_Object1 = baseObject;
				customData.Temp_Bool1 = true;
				customData.Temp_Bool2 = false;
				customData.Temp_Object2 = null;
				AddNextAI(eAIStatus.E_AI_STATUS_SKILL, customData);
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// An unknown index or a blocked skill status returns false.
	/// </summary>
	public bool SkillReservation(int SkillIndex)
	{
		bool result = false;
		SkillInstance skillInstance = GetSkillInstance(SkillIndex);
		if (skillInstance != null && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
		{
			result = SkillReservation(skillInstance);
		}
		return result;
	}

	/// <summary>
	/// GetSequenceSkill advances the rotation before the cooldown check, so a skill still cooling
	/// down is skipped, not retried.
	/// </summary>
	public void SkillReservationSequence()
	{
		if (IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL))
		{
			SkillInstance instance = GetSequenceSkill();
			SkillReservation(instance);
		}
	}

	public void SetBeforeAttackIndex()
	{
		m_nLastUseAttackIndex = m_nNormalIndex;
	}

	/// <summary>
	/// Returns false when the parent holds no GameCharacter.
	/// </summary>
	public bool CheckCycledNormalAttack()
	{
		GameCharacter gameCharacter = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
		if (gameCharacter != null && gameCharacter.GetAttackCount() == m_nNormalIndex)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Slot 6 gets SkillEnter and SkillUpdate, and slot 2 gets AttackUpdate. Every other slot stays
	/// null, so its coroutine goes straight to the base.
	/// </summary>
	public void MakeCustomAI()
	{
		m_statusAI[6].EnterDelegate = SkillEnter;
		m_statusAI[2].UpdateDelegate = AttackUpdate;
		m_statusAI[6].UpdateDelegate = SkillUpdate;
	}

	/// <summary>
	/// Bails out while the parent reports the DOT state queried with 4, and always during the
	/// tutorial. Otherwise HP below 51 percent switches to skill on every call (50.9 switches, 51.0
	/// does not), and above that only when CheckCycledNormalAttack is true.
	/// </summary>
	public void AttackUpdate()
	{
		float selfCharacterHPPercent = GetSelfCharacterHPPercent();
		SetBeforeAttackIndex();
		stGetCustomData customData = default(stGetCustomData);
		customData.Temp_Int1 = 4;
		if (m_baseObject.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, customData))
		{
			return;
		}
		bool isTutorial = BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL;
		if (isTutorial)
		{
			return;
		}
		if (selfCharacterHPPercent < 51f)
		{
			ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
		}
		else if (CheckCycledNormalAttack())
		{
			ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
		}
	}

	/// <summary>
	/// Reserves the next rotation skill, which is queued only if its cooldown has run out.
	/// </summary>
	public void SkillEnter()
	{
		SkillReservationSequence();
	}

	public void SkillUpdate()
	{
	}
}
