/*
 * Drives a summoned character's AI on top of SubCharacterAI. InitAI wires per-status enter, update
 * and exit callbacks into m_statusAI, sets up a two-page timer and enables auto mode. ChangeStatus
 * fires the old status's exit callback and the new status's enter callback around the base change.
 * Each state coroutine runs its status's update callback once, delegates to the base coroutine,
 * then clears m_bUpdate. While attacking, AttackUpdate switches to the skill status when the first
 * skill's active condition holds, and SkillEnter then queues the next skill in rotation.
 * SocialProcess moves, waits out a social action, then queues an attack, skill or idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SummonAI : SubCharacterAI
{
	public int m_nPageStep = 1;
	private float m_AIElapseTime;
	/// <summary>
	/// Sum of m_AIPageTime, used by PageCheck as the length of one full page cycle.
	/// </summary>
	private float m_fTotalPageTime;
	/// <summary>
	/// Length in seconds of each page, filled by SetPage; it holds m_nTotalPageCount entries.
	/// </summary>
	private float[] m_AIPageTime;
	private int m_nTotalPageCount;
	private int m_nCurrentPage;
	/// <summary>
	/// Alternation flag for SequenceSkillUse and RandomSkillUse. While false, the next call idles;
	/// while true, it uses a skill. Each call flips it.
	/// </summary>
	public bool m_Checker;
	public bool m_bSkillUse;
	
	public delegate void Enter();
	public delegate void Exit();
	public delegate void Update();
	public struct stAIStatusDelegate
	{
		public Enter EnterDelegate;
		public Update UpdateDelegate;
		public Exit ExitDelegate;
	}
	
	/// <summary>
	/// Callbacks indexed by (int)eAIStatus, so every status used here must cast to a value below
	/// 16. Unset entries stay null and are skipped by their callers.
	/// </summary>
	public stAIStatusDelegate[] m_statusAI = new stAIStatusDelegate[16];
	
	public bool m_NormalAttackCycleComplete;
	public int m_nAttackCount;
	public int m_nSkillCount;
	public int m_nLastUseSkill;
	public int m_nLastUseAttackIndex;
	public List<SkillInstance> m_usedSkillList = new List<SkillInstance> ();

	private int m_nLastHitCount;


	/// <summary>
	/// Builds two pages of 60 seconds each, which gives PageCheck a 120-second cycle.
	/// </summary>
	private void SetPage ()
	{
		m_nTotalPageCount = 2;
		
		m_AIPageTime = new float[m_nTotalPageCount];
		
		m_AIPageTime [0] = 60f;
		m_AIPageTime [1] = 60f;

		for (int i = 0; i < m_nTotalPageCount; ++i)
		{
			m_fTotalPageTime += m_AIPageTime [i];
		}
	}
	
	/// <summary>
	/// Adds the smoothed frame time and wraps it by the cycle length. It then subtracts page
	/// lengths until the remainder drops to zero or below; that page becomes current. With the
	/// 120-second cycle, elapsed 75 gives 75-60=15 and then 15-60=-45, so the result is page 1.
	/// Elapsed 30 gives page 0, and elapsed 125 wraps to 5, which is also page 0. SetPage must have
	/// run first, or the cycle length is zero and no page is picked.
	/// </summary>
	private void PageCheck ()
	{
		m_AIElapseTime += Time.smoothDeltaTime;
		
		float fRemainTime = m_AIElapseTime % m_fTotalPageTime;
		
		for (int i = 0; i < m_nTotalPageCount; ++i)
		{
			fRemainTime -= m_AIPageTime [i];
			
			if (fRemainTime <= 0) {
				m_nCurrentPage = i;
				break;
			}
		}
	}

	/// <summary>
	/// Empty override, so nothing runs at hit start for this AI.
	/// </summary>
	protected override void HitStart ()
	{}

	public override void PreUpdateAI ()
	{
		PageCheck ();
	}

	/// <summary>
	/// The base setup runs first. SetPage then sets the cycle length that PreUpdateAI's PageCheck
	/// divides by.
	/// </summary>
	public override void InitAI ()
	{
		base.InitAI ();
		MakeCustomAI ();
		SetPage ();

		m_nLastHitCount = 0;

		SetAuto (eAIAutoType.E_AI_AUTO_ENABLE);
	}

	/// <summary>
	/// Treats m_nLastUseSkillID as a 1-based position in the skill list. With 3 skills and an ID of
	/// 3, it returns list[2] and the ID wraps to 1. The ID only advances when the entry at that
	/// position is not null.
	/// </summary>
	public SkillInstance GetSequenceSkill ()
	{
		List<SkillInstance> skillList = GetSkillList ();

		int nLastSkillID = m_nLastUseSkillID;
		SkillInstance instance = skillList [nLastSkillID - 1];
		if (instance != null) {
			m_nLastUseSkillID++;
			if (m_nLastUseSkillID >= skillList.Count + 1) {
				m_nLastUseSkillID = 1;
			}
		}
		return instance;
	}

	/// <summary>
	/// Picks a uniformly random list index (Random.Range's upper bound is exclusive) and calls
	/// ProcessSkill at once. SequenceUseSkill, by contrast, queues a skill status.
	/// </summary>
	public IEnumerator RandomUseSkill ()
	{
		List<SkillInstance> skillList = GetSkillList ();

		int randomIndex = Random.Range (0, skillList.Count);
		SkillInstance instance = skillList [randomIndex];
		if (instance != null) {

			ProcessSkill (instance.SkillDataIndex, GetTargetCharacter (), true);
		}
		yield break;
	}

	/// <summary>
	/// Takes the next skill in rotation and queues the skill status with its data index and the
	/// parent's current target. Nothing is queued when that entry is null.
	/// </summary>
	public IEnumerator SequenceUseSkill ()
	{
		SkillInstance instance = GetSequenceSkill ();
		if (instance != null) {
			stGetCustomData data = new stGetCustomData ();
			data.Temp_Int1 = instance.SkillDataIndex;
			data.Temp_Object1 = Parent.GetCustomData (eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
			data.Temp_Bool1 = true;
			data.Temp_Bool2 = false;
			data.Temp_Object2 = null;
			AddNextAI (eAIStatus.E_AI_STATUS_SKILL, data);
		}
		yield break;
	}

	/// <summary>
	/// A normal social type just queues idle. An action social type reads the selected skill's
	/// client data, optionally moves, and waits by one of the end types. It then queues the
	/// follow-up action based on whether the skill is at its first or last action.
	/// </summary>
	public IEnumerator SocialProcess ()
	{
		if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
		}
		else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
		{
			SkillInstance instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
			eSkillAction skillAction = instance != null ? instance.SkillAction : default(eSkillAction);

			if ( instance != null )
			{
				if ( instance.ClientDataSet != null )
				{
					SkillClientDataSet stDataSet = instance.ClientDataSet.Value;
					
					int nMoveType = 0;
					Vector3 movePosition = Vector3.zero;
					float fMoveSpeed = 1;
					int nType = 0;
					// Chooses the FIRST_ or LAST_ field set by the skill's action. For any other
					// action, the defaults remain: move type 0 with a zero offset (so no move) and
					// end type 0.
					if ( skillAction == eSkillAction.E_SKILL_ACTION_FIRST )
					{
						nType = (int)stDataSet.FIRST_SOCIAL_END_TYPE;
						nMoveType = (int)stDataSet.FIRST_SOCIAL_MOVE_TYPE;
						fMoveSpeed = stDataSet.FIRST_SOCIAL_MOVE_SPEED;
						movePosition = stDataSet.FIRST_SOCIAL_MOVE_POS;
					}
					else if ( skillAction == eSkillAction.E_SKILL_ACTION_LAST )
					{
						nType = (int)stDataSet.LAST_SOCIAL_END_TYPE;
						nMoveType = (int)stDataSet.LAST_SOCIAL_MOVE_TYPE;
						fMoveSpeed = stDataSet.LAST_SOCIAL_MOVE_SPEED;
						movePosition = stDataSet.LAST_SOCIAL_MOVE_POS;
					}
					
					if ( nMoveType == 0 )
					{
						// Offsets of length 0.1 or less are treated as no movement.
						if ( movePosition.magnitude > 0.1 )
						{
							// The offset is relative to the parent's facing and anchored at this
							// object's position, then flattened to the ground. With the parent
							// turned to face +x, an offset of (0,0,2) becomes (2,0,0) added to the
							// current position.
							Vector3 direction = Parent.SelfTransform.rotation * movePosition;
							direction = SelfTransform.position + direction;
							
							direction.y = 0;
							
							MoveDestination (direction, fMoveSpeed);
						}
					}
					else if ( nMoveType == 1 )
					{
						if ( movePosition.magnitude > 0.1 )
						{
							BaseObject baseObject = Parent.GetCustomData ( eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
							if ( baseObject != null )
							{
							// Stands the offset's length short of the target along the parent's
							// forward axis. A target at (10,0,0), forward +x and an offset of
							// length 3 give a destination of (7,0,0).
							Vector3 direction = baseObject.SelfTransform.position - ( movePosition.magnitude * Parent.SelfTransform.forward );
							direction.y = 0.0f;
							
							MoveDestination ( direction , fMoveSpeed );
							}
						}
					}
					
					// End type 0 waits until layer 0 is in a state tagged SOCIAL with no pending
					// transition that has played through at least once. It checks once per frame
					// and has no time limit.
					if ( nType == 0 )
					{
						Animator ani = Parent.GetCustomData ( eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR ) as Animator;
						if ( ani != null )
						{
							AnimatorStateInfo info = ani.GetCurrentAnimatorStateInfo (0);
							AnimatorStateInfo next= ani.GetNextAnimatorStateInfo(0);
							while ( true)
							{
								info = ani.GetCurrentAnimatorStateInfo (0);
								next = ani.GetNextAnimatorStateInfo(0);

								if ( info.IsTag("SOCIAL") && next.length == 0 && info.normalizedTime >= 1.0f  )
								{
									break;
								}
								
								yield return new WaitForEndOfFrame();
							}
						}
					}
					else if ( nType == 2 )
					{
						// End type 2 waits one frame, then polls until this object is within 0.1
						// of m_prevMovePosition on the ground plane or the mover reports it has
						// stopped. It then stops the destination. If the offset is too small or no
						// mover exists, it stops at once.
						yield return new WaitForEndOfFrame();
						
						if ( movePosition.magnitude > 0.1 )
						{
							
							BaseMove moveComponent = Parent.GetCustomData (eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;

							if ( moveComponent != null)
							{
														
								while (true)
								{
									Vector3 pos = SelfTransform.position;
									pos.y = 0.0f;
									
									if ( Vector3.Distance (pos, m_prevMovePosition) < 0.1f)
									{
										break;
									}
									
									if (!moveComponent.IsMoving())
									{
										break;
									}
									
									yield return new WaitForEndOfFrame();
								}
							}
							
						}
						
						StopDestination (false);
					}
					else if ( nType == 1 )
					{
						// End type 1 waits a fixed time from the client data. For an action that
						// is neither first nor last, the time stays 0.
						float fTime = 0;
						if ( skillAction == eSkillAction.E_SKILL_ACTION_FIRST )
						{
							fTime = stDataSet.FIRST_SOCIAL_END_TIME;
						}
						else if ( skillAction == eSkillAction.E_SKILL_ACTION_LAST )
						{
							fTime = stDataSet.LAST_SOCIAL_END_TIME;
						}
						yield return new WaitForSeconds (fTime);
					}

					// m_socialType is read again here, after the waits above. A first action leads
					// into a normal attack or the reserved skill. Any other action goes to idle.
					if (m_socialType == eSocialType.E_SOCIAL_TYPE_NORMAL) {
						AddNextAI (eAIStatus.E_AI_STATUS_IDLE);
					} else if (m_socialType == eSocialType.E_SOCIAL_TYPE_ACTION) {
						stGetCustomData data = new stGetCustomData ();

						if (instance.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST) {
							if (instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_NORMAL) {
								data.Temp_Object1 = Parent.GetCustomData (eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
								// Normal-type skills continue with a normal attack at index 0
								// rather than a skill.
								data.Temp_Int1 = 0; 
								data.Temp_Bool1 = false;
								AddNextAI (eAIStatus.E_AI_STATUS_ATTACK, data);
							} else {
								// Queues the skill stored in m_nReservationSkill, carrying over
								// m_bSkillID as the ID-or-index flag, with the second flag set.
								int nID = m_nReservationSkill;
								bool bSkillID = false;
								if (m_bSkillID) {
									bSkillID = true;
								}
								
								data.Temp_Int1 = nID;
								data.Temp_Object1 = Parent.GetCustomData (eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
								data.Temp_Bool1 = bSkillID;
								data.Temp_Bool2 = true;
								data.Temp_Object2 = null;
								AddNextAI (eAIStatus.E_AI_STATUS_SKILL, data);
							}
						} else {
							AddNextAI (eAIStatus.E_AI_STATUS_IDLE);
						}
					}
				}
			}
		}
		
		// Reached on every path. With an action social type but no selected skill or no client
		// data, nothing is queued and only m_bUpdate is cleared.
		m_bUpdate = false;
		yield break;
	}

	/// <summary>
	/// Resets the elapsed time before switching, so idle timing starts from zero. Going through
	/// ChangeStatus also fires the exit and enter callbacks.
	/// </summary>
	protected override void ProcessIdle ()
	{
		m_fElapsedTime = 0;
		ChangeStatus (eAIStatus.E_AI_STATUS_IDLE);
		ChangeAniState (eAIStatus.E_AI_STATUS_IDLE, 0);
	}


	/// <summary>
	/// Besides returning the cycled flag, this records the current normal index as the last used
	/// attack index.
	/// </summary>
	public bool CheckNormalAttackCycle ()
	{
		m_nLastUseAttackIndex = m_nNormalIndex;
		return m_bAttackCycled;
	}

	public override IEnumerator Idle ()
	{
		// The status's update callback runs once per entry into this coroutine, not every frame.
		if (m_statusAI [(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate != null)
		{
			m_statusAI [(int)eAIStatus.E_AI_STATUS_IDLE].UpdateDelegate ();
		}

		// Holds the base idle back until Parent_AI is set.
		while ( Parent_AI == null)
		{
			yield return null;
		}

		yield return StartCoroutine (base.Idle ());

		m_bUpdate = false;
	}

	public override IEnumerator Attack ()
	{
		// AttackUpdate, registered by MakeCustomAI, runs here and may switch straight to the skill
		// status before the base attack starts.
		if (m_statusAI [(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate != null) 
		{
			m_statusAI [(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate ();
		}

		yield return StartCoroutine (base.Attack ());

		m_bUpdate = false;
	}

	public override IEnumerator Rest ()
	{
		// MakeCustomAI registers no rest callback, so unless one is assigned through the public
		// array, only the base coroutine runs.
		if ( m_statusAI [(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate != null )
		{
			m_statusAI [(int)eAIStatus.E_AI_STATUS_REST].UpdateDelegate ();
		}

		yield return StartCoroutine (base.Rest ());
		
		m_bUpdate = false;
	}

	
	public override IEnumerator Move ()
	{
		
		if ( m_statusAI [(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate != null )
		{
			m_statusAI [(int)eAIStatus.E_AI_STATUS_MOVE].UpdateDelegate ();
		}
		
		yield return StartCoroutine (base.Move ());
		
		m_bUpdate = false;
	}
	
	public override IEnumerator Skill ()
	{
		if ( m_statusAI [(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate != null )
		{
			m_statusAI [(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate ();
		}
		
		yield return StartCoroutine (base.Skill ());
		
		m_bUpdate = false;
	}
	
	public override IEnumerator Die ()
	{
		if ( m_statusAI [(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate != null )
		{
			m_statusAI [(int)eAIStatus.E_AI_STATUS_DIE].UpdateDelegate ();
		}
		
		yield return StartCoroutine (base.Die ());
		
		m_bUpdate = false;
	}
	
	public override IEnumerator Social ()
	{
		if ( m_statusAI [(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate != null )
		{
			m_statusAI [(int)eAIStatus.E_AI_STATUS_SOCIAL].UpdateDelegate ();
		}

		yield return StartCoroutine (base.Social ());
		
		m_bUpdate = false;
	}
	
	public override IEnumerator CrowdControl ()
	{
		// Like rest, die, move, social and idle, crowd control has no callback from MakeCustomAI.
		if ( m_statusAI [(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate != null )
		{
			m_statusAI [(int)eAIStatus.E_AI_STATUS_CROWD_CONTROL].UpdateDelegate ();
		}
		
		yield return StartCoroutine (base.CrowdControl ());
		
		m_bUpdate = false;
	}

	/// <summary>
	/// Plays the spawn animation and waits for it to finish. It then queues the first skill tagged
	/// as a skill with no target, or idle if there is none.
	/// </summary>
	public override IEnumerator Spawn ()
	{
		ChangeAniState (eAIStatus.E_AI_STATUS_SPAWN, 301);

		Animator ani = m_baseObject.Parent.GetCustomData (eCustomDataType.E_CUSTOM_DATA_TYPE_ANIMATOR) as Animator;
		if ( ani != null )
		{
			while ( true )
			{
				// Yields before the first check, so the state set by ChangeAniState is in effect
				// when the animator is read.
				yield return null;
				AnimatorStateInfo info = ani.GetCurrentAnimatorStateInfo (0);
				AnimatorStateInfo next = ani.GetNextAnimatorStateInfo (0);
				// Finished means played through past one full cycle with no transition pending.
				if ( info.normalizedTime > 1.0f && next.length == 0 )
				{
					break;
				}
			}
		}
		
		GameCharacter character = GetSelfCharacter();
		
		if( character != null )
		{		
				// Only the first entry of the tagged list is used, and only when it is not null.
				List<SkillInstance> skillTag = character.GetSkillsBySkillTag (eSkillInstanceType.E_SKILL_INSTANCE_SKILL);
				if ( skillTag != null && skillTag.Count != 0 && skillTag[0] != null )
				{
					stGetCustomData data = new stGetCustomData ();
					data.Temp_Int1 = skillTag[0].SkillDataIndex;
					data.Temp_Object1 = null;
					data.Temp_Bool1 = true;
					data.Temp_Bool2 = false;
					data.Temp_Object2 = null;
					
					AddNextAI ( eAIStatus.E_AI_STATUS_SKILL, data );
					m_bUpdate = false;
					yield break;
				}
		}
		
		AddNextAI (eAIStatus.E_AI_STATUS_IDLE);
		m_bUpdate = false;
	}

	protected override void ProcessSpawn ()
	{
		ChangeStatus (eAIStatus.E_AI_STATUS_SPAWN);
	}

	
	/// <summary>
	/// Exit callbacks run before the base status change and enter callbacks after it, so an enter
	/// callback such as SkillEnter already sees the new status.
	/// </summary>
	public override void ChangeStatus (eAIStatus status)
	{
		// Switching to the status already active does nothing, so neither callback fires again.
		if (CurrentStatus == status)
		{
			return;
		}
		
		int oldStatusIndex = (int)CurrentStatus;
		int newStatusIndex = (int)status;
		
		if (m_statusAI[oldStatusIndex].ExitDelegate != null)
		{
			m_statusAI[oldStatusIndex].ExitDelegate();
		}
		
		base.ChangeStatus(status);
		
		if (m_statusAI[newStatusIndex].EnterDelegate != null)
		{
			m_statusAI[newStatusIndex].EnterDelegate();
		}
	}

	/// <summary>
	/// Queues a normal attack at index 0 on the parent's current target.
	/// </summary>
	public void NormalAttack ()
	{
		stGetCustomData data = new stGetCustomData ();
		data.Temp_Object1 = Parent.GetCustomData (eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
		data.Temp_Int1 = 0;
		data.Temp_Bool1 = false;
		AddNextAI (eAIStatus.E_AI_STATUS_ATTACK, data);
	}

	/// <summary>
	/// Runs the base skill coroutine without the skill update callback and without clearing
	/// m_bUpdate.
	/// </summary>
	public IEnumerator NormalSkill ()
	{
		yield return StartCoroutine (base.Skill ());
	}

	/// <summary>
	/// Alternates between calls: the first queues idle, the next queues the next skill in rotation,
	/// and so on.
	/// </summary>
	public void SequenceSkillUse ()
	{
		if (!m_Checker) {
			AddNextAI (eAIStatus.E_AI_STATUS_IDLE);
			m_Checker = true;
		} else {
			StartCoroutine (SequenceUseSkill ());
			m_Checker = false;
		}
	}

	public void RandomSkillUse ()
	{
		if (!m_Checker) {
			// Unlike SequenceSkillUse, this changes status immediately, so the exit and enter
			// callbacks fire right away.
			ChangeStatus (eAIStatus.E_AI_STATUS_IDLE);
			m_Checker = true;
		} else {
			StartCoroutine (RandomUseSkill ());
			m_Checker = false;
		}
	}

	/// <summary>
	/// The loop does not stop at a match, so with duplicate data indexes the last match is
	/// returned. It returns null when there is no match.
	/// </summary>
	public SkillInstance GetSkillInstance (int nSkillID)
	{
		SkillInstance instance = null;
		List<SkillInstance> skillList = GetSkillList ();
		foreach (SkillInstance skillInstance in skillList) {
			if (skillInstance != null && skillInstance.SkillDataIndex == nSkillID) {
				instance = skillInstance;
			}
		}
		return instance;
	}

    bool m_bSkillStart = false;

	/// <summary>
	/// Queues the skill only when its cooldown has run out and a skill status may be added. It
	/// returns whether the skill was queued; a null instance returns false.
	/// </summary>
	public bool SkillReservation (SkillInstance instance)
	{

		bool bInvoke = false;
		if (instance != null) {
			float fRestCooltime = instance.GetRestCooltime ();
			if (fRestCooltime <= 0.0f && IsAddStatusPossible (eAIStatus.E_AI_STATUS_SKILL) ) {

				// For this one data index, SetInvincible is called with 5.0 before the skill is
				// queued.
				if (instance.SkillDataIndex == 8005210)
				{
					SetInvincible ( 5.0f );
				}
				
				stGetCustomData data = new stGetCustomData ();
				data.Temp_Int1 = instance.SkillDataIndex; 
				data.Temp_Object1 = Parent.GetCustomData (eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as BaseObject;
				data.Temp_Bool1 = true;
				data.Temp_Bool2 = false;
				data.Temp_Object2 = null;
				AddNextAI (eAIStatus.E_AI_STATUS_SKILL, data);
				bInvoke = true;
			}
		}
		
		return bInvoke;
	}

	/// <summary>
	/// Looks up the instance by data index. IsAddStatusPossible is also checked again inside the
	/// instance overload.
	/// </summary>
	public bool SkillReservation (int SkillIndex)
	{
		bool bInvoke = false;
		
		SkillInstance instance = GetSkillInstance (SkillIndex);
		if (instance != null) {
			if (IsAddStatusPossible (eAIStatus.E_AI_STATUS_SKILL)) {
				bInvoke = SkillReservation (instance);
			}
		}
		
		return bInvoke;
	}

	/// <summary>
	/// The rotation advances as soon as the add is possible. A skill still on cooldown is therefore
	/// skipped rather than retried on the next call.
	/// </summary>
	public void SkillReservationSequence ()
	{
		bool bAddPossible = IsAddStatusPossible (eAIStatus.E_AI_STATUS_SKILL);
		if (bAddPossible) {
			SkillInstance instance = GetSequenceSkill ();
			SkillReservation (instance);
		}
	}

	public void SetBeforeAttackIndex()
	{
		m_nLastUseAttackIndex = m_nNormalIndex;
	}

	/// <summary>
	/// True when the character's attack count equals the current normal index. It returns false if
	/// there is no character object.
	/// </summary>
	public bool CheckCycledNormalAttack()
	{
		GameCharacter character = Parent.GetCustomData (eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
		if (character != null && character.GetAttackCount() == m_nNormalIndex)
		{
			return true;
		}

		return false;
	}

	public override void AddNextAI (eAIStatus aiStatus, stGetCustomData stAiData = default(stGetCustomData))
	{
		base.AddNextAI (aiStatus, stAiData);
	}

	/// <summary>
	/// Only the skill status gets enter, update and exit callbacks, and only the attack status gets
	/// an update callback.
	/// </summary>
	public void MakeCustomAI ()
	{
		m_statusAI [(int)eAIStatus.E_AI_STATUS_SKILL].EnterDelegate = SkillEnter;
		m_statusAI [(int)eAIStatus.E_AI_STATUS_ATTACK].UpdateDelegate = AttackUpdate;
		m_statusAI [(int)eAIStatus.E_AI_STATUS_SKILL].UpdateDelegate = SkillUpdate;
		m_statusAI [(int)eAIStatus.E_AI_STATUS_SKILL].ExitDelegate = SkillExit;
	}

	void SocialExit ()
	{
	}

	private GameCharacter m_gameCharacter;
	/// <summary>
	/// Caches the game character on first use. It replaces m_usedSkillList with the current skill
	/// list and tests only its first entry.
	/// </summary>
	public void AttackUpdate ()
	{


		if (m_gameCharacter == null) {
			m_gameCharacter = Parent.GetCustomData (eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;
		}
		m_usedSkillList = GetSkillList ();
		if (m_usedSkillList.Count == 0) {
			return;
		}

		if (m_usedSkillList [0] == null) {
			return;
		}
		// When ConditionManager accepts the first skill's active condition, switching to the skill
		// status fires SkillEnter. That in turn reserves the next skill in rotation.
		if (BaseManager<ConditionManager>.Instance.RunConditionActiveSkill (m_gameCharacter, null, eConditionSkillCheckData.E_CONDITION_ACTIVE_SKILL, m_usedSkillList [0]))
		{
			ChangeStatus (eAIStatus.E_AI_STATUS_SKILL);
		}
	}

	/// <summary>
	/// Reserves the next rotation skill, then marks the skill as started.
	/// </summary>
	public void SkillEnter ()
	{
		SkillReservationSequence ();
		m_bSkillStart = true;
	}

	public void SkillUpdate ()
	{
	}

	public void SkillExit ()
	{
	}


}
