/*
 * Boss AI that wraps each status coroutine of DefaultAI with optional Enter, Update and Exit hooks
 * stored in m_statusAI, indexed by eAIStatus. ChangeStatus fires the old status's Exit and the new
 * status's Enter around the base change. Each status coroutine calls its Update hook once before
 * running the base coroutine. InitAI runs base setup, then MakeCustomAI to install the skill and
 * attack hooks, then SetPage. PreUpdateAI advances a repeating two-page timer each frame. Skills
 * are chosen by a 1-based rotating pointer (GetSequenceSkill) or at random, and are queued as
 * SKILL statuses through AddNextAI.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoldBossAI : DefaultAI
{
	public delegate void Enter();
	public delegate void Update();
	public delegate void Exit();

	public struct stAIStatusDelegate
	{
		public Enter EnterDelegate;
		public Update UpdateDelegate;
		public Exit ExitDelegate;
	}

	private float m_AIElapseTime = 0.0f;
	private float m_fTotalPageTime = 0.0f;
	private float[] m_AIPageTime;
	private int m_nTotalPageCount = 0;
	private int m_nCurrentPage = 0;
	private int m_nLastHitCount = 0;
	private bool m_bSkillStart = false;
	/// <summary>
	/// There are 16 slots, so every eAIStatus value cast to int must be below 16. Slots left empty
	/// make the wrappers just run the base coroutine.
	/// </summary>
	public stAIStatusDelegate[] m_statusAI = new stAIStatusDelegate[16];

	/// <summary>
	/// Two pages of 60 s each give a 120 s cycle. The total is added to rather than reset, so this
	/// assumes a single call per AI.
	/// </summary>
	private void SetPage()
	{
		this.m_nTotalPageCount = 2;

		this.m_AIPageTime = new float[this.m_nTotalPageCount];

		this.m_AIPageTime[0] = 60.0f;
		this.m_AIPageTime[1] = 60.0f;

		for( int i =0; i < this.m_nTotalPageCount; i++)
			this.m_fTotalPageTime += this.m_AIPageTime[i];    
	}

	private void PageCheck()
	{
		this.m_AIElapseTime += Time.smoothDeltaTime;

		// This wraps elapsed time into the cycle and subtracts page lengths until the remainder is
		// ≤ 0. At 70 s, 70 − 60 = 10 > 0 and then 10 − 60 < 0, which gives page 1. At 130 s the
		// remainder is 10, which gives page 0. Before SetPage the total is 0 and the modulo yields
		// NaN, so the page is left unchanged.
		float tempTime = this.m_AIElapseTime % this.m_fTotalPageTime;

		for( int i =0; i < this.m_nTotalPageCount; i++)
		{
			tempTime -= this.m_AIPageTime[i];
			
			if( tempTime <= 0.0f)
			{
				this.m_nCurrentPage = i;                
				break;                
			}                        
		}
	}
  
	/// <summary>
	/// Empty and does not call base.HitStart.
	/// </summary>
	protected override void  HitStart()
	{
	}

	public override void  PreUpdateAI()
	{
		PageCheck();
	}

	public int m_nPageStep = 1;
	public bool m_Checker = false;
	public bool m_bSkillUse = false;
	public bool m_NormalAttackCycleComplete = false;
	public int m_nAttackCount = 0;
	public int m_nSkillCount = 0;
	public int m_nLastUseSkill = 0;
	public int m_nLastUseAttackIndex = 0;
	public List<SkillInstance> m_usedSkillList = new List<SkillInstance>();

	public override void InitAI()
	{
		base.InitAI();

		MakeCustomAI();

		SetPage();

		m_nLastHitCount = 0;
	}

	public SkillInstance GetSequenceSkill()
	{
	    List<SkillInstance> SkillInstanceList = GetSkillList();
		// m_nLastUseSkillID is treated as 1-based and must lie in 1..Count, or the indexer throws.
		// With 3 skills, ID 3 returns element 2 and then wraps back to 1. A null entry leaves the
		// pointer unchanged.
		int nIndex = m_nLastUseSkillID;

		SkillInstance skillData = SkillInstanceList[ nIndex - 1 ];
	    if(skillData != null)
		{
			m_nLastUseSkillID++;
			if( m_nLastUseSkillID >= SkillInstanceList.Count + 1 )
				m_nLastUseSkillID = 1;
		}
           
	    return skillData;
	}

	public IEnumerator RandomUseSkill()
	{
		List<SkillInstance> skillInstlist = GetSkillList();
		
		// The integer Random.Range excludes its upper bound, so the index is 0..Count−1. An empty
		// list gives 0, and the indexer then throws.
		int index = UnityEngine.Random.Range( 0, skillInstlist.Count );
		
		SkillInstance skillInstance = skillInstlist[ index ];
		if ( skillInstance != null )
		{
			// Runs the skill directly through ProcessSkill instead of queueing a SKILL status.
			ProcessSkill( skillInstance.SkillDataIndex, GetTargetCharacter(), true );
		}
		
		yield break;
	}
    
	public IEnumerator SequenceUseSkill()
	{
		SkillInstance skillInstance = GetSequenceSkill();
		if(skillInstance != null)
		{
			stGetCustomData GetCustomData = new stGetCustomData();
			GetCustomData.Temp_Int1 = skillInstance.SkillDataIndex;
			GetCustomData.Temp_Object1 = Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET ) as BaseObject;
			GetCustomData.Temp_Bool1 = true;

			AddNextAI(eAIStatus.E_AI_STATUS_SKILL, GetCustomData);
		}
		yield break;
	}

	public IEnumerator SocialProcess()
	{
		// A normal social goes straight to Idle. An action social plays the selected skill's first
		// or last social phase from its client data, waits for that phase to end, then queues the
		// follow-up status.
		if( (byte)m_socialType == (byte)eSocialType.E_SOCIAL_TYPE_NORMAL )
		{
			AddNextAI( eAIStatus.E_AI_STATUS_IDLE );
		}
		else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
		{
			SkillInstance skillInstance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
			// If the action is neither FIRST nor LAST, the defaults stay in place: fixed move with
			// a zero offset (so no movement) and an animation-end wait.
			eSkillAction actionType = (skillInstance != null) ? skillInstance.SkillAction : default(eSkillAction);
	        if(skillInstance != null)
            {
	            if(skillInstance.ClientDataSet.HasValue == true )
                {
					SkillClientDataSet stDataSet = (SkillClientDataSet)skillInstance.ClientDataSet;

	                int nMoveType = 0; //Fixed
			        Vector3 movePosition = Vector3.zero;
					float fMoveSpeed = 1.0f;

	                int nType = 0; //Animation
	                if(actionType == eSkillAction.E_SKILL_ACTION_FIRST)
	                {
						nType = (int)stDataSet.FIRST_SOCIAL_END_TYPE;
						nMoveType = (int)stDataSet.FIRST_SOCIAL_MOVE_TYPE;
						fMoveSpeed = stDataSet.FIRST_SOCIAL_MOVE_SPEED;
						movePosition = stDataSet.FIRST_SOCIAL_MOVE_POS;
	                }
					else if(actionType == eSkillAction.E_SKILL_ACTION_LAST)
					{
						nType = (int)stDataSet.LAST_SOCIAL_END_TYPE;
						nMoveType = (int)stDataSet.LAST_SOCIAL_MOVE_TYPE;
						fMoveSpeed = stDataSet.LAST_SOCIAL_MOVE_SPEED;
						movePosition = stDataSet.LAST_SOCIAL_MOVE_POS;
					}

	                if(nMoveType == 0)
	                {
	                    if ( movePosition.magnitude > 0.1 )
				        {
				            // For move type 0, the offset is rotated by the parent's rotation and
				            // added to the current position, with height dropped.
				            Vector3 NewPosition = Parent.SelfTransform.rotation * movePosition;
				            NewPosition = SelfTransform.position + NewPosition;
				            NewPosition.y = 0;
				            MoveDestination( NewPosition, fMoveSpeed );
				        }
	                }
	                else if(nMoveType == 1)
	                {
	                    if( movePosition.magnitude > 0.1 )
		                {
		                    BaseObject m_target = Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET ) as BaseObject;
					        if( m_target != null )
					        {
					            // For move type 1, the destination lies behind the target along
					            // the parent's forward axis, at the offset's length. For example,
					            // target (10,0,0), forward (1,0,0) and length 3 give (7,0,0).
					            Vector3 NewPosition = m_target.SelfTransform.position - (movePosition.magnitude * Parent.SelfTransform.forward);
					            NewPosition.y = 0;
					            MoveDestination( NewPosition, fMoveSpeed );
					        }
		                }
	                }


	                if(nType == 0)
	                {
						Animator animator = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
	                    if(animator != null)
	                    {
	                        AnimatorStateInfo currentInfo = animator.GetCurrentAnimatorStateInfo(0);
	                        AnimatorStateInfo nextInfo = animator.GetNextAnimatorStateInfo(0);

				            while (true)
				            {
					            currentInfo = animator.GetCurrentAnimatorStateInfo(0);
					            nextInfo = animator.GetNextAnimatorStateInfo(0);

					            // The wait has no timeout. It ends only when the current state is
					            // tagged SOCIAL, has finished (normalizedTime ≥ 1) and no
					            // transition is pending.
					            if (currentInfo.IsTag("SOCIAL") && nextInfo.length == 0 && currentInfo.normalizedTime >= 1.0f)
					            {
						            break;
					            }
								yield return new WaitForEndOfFrame();
				            }
	                    }
	                }
	                else if(nType == 2)
	                {
						// Waits one frame first, then until the object is within 0.1 of
						// m_prevMovePosition or the move component stops. Movement is stopped in
						// both cases.
						yield return new WaitForEndOfFrame();
	                    if( movePosition.magnitude > 0.1 )
		                {
							BaseMove moveComponent = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
							if (moveComponent != null)
							{
								while(true)
								{
									Vector3 pos = SelfTransform.position;
									pos.y = 0;

									if (Vector3.Distance(pos, m_prevMovePosition) < 0.1f )
									    break;

									if(moveComponent.IsMoving() == false)
									{
										break;
									}
									yield return new WaitForEndOfFrame();
								}
							}									
		                }
	                    StopDestination( false );
	                }
					else if(nType == 1)
					{
						float fTime = 0;
			            if(actionType == eSkillAction.E_SKILL_ACTION_FIRST)
			            	fTime = stDataSet.FIRST_SOCIAL_END_TIME;
						else if(actionType == eSkillAction.E_SKILL_ACTION_LAST)
							fTime = stDataSet.LAST_SOCIAL_END_TIME;

						// End type 1 simply waits the configured FIRST or LAST end time.
						yield return new WaitForSeconds( fTime ); 
					}

					if( (byte)m_socialType == (byte)eSocialType.E_SOCIAL_TYPE_NORMAL )
					{
						AddNextAI( eAIStatus.E_AI_STATUS_IDLE );
					}
					else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
					{
						// Only the FIRST phase continues into combat: instance type 0 queues a
						// normal attack, and any other type queues the reserved skill. The LAST
						// phase returns to Idle.
						if(skillInstance.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST)
						{
							stGetCustomData GetCustomData = new stGetCustomData();

							if( (byte)skillInstance.SkillInstanceType == 0 )
							{
								GetCustomData.Temp_Object1 = Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET ) as BaseObject;
								GetCustomData.Temp_Int1 = 0;
								GetCustomData.Temp_Bool1 = false;
								
								AddNextAI( eAIStatus.E_AI_STATUS_ATTACK, GetCustomData );
							}
							else
							{
								GetCustomData.Temp_Int1 = m_nReservationSkill;
								GetCustomData.Temp_Object1 = Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET ) as BaseObject;
								GetCustomData.Temp_Bool1 = m_bSkillID;
								GetCustomData.Temp_Bool2 = true; //개발자옵션
								GetCustomData.Temp_Object2 = null; //prevSkillPos
								AddNextAI( eAIStatus.E_AI_STATUS_SKILL, GetCustomData );
							}
						}
						else
							AddNextAI( eAIStatus.E_AI_STATUS_IDLE );
					}
	            }
	        }
	    }
		// If an action social has no selected skill or no client data, nothing is queued here.
		m_bUpdate = false;
		yield break;
	}

	public bool CheckNormalAttackCycle()
	{
		// Records the current normal attack index before reporting whether the base attack cycle
		// has completed.
		m_nLastUseAttackIndex = m_nNormalIndex;
		return m_bAttackCycled;
	}
    
	public override IEnumerator Idle()
	{
		if(m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate != null)
			m_statusAI[(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate();

		// The Update hook runs once per invocation before the base coroutine, and this coroutine
		// waits for the base one to finish. The wrappers below follow the same pattern.
		yield return StartCoroutine(base.Idle());
		m_bUpdate = false;
	}

	public override IEnumerator Attack()
	{
		if(m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate != null)
			m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate();
		
		yield return StartCoroutine(base.Attack());
		m_bUpdate = false;
	}

	public override IEnumerator Rest()
	{
		if(m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate != null)
			m_statusAI[(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate();
		
		yield return StartCoroutine(base.Rest());
		m_bUpdate = false;
	}

	public override IEnumerator Move()
	{
		if(m_statusAI[(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate != null)
			m_statusAI[(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate();
		
		yield return StartCoroutine(base.Move());
		m_bUpdate = false;
	}

	//Skill은 override
	public override IEnumerator Skill()
	{
		if(m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate != null)
			m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate();
		
		yield return StartCoroutine(base.Skill());
		m_bUpdate = false;
	}

	public override IEnumerator Die()
	{
		// Die also fades in the sub camera before its hook and the base death logic run.
		CameraController.Instance.FadeInSubCamera();

		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate != null)
			m_statusAI[(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate();
		
		yield return StartCoroutine(base.Die());
		m_bUpdate = false;
	}

	public override IEnumerator Social()
	{
		if(m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate != null)
			m_statusAI[(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate();
		
		yield return StartCoroutine(base.Social());
		m_bUpdate = false;
	}

	public override IEnumerator CrowdControl()
	{
		if (m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate != null)
			m_statusAI[(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate();
		
		yield return StartCoroutine(base.CrowdControl());
		m_bUpdate = false;
	}

	public override void ChangeStatus(eAIStatus status)
	{
		// Re-entering the current status fires neither Exit nor Enter.
		if(CurrentStatus == status)
			return;
		int curStatus = (int)CurrentStatus;
		int nextStatus = (int)status;

		if (m_statusAI[curStatus].ExitDelegate != null)
			m_statusAI[curStatus].ExitDelegate();

		base.ChangeStatus(status);

		// Enter runs after base.ChangeStatus, so hooks such as SkillEnter see the new status
		// already applied.
		if (m_statusAI[nextStatus].EnterDelegate != null)
			m_statusAI[nextStatus].EnterDelegate();
	}

	public void NormalAttack()
	{
		stGetCustomData GetCustomData = new stGetCustomData();
		
		GetCustomData.Temp_Object1 = Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET ) as BaseObject;
		GetCustomData.Temp_Int1 = 0;
		GetCustomData.Temp_Bool1 = false;

		AddNextAI( eAIStatus.E_AI_STATUS_ATTACK, GetCustomData );
	}

	public IEnumerator NormalSkill()
	{
		// Runs the base Skill coroutine without the SKILL Update hook.
		yield return StartCoroutine(base.Skill());
	}

	public void SequenceSkillUse()
	{
		// Alternates between calls: one call queues Idle and the next starts a sequential skill.
		// m_Checker is shared with RandomSkillUse, so the two methods alternate together.
		if(!m_Checker)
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
		if(!m_Checker)
		{
			// Unlike SequenceSkillUse, this switches status immediately through ChangeStatus, so
			// the Exit and Enter hooks fire at once.
			ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
			m_Checker = true;
		}
		else
		{			
			StartCoroutine(RandomUseSkill());
			m_Checker = false;
		}
	}

	public SkillInstance GetSkillInstance(int nSkillID)
	{
		SkillInstance skillInstance = null;
		
		List<SkillInstance> SkillInstanceList = GetSkillList();
		// The loop has no break, so with duplicate IDs the last match wins. If nothing matches,
		// the result is null.
		foreach( SkillInstance Instance in SkillInstanceList) 
		{
			if (Instance != null && Instance.SkillDataIndex == nSkillID)
			{
				skillInstance = Instance;
			}
		}
		return skillInstance;
	}

	//Skill Reservation
	public bool SkillReservation(SkillInstance instance)
	{
		bool bReservation = false;

		if(instance != null)
		{
			float fCoolTime = instance.GetRestCooltime();
			// Queues the skill only when its remaining cooldown is exactly zero and a SKILL status
			// may be added. Returns true only when it was queued.
			if(fCoolTime == 0.0f && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL) == true )
			{
				if ( instance.SkillDataIndex == 8005210 ) //무적 스킬
				{
					SetInvincible(5.0f);
				}

				stGetCustomData GetCustomData = new stGetCustomData();
				GetCustomData.Temp_Int1 = instance.SkillDataIndex;
				GetCustomData.Temp_Object1 = Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET ) as BaseObject;
				GetCustomData.Temp_Bool1 = true;
				GetCustomData.Temp_Bool2 = false;//개발자옵션
				GetCustomData.Temp_Object2 = null; //prevSkillPos
				AddNextAI( eAIStatus.E_AI_STATUS_SKILL, GetCustomData );
				
				bReservation = true;
			} 
		}
		return bReservation;
	}

	//스킬인덱스가 있는 경우 그스킬의 쿨타임이 가능한지 확인해줍니다.
	public bool SkillReservation(int SkillIndex)
	{
		bool bReservation = false;

		SkillInstance skillInstance = GetSkillInstance(SkillIndex);
		if(skillInstance != null && IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL) == true )
		{
			bReservation = SkillReservation(skillInstance);
		}
		return bReservation;
	}

	//스킬인덱스가 없을 경우 순차적으로 우선순위에 상관없이 가능한 스킬을 사용해줍니다.
	public void SkillReservationSequence()
	{
		bool bPossible = IsAddStatusPossible(eAIStatus.E_AI_STATUS_SKILL);
		if(bPossible == true)
		{
			// The pointer advances even when the cooldown blocks the reservation, so a skill on
			// cooldown is skipped until the rotation comes round again.
			SkillInstance Instance = GetSequenceSkill();
			SkillReservation(Instance);
		}
	}

	//Attack전부터 Attack순환 후 스킬실행 바로 전 프레임
	public void SetBeforeAttackIndex()
	{
		m_nLastUseAttackIndex = m_nNormalIndex;
	}
    
	public bool CheckCycledNormalAttack()
	{
		GameCharacter character = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
		// True when the character's attack count equals the current normal attack index.
		if(character != null && character.GetAttackCount() == m_nNormalIndex)
			return true;

		return false;
	}

	//커스텀 AI를 사용할 경우 정의해줍니다. 
	#region CustomAIActions
	public void MakeCustomAI()
	{
		//delegate를 Enter, Exit, Update에 Overriding 가능하도록 되어있습니다.
		m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].EnterDelegate =  new Enter(SkillEnter);
        
        m_statusAI[(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate = new Update(AttackUpdate);
		m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate = new Update(SkillUpdate);
		m_statusAI[(int)eAIStatus.E_AI_STATUS_SKILL].ExitDelegate = new Exit(SkillExit);
	}

	void SocialExit()
	{
	}

	public void AttackUpdate()
	{
		// Updates the recorded index only when the normal attack index has changed since the last
		// record.
		if(this.m_nLastUseAttackIndex == this.m_nNormalIndex)
			return;

		SetBeforeAttackIndex();
	}
    
	public void SkillEnter()
	{
		// Entering SKILL immediately tries to reserve the next skill in the rotation.
		SkillReservationSequence();
		m_bSkillStart = true;
	}

	public void SkillUpdate()
	{
	}

	public void SkillExit()
	{
		m_bSkillStart = false;
		// Leaving a skill clears the skill flag and resets the gold dungeon's anger gauge bar.
		BaseManager<GoldDungeonManager>.Instance.InitAngerGageBar();	
	}
	#endregion
}
