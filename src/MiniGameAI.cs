/*
 * Drives one mini-game character through idle, move, attack, skill and die behaviour with a single
 * coroutine started in Awake. Each frame the loop takes at most one queued transition from the
 * front of m_listNextAI and applies it through NextAI and the Process methods, which set m_eStatus
 * and the animation. It then runs the routine for the current status and waits for it to finish.
 * Those routines pick the next step either by queuing it with AddNextAI or by applying it at once
 * with ForceNextAI, so most transitions take effect on a later frame. SetMiniGameObject must
 * supply the controlled object first, and range, speed and attack delay differ between the player
 * team and other teams.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MiniGameAI : CacheObject
{
	/// <summary>
	/// Controlled character, null until SetMiniGameObject runs; Move, Attack and Skill read it
	/// without a null check, so it must be set before those statuses are entered.
	/// </summary>
	private MiniGameObject m_MiniObject;

	/// <summary>
	/// Destination of the current move. Move re-sends it every frame through MoveDestination, which
	/// overwrites it with the NavMesh-snapped point, and StopDestination resets it to zero.
	/// </summary>
	private Vector3 m_movePosition;

	/// <summary>
	/// Last destination handed to the move component, recorded by MoveDestination and zeroed by
	/// StopDestination.
	/// </summary>
	private Vector3 m_prevMovePosition;

	/// <summary>
	/// Status held before the latest ChangeStatus call.
	/// </summary>
	private eAIStatus m_ePrevStatus;

	private eAIStatus m_eStatus;

	/// <summary>
	/// Status routines indexed by the integer value of eAIStatus. Awake fills five slots, and the
	/// loop runs nothing for a status whose slot is empty or lies beyond the array.
	/// </summary>
	private MiniGameAI.UpdateFunction[] m_arrUpdateFunc = new MiniGameAI.UpdateFunction[16];

	/// <summary>
	/// While set, the loop adds to m_fAttackElapsedTime. Once that passes one second, it resets
	/// m_nNormalIndex to 1 and clears this flag.
	/// </summary>
	private bool m_bRunAttackElapsedTime;

	private float m_fAttackElapsedTime;

	/// <summary>
	/// Skill reserved for the next attack or skill step, with 0 meaning none. ProcessAttack turns a
	/// non-zero value into a skill, GetRange and Move take their range from it, and Skill,
	/// ProcessDie and the die paths reset it to 0.
	/// </summary>
	public int m_nReservationSkill;

	/// <summary>
	/// Passed to ProcessSkill along with the reserved skill and cleared together with it.
	/// </summary>
	public bool m_bSkillID;

	/// <summary>
	/// Handed to ProcessSkill by ProcessAttack and cleared right after that use.
	/// </summary>
	public bool m_bForceSkill;

	/// <summary>
	/// Set by ProcessMove; while true, Move ignores the target and only walks to m_movePosition
	/// until it arrives.
	/// </summary>
	private bool m_bCollisionMove;

	/// <summary>
	/// Normal attack index used when ProcessAttack is given 0; starts at 1.
	/// </summary>
	public int m_nNormalIndex = 1;

	/// <summary>
	/// Position recorded when a normal attack begins in range.
	/// </summary>
	public Vector3 m_AttackPosition;

	public bool m_bNormalAttackOn;

	/// <summary>
	/// FIFO of pending transitions. The loop applies one entry per frame from index 0, so several
	/// queued entries take several frames to run.
	/// </summary>
	private List<stNextAI> m_listNextAI = new List<stNextAI>();

	private BaseMove m_Move;

	/// <summary>
	/// Time.time at which IsValidAttackTime turns true again, set by InitAttackTime.
	/// </summary>
	private float m_fAttackEnableTime;

	public Vector3 MovePosition
	{
		get
		{
			return this.m_movePosition;
		}
		set
		{
			this.m_movePosition = value;
		}
	}

	public eAIStatus CurrentStatus
	{
		get
		{
			return this.m_eStatus;
		}
	}

	/// <summary>
	/// Caches the controlled object's move component on first access after the object is set, and
	/// stays null while no object is assigned.
	/// </summary>
	public BaseMove MOVE_COMPONENT
	{
		get
		{
			if (this.m_Move == null && this.m_MiniObject != null)
			{
				this.m_Move = this.m_MiniObject.MOVE_COMPONENT;
			}
			return this.m_Move;
		}
	}

	private void Awake()
	{
		this.m_arrUpdateFunc[1] = new MiniGameAI.UpdateFunction(this._UpdateIdle);
		this.m_arrUpdateFunc[3] = new MiniGameAI.UpdateFunction(this._UpdateMove);
		this.m_arrUpdateFunc[2] = new MiniGameAI.UpdateFunction(this._UpdateAttack);
		this.m_arrUpdateFunc[6] = new MiniGameAI.UpdateFunction(this._UpdateSkill);
		this.m_arrUpdateFunc[7] = new MiniGameAI.UpdateFunction(this._UpdateDie);
		base.StartCoroutine(this._CoroutineAI());
	}

	private Coroutine _UpdateIdle()
	{
		return base.StartCoroutine(this.Idle());
	}

	private Coroutine _UpdateMove()
	{
		return base.StartCoroutine(this.Move());
	}

	private Coroutine _UpdateAttack()
	{
		return base.StartCoroutine(this.Attack());
	}

	private Coroutine _UpdateSkill()
	{
		return base.StartCoroutine(this.Skill());
	}

	private Coroutine _UpdateDie()
	{
		return base.StartCoroutine(this.Die());
	}

	/// <summary>
	/// The queued transition is applied before the status routine runs, so the routine sees the
	/// status chosen on this frame. Waiting on the returned Coroutine means a long routine such as
	/// Attack blocks further dequeuing until it ends, and one extra frame then passes.
	/// </summary>
	public IEnumerator _CoroutineAI()
	{
		while (true)
		{
			if (this.m_listNextAI.Count != 0)
			{
				this.NextAI(this.m_listNextAI[0]);
				this.m_listNextAI.RemoveAt(0);
			}
			if (this.m_bRunAttackElapsedTime)
			{
				// smoothDeltaTime is added once per loop pass, so with steady 0.02 s frames it
				// takes about 50 passes to exceed 1 and reset the combo index.
				this.m_fAttackElapsedTime += Time.smoothDeltaTime;
				if (this.m_fAttackElapsedTime > 1f)
				{
					this.m_nNormalIndex = 1;
					this.m_fAttackElapsedTime = 0f;
					this.m_bRunAttackElapsedTime = false;
				}
			}
			int status = (int)this.m_eStatus;
			if (this.m_arrUpdateFunc.Length > status && this.m_arrUpdateFunc[status] != null)
			{
				Coroutine routine = this.m_arrUpdateFunc[status]();
				if (routine != null)
				{
					yield return routine;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Runs for one frame. A dead object queues Die, otherwise IdleStart picks the next step, and
	/// with no object assigned it does nothing.
	/// </summary>
	public virtual IEnumerator Idle()
	{
		if (this.m_MiniObject == null)
		{
			yield break;
		}
		if (this.m_MiniObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
		}
		else
		{
			this.IdleStart();
		}
		yield break;
	}

	/// <summary>
	/// Drops a dead target and asks MiniGameHandler for an enemy of this object's team type. With a
	/// target, being out of range queues Move and being in range after the attack delay queues
	/// Attack. In range during the delay it only turns to face the target, so Idle retries on the
	/// next frame.
	/// </summary>
	protected virtual void IdleStart()
	{
		if (this.m_MiniObject.TargetObject != null && this.m_MiniObject.TargetObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
		{
			this.m_MiniObject.TargetObject = null;
		}
		if (this.m_MiniObject.TargetObject == null && MiniGameHandler.Instance != null)
		{
			this.m_MiniObject.TargetObject = MiniGameHandler.Instance.GetEnemy(this.m_MiniObject.TeamType);
		}
		if (this.m_MiniObject.TargetObject != null)
		{
			BaseMove targetMove = this.m_MiniObject.TargetObject.MOVE_COMPONENT;
			Vector3 position = Vector3.zero;
			float range = this.GetRange();
			bool result = this.GetMovePosition(this.MOVE_COMPONENT, targetMove, range, out position);
			// Out of range queues a move to the contact point computed beside the target,
			// carrying the reserved skill so the move keeps it.
			if (!result)
			{
				this.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, new stGetCustomData
				{
					Temp_Object1 = position,
					Temp_Int1 = this.m_nReservationSkill,
					Temp_Bool1 = false,
					Temp_Object2 = null,
					Temp_Object3 = null,
					Temp_Bool2 = false
				});
			}
			else if (this.IsValidAttackTime())
			{
				this.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, new stGetCustomData
				{
					Temp_Object1 = this.m_MiniObject.TargetObject,
					Temp_Int1 = 0,
					Temp_Bool1 = false
				});
			}
			else
			{
				this.m_MiniObject.SelfTransform.forward = (this.m_MiniObject.TargetObject.SelfTransform.position - this.m_MiniObject.SelfTransform.position).normalized;
			}
		}
	}

	/// <summary>
	/// Marks the current skill state as started and waits until bSkillStart turns false, leaving
	/// early on death or once Move or Skill is queued. Afterwards it restarts the attack delay and
	/// then either chains another attack, queues Idle, or forces Idle at once.
	/// </summary>
	public virtual IEnumerator Attack()
	{
		if (this.m_MiniObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
			yield break;
		}
		MiniGame_SkillState skillstate = null;
		this.StopDestination(false);
		// Waits frame by frame until a controlled object exists.
		for (;;)
		{
			if (this.m_MiniObject != null)
			{
				skillstate = this.m_MiniObject.m_CurrentSkill;
				if (this.m_MiniObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
				{
					this.InitAttackTime();
					this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
					yield break;
				}
				// ProcessAttack builds m_CurrentSkill before switching to Attack, so this is the
				// state created for this attack.
				skillstate.bSkillStart = true;
				break;
			}
			yield return null;
		}
		// This loop never clears bSkillStart itself; it only polls it each frame.
		while (skillstate.bSkillStart)
		{
			if (this.m_MiniObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
			{
				this.m_MiniObject.bAttacking = false;
				this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
				this.InitAttackTime();
				yield break;
			}
			if (this.IsNextAI(eAIStatus.E_AI_STATUS_MOVE))
			{
				this.InitAttackTime();
				yield break;
			}
			if (this.IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
			{
				this.InitAttackTime();
				yield break;
			}
			yield return null;
		}
		this.InitAttackTime();
		if (this.m_MiniObject.TargetObject != null && this.m_MiniObject.TargetObject.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
		{
			BaseMove targetMove = this.m_MiniObject.TargetObject.MOVE_COMPONENT;
			Vector3 position = Vector3.zero;
			float range = this.GetRange();
			bool isGetMovePosition = this.GetMovePosition(this.MOVE_COMPONENT, targetMove, range, out position);
			// InitAttackTime has just run, so a player (delay 0) passes IsValidAttackTime at once
			// and chains the attack. Other teams fail the check during their 0.25 s delay, fall
			// back to Idle, and re-attack from IdleStart once the delay passes.
			if (isGetMovePosition && this.IsValidAttackTime())
			{
				if (this.IsNextAI(eAIStatus.E_AI_STATUS_MOVE))
				{
					yield break;
				}
				this.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, new stGetCustomData
				{
					Temp_Object1 = this.m_MiniObject.TargetObject,
					Temp_Int1 = 0,
					Temp_Bool1 = false
				});
				yield break;
			}
			if (!this.IsNextAI())
			{
				this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
				yield break;
			}
		}
		// Reached when the target is gone or dead, or when a transition is already queued. Idle is
		// applied immediately instead of queued, so any queued entries still run afterwards.
		this.ForceNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
		yield break;
	}

	public bool IsNextAI()
	{
		return 0 < this.m_listNextAI.Count;
	}

	/// <summary>
	/// Linear scan for any queued entry with the given status, wherever it sits in the queue.
	/// </summary>
	public bool IsNextAI(eAIStatus status)
	{
		for (int i = 0; i < this.m_listNextAI.Count; i++)
		{
			if (this.m_listNextAI[i].nextStatus == status)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Non-player teams wait 0.25 s before their next attack and players wait none; with no object
	/// the delay is 0. Returns the delay that was used.
	/// </summary>
	public float InitAttackTime()
	{
		float delay = 0f;
		if (this.m_MiniObject != null)
		{
			if (this.m_MiniObject.TeamType != eHavanaTeamType.E_TEAM_PLAYER)
			{
				delay = 0.25f;
			}
			else
			{
				delay = 0f;
			}
		}
		this.m_fAttackEnableTime = Time.time + delay;
		return delay;
	}

	public bool IsValidAttackTime()
	{
		return Time.time >= this.m_fAttackEnableTime;
	}

	/// <summary>
	/// Example: a player with reserved skill 0 gets 7.5, with 0xF gets 8, and with any other skill
	/// 3.5; every other team gets 2.5. Move repeats this table, so both must change together.
	/// </summary>
	private float GetRange()
	{
		float result = 2.5f;
		if (this.m_MiniObject.TeamType == eHavanaTeamType.E_TEAM_PLAYER)
		{
			if (this.m_nReservationSkill != 0)
			{
				if (this.m_nReservationSkill == 0xF)
				{
					result = 8f;
				}
				else
				{
					result = 3.5f;
				}
			}
			else
			{
				result = 7.5f;
			}
		}
		else
		{
			result = 2.5f;
		}
		return result;
	}

	/// <summary>
	/// Runs once per frame while moving. Unless this is a collision move, it first checks whether
	/// the target is in reach and the attack delay has passed, then queues Skill for a reserved
	/// skill or Attack otherwise. If not, it re-sends the destination and queues Idle on arrival.
	/// </summary>
	public virtual IEnumerator Move()
	{
		if (this.m_MiniObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
		{
			this.StopDestination(false);
			this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
			yield break;
		}
		if (this.MOVE_COMPONENT == null)
		{
			this.StopDestination(false);
			this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
			yield break;
		}
		// Same ranges as GetRange, plus speed 5 for the player team and 4 for others.
		float maxMoveAttackRange = 2.5f;
		float speed = 5f;
		if (this.m_MiniObject.TeamType == eHavanaTeamType.E_TEAM_PLAYER)
		{
			if (this.m_nReservationSkill != 0)
			{
				if (this.m_nReservationSkill == 0xF)
				{
					maxMoveAttackRange = 8f;
				}
				else
				{
					maxMoveAttackRange = 3.5f;
				}
			}
			else
			{
				maxMoveAttackRange = 7.5f;
			}
		}
		else
		{
			speed = 4f;
			maxMoveAttackRange = 2.5f;
		}
		if (!this.m_bCollisionMove)
		{
			if (this.m_MiniObject.TargetObject != null)
			{
				Vector3 position = Vector3.zero;
				bool isGetMovePosition = this.GetMovePosition(this.MOVE_COMPONENT, this.m_MiniObject.TargetObject.MOVE_COMPONENT, maxMoveAttackRange, out position);
				if (isGetMovePosition && this.IsValidAttackTime())
				{
					if (this.m_nReservationSkill != 0)
					{
						// Temp_Bool1 true reaches ProcessSkill as its bSkillID argument.
						this.AddNextAI(eAIStatus.E_AI_STATUS_SKILL, new stGetCustomData
						{
							Temp_Int1 = this.m_nReservationSkill,
							Temp_Object1 = this.m_MiniObject.TargetObject,
							Temp_Bool1 = true,
							Temp_Bool2 = false,
							Temp_Object2 = null
						});
						yield break;
					}
					this.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, new stGetCustomData
					{
						Temp_Object1 = this.m_MiniObject.TargetObject,
						Temp_Int1 = 0,
						Temp_Bool1 = false
					});
					yield break;
				}
			}
		}
		this.m_movePosition = this.MoveDestination(this.m_movePosition, speed);
		// Arrival means the agent reports no movement and at most 0.01 units remaining.
		if (!this.MOVE_COMPONENT.IsMoving() && this.MOVE_COMPONENT.GetRemainingDistance() <= 0.01f)
		{
			this.StopDestination(false);
			this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
		}
		yield break;
	}

	/// <summary>
	/// Like Attack, it starts the current skill state and polls bSkillStart, but gives up after 5
	/// seconds of summed smoothDeltaTime. Every exit path resets the reserved skill and m_bSkillID,
	/// so ProcessAttack does not reuse a finished skill.
	/// </summary>
	public virtual IEnumerator Skill()
	{
		if (this.m_MiniObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
		{
			this.StopDestination(false);
			this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
			yield break;
		}
		if (this.MOVE_COMPONENT == null)
		{
			this.StopDestination(false);
			this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
			yield break;
		}
		MiniGame_SkillState skillstate = null;
		this.StopDestination(false);
		for (;;)
		{
			if (this.m_MiniObject != null)
			{
				skillstate = this.m_MiniObject.m_CurrentSkill;
				if (this.m_MiniObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
				{
					this.InitAttackTime();
					this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
					this.m_nReservationSkill = 0;
					this.m_bSkillID = false;
					yield break;
				}
				skillstate.bSkillStart = true;
				break;
			}
			yield return null;
		}
		float ElapsedTime = 0f;
		while (skillstate.bSkillStart)
		{
			if (this.m_MiniObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
			{
				this.m_MiniObject.bAttacking = false;
				this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
				this.InitAttackTime();
				this.m_nReservationSkill = 0;
				this.m_bSkillID = false;
				yield break;
			}
			ElapsedTime += Time.smoothDeltaTime;
			if (ElapsedTime >= 5f)
			{
				// The timeout drops every pending transition, including any queued during the
				// skill, before queuing Idle.
				this.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
				this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
				this.InitAttackTime();
				this.m_nReservationSkill = 0;
				this.m_bSkillID = false;
				yield break;
			}
			yield return null;
		}
		if (!this.IsNextAI())
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
		}
		else if (this.IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
		{
			// The queued Skill is not removed: Idle is applied now and the queued skill still runs
			// on a later frame.
			this.ForceNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
		}
		else if (0 < this.m_listNextAI.Count)
		{
			stNextAI stNextAI = this.m_listNextAI[0];
			DebugCustom.Log("Skill 33?????" + stNextAI.nextStatus, DebugColor.green);
		}
		this.m_nReservationSkill = 0;
		this.m_bSkillID = false;
		yield break;
	}

	public virtual IEnumerator Die()
	{
		yield break;
	}

	/// <summary>
	/// Returns false without stopping when there is no object, the object is dead, or there is no
	/// move component. With bNextAICheck, a character in Move status with an empty queue also gets
	/// Idle queued; the routines here pass false and queue their own follow-up.
	/// </summary>
	public virtual bool StopDestination(bool bNextAICheck = true)
	{
		if (this.m_MiniObject == null)
		{
			return false;
		}
		if (this.m_MiniObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
		{
			return false;
		}
		if (this.MOVE_COMPONENT == null)
		{
			return false;
		}
		this.MOVE_COMPONENT.Stop();
		this.m_movePosition = Vector3.zero;
		this.m_prevMovePosition = Vector3.zero;
		if (bNextAICheck && this.m_listNextAI.Count == 0 && this.CurrentStatus == eAIStatus.E_AI_STATUS_MOVE)
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
		}
		return true;
	}

	/// <summary>
	/// Applies the transition at once and leaves the queue untouched.
	/// </summary>
	public void ForceNextAI(eAIStatus aiStatus, stGetCustomData stAiData = default(stGetCustomData))
	{
		stNextAI nextAI;
		nextAI.nextStatus = aiStatus;
		nextAI.stSetAiData = stAiData;
		this.NextAI(nextAI);
	}

	/// <summary>
	/// Unpacks the loosely typed stGetCustomData by status. Attack reads target, normal index and
	/// force flag; Move reads a boxed Vector3 destination, collision flag, skill and delay flag;
	/// Skill reads index, target, two flags and an optional position. Other statuses are ignored.
	/// </summary>
	protected virtual void NextAI(stNextAI nextAI)
	{
		switch (nextAI.nextStatus)
		{
		case eAIStatus.E_AI_STATUS_IDLE:
			this.ProcessIdle();
			break;
		case eAIStatus.E_AI_STATUS_ATTACK:
		{
			BaseObject baseObject = nextAI.stSetAiData.Temp_Object1 as BaseObject;
			int normalIndex = nextAI.stSetAiData.Temp_Int1;
			bool force = nextAI.stSetAiData.Temp_Bool1;
			this.ProcessAttack(baseObject, normalIndex, force);
			break;
		}
		case eAIStatus.E_AI_STATUS_MOVE:
		{
			// A destination that is not a boxed Vector3 skips ProcessMove and leaves the status
			// unchanged.
			Vector3? vector = nextAI.stSetAiData.Temp_Object1 as Vector3?;
			bool collisionMove = nextAI.stSetAiData.Temp_Bool1;
			int? skillIndex = nextAI.stSetAiData.Temp_Int1;
			bool delayAfterMove = nextAI.stSetAiData.Temp_Bool2;
			if (vector != null)
			{
				this.ProcessMove((Vector3)vector, collisionMove, delayAfterMove);
			}
			// A skill index that has a value overwrites the reservation, which is why IdleStart
			// passes the current reservation along to keep it across the move.
			if (skillIndex != null)
			{
				this.m_nReservationSkill = (int)skillIndex;
				this.m_bSkillID = true;
			}
			break;
		}
		case eAIStatus.E_AI_STATUS_SKILL:
		{
			int? skillIndex = nextAI.stSetAiData.Temp_Int1;
			BaseObject skillTarget = nextAI.stSetAiData.Temp_Object1 as BaseObject;
			bool useSkillID = nextAI.stSetAiData.Temp_Bool1;
			bool forceSkill = nextAI.stSetAiData.Temp_Bool2;
			Vector3? skillPosition = nextAI.stSetAiData.Temp_Object2 as Vector3?;
			// With no skill index the entry does nothing; a missing position becomes Vector3.zero.
			if (skillIndex != null)
			{
				this.ProcessSkill((int)skillIndex, skillTarget, useSkillID, forceSkill, skillPosition ?? Vector3.zero);
			}
			break;
		}
		case eAIStatus.E_AI_STATUS_DIE:
			this.ProcessDie();
			break;
		}
	}

	/// <summary>
	/// An index of 0 means reuse the stored normal index. A reserved skill turns the attack into
	/// that skill. Otherwise an out-of-range target forces an immediate move to the contact point,
	/// and an in-range one switches to Attack status and animation.
	/// </summary>
	protected virtual void ProcessAttack(BaseObject baseObject, int nNormalIndex = 0, bool bForce = false)
	{
		if (nNormalIndex == 0)
		{
			nNormalIndex = this.m_nNormalIndex;
		}
		if (this.m_MiniObject != null)
		{
			this.m_MiniObject.m_CurrentSkill = new MiniGame_SkillState();
			this.m_MiniObject.m_CurrentSkill.nSkillIndex = this.m_MiniObject.nNormalSkill;
			this.m_MiniObject.TargetObject = (baseObject as MiniGameObject);
			float range = this.GetRange();
			if (this.m_MiniObject.TargetObject != null && this.m_MiniObject.TargetObject.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
			{
				this.m_MiniObject.SelfTransform.forward = this.m_MiniObject.TargetObject.SelfTransform.position - this.m_MiniObject.SelfTransform.position;
			}
			if (this.m_nReservationSkill != 0)
			{
				this.ProcessSkill(this.m_nReservationSkill, baseObject, this.m_bSkillID, this.m_bForceSkill, default(Vector3));
				this.m_bForceSkill = false;
			}
			else
			{
				Vector3 approachPoint = Vector3.zero;
				bool inRange = false;
				if (this.m_MiniObject.TargetObject != null)
				{
					BaseMove selfMove = this.m_MiniObject.MOVE_COMPONENT;
					BaseMove targetMove = this.m_MiniObject.TargetObject.MOVE_COMPONENT;
					inRange = this.GetMovePosition(selfMove, targetMove, range, out approachPoint);
				}
				if (!inRange)
				{
					this.m_nNormalIndex = nNormalIndex;
					// Forced, not queued, so when this runs inside the loop the Move routine
					// already runs on this same pass.
					this.ForceNextAI(eAIStatus.E_AI_STATUS_MOVE, new stGetCustomData
					{
						Temp_Object1 = approachPoint,
						Temp_Bool1 = false,
						Temp_Object2 = null,
						Temp_Object3 = null,
						Temp_Bool2 = false
					});
				}
				else
				{
					this.m_nNormalIndex = nNormalIndex;
					this.m_AttackPosition = this.SelfTransform.position;
					this.ChangeStatus(eAIStatus.E_AI_STATUS_ATTACK);
					this.ChangeAniState(eAIStatus.E_AI_STATUS_ATTACK, 0);
					this.m_bNormalAttackOn = true;
				}
			}
		}
	}

	/// <summary>
	/// Stores the skill as the reservation, builds a fresh skill state with its index and target,
	/// and switches to Skill status. The Skill routine later sets bSkillStart on this state.
	/// </summary>
	protected virtual void ProcessSkill(int nSkill, BaseObject baseObject, bool bSkillID = false, bool bForceSkill = false, Vector3 position = default(Vector3))
	{
		this.m_nReservationSkill = nSkill;
		this.m_bSkillID = bSkillID;
		float range = this.GetRange();
		if (this.m_MiniObject != null)
		{
			this.m_MiniObject.m_CurrentSkill = new MiniGame_SkillState();
			this.m_MiniObject.m_CurrentSkill.nSkillIndex = nSkill;
			this.m_MiniObject.TargetObject = (baseObject as MiniGameObject);
		}
		this.ChangeStatus(eAIStatus.E_AI_STATUS_SKILL);
		this.ChangeAniState(eAIStatus.E_AI_STATUS_SKILL, 0);
	}

	protected virtual void ProcessIdle()
	{
		this.StopDestination(false);
		this.ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
		this.ChangeAniState(eAIStatus.E_AI_STATUS_IDLE, 0);
	}

	public virtual void ProcessMove(Vector3 vectorPosition, bool bCollisionMove = false, bool bDelayAfterMove = false)
	{
		this.m_movePosition = vectorPosition;
		this.m_bCollisionMove = bCollisionMove;
		this.ChangeStatus(eAIStatus.E_AI_STATUS_MOVE);
		this.ChangeAniState(eAIStatus.E_AI_STATUS_MOVE, 0);
	}

	protected virtual void ProcessDie()
	{
		if (this.m_nReservationSkill != 0)
		{
			this.m_bSkillID = false;
			this.m_nReservationSkill = 0;
		}
		this.ChangeStatus(eAIStatus.E_AI_STATUS_DIE);
		this.ChangeAniState(eAIStatus.E_AI_STATUS_DIE, 0);
	}

	public virtual void ChangeStatus(eAIStatus status)
	{
		this.m_ePrevStatus = this.m_eStatus;
		this.m_eStatus = status;
	}

	/// <summary>
	/// Attack and Skill turn the normal-attack change off and every other status turns it on. The
	/// status number then drives the object's animation, and the current position and rotation are
	/// stored as the object's original pose.
	/// </summary>
	public void ChangeAniState(eAIStatus status, int nTempData1 = 0)
	{
		if (status == eAIStatus.E_AI_STATUS_ATTACK)
		{
			if (this.m_MiniObject != null)
			{
				this.m_MiniObject.SetNormalAttackChange(false);
			}
		}
		else if (status == eAIStatus.E_AI_STATUS_SKILL)
		{
			if (this.m_MiniObject != null)
			{
				this.m_MiniObject.SetNormalAttackChange(false);
			}
		}
		else
		{
			this.m_MiniObject.SetNormalAttackChange(true);
		}
		if (this.m_MiniObject != null)
		{
			this.m_MiniObject.ChangeAniState((int)status);
			this.m_MiniObject.OriginalPosition = this.SelfTransform.position;
			this.m_MiniObject.OriginalRotate = this.SelfTransform.rotation;
		}
	}

	/// <summary>
	/// Snaps the requested point to the nearest NavMesh position within 5 units on any area and
	/// sends the agent there; a point more than 5 units from the mesh is sent unchanged. With no
	/// object, a dead object or no move component, it returns the current position without moving.
	/// </summary>
	protected Vector3 MoveDestination(Vector3 position, float fSpeed = 5f)
	{
		if (this.m_MiniObject == null)
		{
			return this.SelfTransform.position;
		}
		if (this.m_MiniObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
		{
			return this.SelfTransform.position;
		}
		if (this.MOVE_COMPONENT == null)
		{
			return this.SelfTransform.position;
		}
		this.MOVE_COMPONENT.SetSpeed(fSpeed);
		NavMeshHit navMeshHit;
		if (NavMesh.SamplePosition(position, out navMeshHit, 5f, -1))
		{
			position = navMeshHit.position;
		}
		this.m_prevMovePosition = position;
		this.MOVE_COMPONENT.MoveTo(position);
		return position;
	}

	/// <summary>
	/// Idle does nothing without an object, so the loop stays inert until this runs. Setting Idle
	/// status here makes the loop start from IdleStart.
	/// </summary>
	public void SetMiniGameObject(MiniGameObject _object)
	{
		this.m_MiniObject = _object;
		this.ChangeStatus(eAIStatus.E_AI_STATUS_IDLE);
	}

	/// <summary>
	/// Appends to the back of the queue; duplicates are kept and each runs in turn.
	/// </summary>
	public virtual void AddNextAI(eAIStatus aiStatus, stGetCustomData stAiData = default(stGetCustomData))
	{
		stNextAI item;
		item.nextStatus = aiStatus;
		item.stSetAiData = stAiData;
		this.m_listNextAI.Add(item);
	}

	/// <summary>
	/// NONE clears everything; any other status removes only entries with that status and keeps the
	/// rest in their order.
	/// </summary>
	public void ClearNextAI(eAIStatus aiStatus = eAIStatus.E_AI_STATUS_NONE)
	{
		if (aiStatus == eAIStatus.E_AI_STATUS_NONE)
		{
			this.m_listNextAI.Clear();
		}
		else
		{
			List<stNextAI> list = new List<stNextAI>();
			foreach (stNextAI current in this.m_listNextAI)
			{
				if (current.nextStatus != aiStatus)
				{
					list.Add(current);
				}
			}
			this.m_listNextAI.Clear();
			foreach (stNextAI current in list)
			{
				this.m_listNextAI.Add(current);
			}
			list.Clear();
		}
	}

	/// <summary>
	/// The contact point is the target's position pushed toward self by the target radius times
	/// HavanaGlobal.RADIUS_OFFSET, and "in range" means closer than 95% of fRange. Example: range
	/// 2.5 gives a 2.375 threshold; standing 4 units away with radius times offset of 1 puts the
	/// point 3 units off, so the result is false. A null target returns this object's own position
	/// and false.
	/// </summary>
	public bool GetMovePosition(BaseMove selfMove, BaseMove targetMove, float fRange, out Vector3 movePosition)
	{
		if (targetMove == null)
		{
			movePosition = selfMove.SelfTransform.position;
			return false;
		}
		// When both positions coincide the normalized direction is zero, so the contact point is
		// the target's own position.
		Vector3 direction = (selfMove.SelfTransform.position - targetMove.SelfTransform.position).normalized;
		Vector3 offset = direction * targetMove.GetRadius() * HavanaGlobal.RADIUS_OFFSET;
		movePosition = targetMove.SelfTransform.position + offset;
		float distance = Vector3.Distance(movePosition, selfMove.SelfTransform.position);
		return distance < fRange * 0.95f;
	}

	/// <summary>
	/// Stops the AI loop and every status routine started on this component.
	/// </summary>
	private void OnDestroy()
	{
		if (this != null)
		{
			base.StopAllCoroutines();
		}
	}

	/// <summary>
	/// Status routine starter; the loop yields on the returned Coroutine, and a null return skips
	/// that wait.
	/// </summary>
	public delegate Coroutine UpdateFunction();
}
