/*
 * MainCharacterAI runs the main character as a set of coroutine states: Idle, Move, Attack, Skill
 * and Die. Each state ends by queuing the next status with AddNextAI, and most states also clear
 * m_bUpdate before they return. In plain auto mode, Idle (through IdleStart) and Move choose
 * something to act on: the current target, a skill target after RunSkill fires, an enemy found by
 * SearchEnemy, or else the next point on the PathManager route indexed by m_nLastAutoPoint.
 * GetMovePosition then decides whether to attack from where the character stands or to approach
 * first. Attack and Skill wait for the parent to report a selected SkillInstance and then poll its
 * BEGIN_SKILL flag frame by frame. ProcessMove passes each move on to the sub-characters in
 * Child_AI, placing them by formation slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.AI;

public class MainCharacterAI : BaseAI
{
	/// <summary>
	/// Seconds that RunSkill adds to Time.time each time a call gets past its early checks. For
	/// example, a call at t=10 blocks the next auto skill until t=12.
	/// </summary>
	protected float m_fAutoSkillCooltime = 2f;

	/// <summary>
	/// Seconds that SwapCheck adds to Time.time once its flag check passes. For example, a swap
	/// attempt at t=10 blocks the next one until t=15.
	/// </summary>
	protected float m_fAutoSwapCooltime = 5f;

	/// <summary>
	/// Checked by RunSkill. SetAutoSkill writes it and IsAuto reads it.
	/// </summary>
	protected bool m_bAutoSkill;

	/// <summary>
	/// Checked by SwapCheck; while it is false, no auto swap is attempted.
	/// </summary>
	protected bool m_bAutoSwap;

	/// <summary>
	/// Earliest Time.time at which RunSkill may try again. The value 0 means no cooldown has
	/// started yet, so the first call is never blocked.
	/// </summary>
	protected float m_fEnableAutoSkillUseTime;

	/// <summary>
	/// Earliest Time.time at which SwapCheck may try again, with the same meaning for 0 as the
	/// auto-skill timestamp.
	/// </summary>
	protected float m_fEnableAutoSwapUseTime;

	/// <summary>
	/// Index into the PathManager route that auto mode walks. SetAuto resets it to 0 and arriving
	/// at a point moves it forward. Code that reads it treats -1 as "no path point".
	/// </summary>
	protected int m_nLastAutoPoint;

	/// <summary>
	/// Sub-character AIs that ProcessMove keeps in formation and that ProcessDie sets to zero HP.
	/// Child_AI returns this same list object, so callers fill it directly.
	/// </summary>
	private List<SubCharacterAI> m_listChildAI = new List<SubCharacterAI>();

	public List<SubCharacterAI> Child_AI
	{
		get
		{
			return this.m_listChildAI;
		}
	}

	public int LAST_AUTO_POINT
	{
		get
		{
			return this.m_nLastAutoPoint;
		}
		set
		{
			this.m_nLastAutoPoint = value;
		}
	}

	public override eAIType GetAIType()
	{
		return eAIType.E_AI_TYPE_MAIN_CHARACTER;
	}

	public override void InitAI()
	{
	}

	/// <summary>
	/// Builds a one-bit area mask from the index of the NavMesh area named "NotCharWalkable" and
	/// passes it to the move component as the mask to ignore. For example, area index 3 gives mask
	/// 1 &lt;&lt; 3 = 8.
	/// </summary>
	public override void InitNavArea()
	{
		int areaMask = 1 << NavMesh.GetAreaFromName("NotCharWalkable");
		this.MOVE_COMPONENT.SetIgnoreAreaMask(areaMask);
	}

	/// <summary>
	/// The previous mode is saved because base.SetAuto overwrites m_autoType. The route always
	/// restarts at point 0. If the previous mode was plain auto, the character is moving, and the
	/// mode afterwards is not joystick-auto (setting plain auto again counts), the move is cut off:
	/// Idle is queued and the agent stops.
	/// </summary>
	public override void SetAuto(eAIAutoType autoType)
	{
		eAIAutoType previousAutoType = this.m_autoType;
		base.SetAuto(autoType);
		this.m_nLastAutoPoint = 0;
		if (previousAutoType == eAIAutoType.E_AI_AUTO_ENABLE && this.m_eStatus == eAIStatus.E_AI_STATUS_MOVE && this.m_autoType != eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
			this.StopDestination(false);
		}
	}

	/// <summary>
	/// Chooses between dying, finishing a delayed move through _MoveCheck, moving to an adjusted
	/// position, and IdleStart. Each of these paths clears m_bUpdate before it leaves.
	/// </summary>
	public override IEnumerator Idle()
	{
		if (this.CheckInvalidSelf(this.m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
			this.m_bUpdate = false;
			yield break;
		}
		if (this.m_bDelayAfterMove)
		{
			this._MoveCheck();
			this.m_bUpdate = false;
			yield break;
		}
		// The target is read as a GameCharacter. A target of any other BaseObject type comes back
		// null here and leads straight to IdleStart.
		GameCharacter gameCharacter = this.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as GameCharacter;
		if (gameCharacter == null)
		{
			this.IdleStart();
		}
		else
		{
			Vector3 adjustPosition = BaseManager<AIManager>.Instance.GetAdjustPosition(this);
			// AIManager returns Vector3.zero when it has no adjustment to make, so a zero vector
			// means no correction move.
			if (adjustPosition == Vector3.zero)
			{
				this.IdleStart();
			}
			else
			{
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Object1 = adjustPosition;
				// Temp_Bool1 is true for this adjustment move, whereas the moves that IdleStart
				// queues pass false.
				stGetCustomData.Temp_Bool1 = true;
				stGetCustomData.Temp_Object2 = null;
				stGetCustomData.Temp_Object3 = null;
				stGetCustomData.Temp_Bool2 = false;
				this.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stGetCustomData);
			}
		}
		this.m_bUpdate = false;
		yield break;
	}

	/// <summary>
	/// Each pass does the following in order. It checks for death and drops an unusable target.
	/// Unless in joystick-auto mode, it looks up the attack range. In plain auto it re-aims at an
	/// enemy or path point. Pending reserved skills are handled before the generic arrival test. If
	/// the character has not arrived, it keeps driving MoveDestination. Joystick-auto reverts to
	/// plain auto whenever the move ends in Idle, Attack or Skill.
	/// </summary>
	public override IEnumerator Move()
	{
		if (this.CheckInvalidSelf(this.m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
			this.m_bUpdate = false;
			yield break;
		}
		BaseObject baseObject = this.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
		// CheckInvalidTarget returns true for a usable target. When it returns false, the parent's
		// target is cleared by throwing SET_TARGET with null, so later target reads in this pass
		// and other states see no target.
		if (!this.CheckInvalidTarget(baseObject))
		{
			stGetCustomData stGetCustomData = default(stGetCustomData);
			stGetCustomData.Temp_Object1 = null;
			BaseObject.ThrowObject(this.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stGetCustomData);
			baseObject = null;
		}
		if (this.m_autoType != eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
		{
			// If the parent returns null for the range query, attackRange stays at 0.
			float attackRange = 0f;
			float? customDataFloat;
			// A reserved skill asks for the range by skill index, with Temp_Bool1 false and
			// m_bSkillID saying how the index is read. Otherwise the range of the next normal
			// attack, m_nNormalIndex, is asked for with Temp_Bool1 true.
			if (this.m_nReservationSkill != 0)
			{
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Bool1 = false;
				stGetCustomData.Temp_Int1 = this.m_nReservationSkill;
				stGetCustomData.Temp_Bool2 = this.m_bSkillID;
				customDataFloat = this.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stGetCustomData);
			}
			else
			{
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Bool1 = true;
				stGetCustomData.Temp_Int1 = this.m_nNormalIndex;
				stGetCustomData.Temp_Bool2 = false;
				customDataFloat = this.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stGetCustomData);
			}
			if (customDataFloat != null)
			{
				attackRange = customDataFloat.Value;
			}
			if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE)
			{
				GameCharacter gameCharacter = this.SearchEnemy();
				if (gameCharacter != null)
				{
					BaseMove destMove = gameCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE, null, null, null) as BaseMove;
					Vector3 approachPoint;
					// GetMovePosition returns true when the enemy is already within range attackRange.
					// Otherwise it writes an approach point into approachPoint.
					bool bInRange = this.GetMovePosition(this.MOVE_COMPONENT, destMove, attackRange, out approachPoint);
					// When the enemy is in range, the character stops. It attacks only if the
					// attack timer allows; otherwise it turns to face the enemy on the direct line
					// between them and waits for a later pass.
					if (bInRange)
					{
						this.StopDestination(false);
						if (this.IsValidAttackTime())
						{
							stGetCustomData stGetCustomData = default(stGetCustomData);
							stGetCustomData.Temp_Object1 = gameCharacter;
							stGetCustomData.Temp_Int1 = 0;
							stGetCustomData.Temp_Bool1 = false;
							this.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stGetCustomData);
						}
						else
						{
							this.m_baseObject.SelfTransform.forward = (gameCharacter.SelfTransform.position - this.m_baseObject.SelfTransform.position).normalized;
						}
						this.m_bUpdate = false;
						yield break;
					}
					// The approach point becomes the destination that the arrival test below
					// measures against.
					this.m_movePosition = approachPoint;
				}
				else if (this.m_nLastAutoPoint >= 0)
				{
					Vector3 position = BaseManager<PathManager>.Instance.GetPosition(this.m_nLastAutoPoint);
					if (!(Vector3.Distance(this.SelfTransform.position, position) < 0.5f))
					{
						this.m_nLastAutoPoint = BaseManager<PathManager>.Instance.GetNearPathInfo(this.m_baseObject);
						if (this.m_nLastAutoPoint != -1)
						{
							this.m_movePosition = BaseManager<PathManager>.Instance.GetPosition(this.m_nLastAutoPoint);
						}
					}
				}
			}
		}
		// A zero vector means there is no destination. A destination lying exactly at the world
		// origin is handled the same way.
		if (this.m_movePosition.magnitude == 0f)
		{
			this.m_bUpdate = false;
			this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
			if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
			{
				this.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
			}
			yield break;
		}
		// Default arrival radius. A reserved skill may replace it with that skill's range.
		float arriveRange = 0.2f;
		if (this.m_nReservationSkill != 0)
		{
			SkillInstance skillInstance = this.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MASTER_SELECT_SKILL, this.m_nReservationSkill, null, null) as SkillInstance;
			// Tap-on-enemy toggle skills chase the current target itself until it is within skill
			// range and then queue Attack on it. If there is no target, this branch is skipped and
			// the 0.2 arrival test below applies. While chasing, the new destination and the skill
			// range fall through to that same test.
			if (skillInstance.SkillToggleType == eSkillDataToggleType.E_TYPE_TOGGLE_TAPTAP_ENEMY)
			{
				BaseObject target = this.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
				if (target != null)
				{
					stGetCustomData stGetCustomData = default(stGetCustomData);
					stGetCustomData.Temp_Bool1 = false;
					stGetCustomData.Temp_Int1 = this.m_nReservationSkill;
					stGetCustomData.Temp_Bool2 = this.m_bSkillID;
					arriveRange = this.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stGetCustomData);
					if (!this.RangeCheck(this.m_baseObject.SelfTransform.position, target.SelfTransform.position, arriveRange))
					{
						// Path drawing is switched off while chasing the target. It is switched
						// back on only on the joystick-auto hand-back below.
						BaseManager<MainCharacterController>.Instance.PathDraw = false;
						this.m_movePosition = target.SelfTransform.position;
					}
					else
					{
						this.StopDestination(false);
						stGetCustomData attackData = default(stGetCustomData);
						attackData.Temp_Object1 = target;
						attackData.Temp_Int1 = 0;
						attackData.Temp_Bool1 = false;
						this.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, attackData);
						this.m_bUpdate = false;
						arriveRange = 0.2f;
						if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
						{
							BaseManager<MainCharacterController>.Instance.PathDraw = true;
							this.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
						}
						yield break;
					}
				}
			}
			else
			{
				// Any other reserved skill measures range to the destination with 0.5 extra slack.
				// For example, with a range of 3, anything within 3.5 queues the Skill state on
				// the skill's own m_Target. Otherwise the character keeps moving and returns
				// early, skipping the generic arrival test.
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Bool1 = false;
				stGetCustomData.Temp_Int1 = this.m_nReservationSkill;
				stGetCustomData.Temp_Bool2 = this.m_bSkillID;
				arriveRange = this.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stGetCustomData);
				if (this.RangeCheck(this.m_baseObject.SelfTransform.position, this.m_movePosition, arriveRange + 0.5f))
				{
					this.StopDestination(false);
					stGetCustomData skillData = default(stGetCustomData);
					skillData.Temp_Int1 = this.m_nReservationSkill;
					skillData.Temp_Object1 = skillInstance.m_Target;
					skillData.Temp_Bool1 = this.m_bSkillID;
					skillData.Temp_Bool2 = true;
					skillData.Temp_Object2 = null;
					this.AddNextAI(eAIStatus.E_AI_STATUS_SKILL, skillData);
					this.m_bUpdate = false;
					arriveRange = 0.2f;
					if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
					{
						this.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
					}
					yield break;
				}
				if (this.MOVE_COMPONENT != null)
				{
					this.m_movePosition = this.MoveDestination(this.m_movePosition, 0f);
				}
				this.m_bUpdate = false;
				yield break;
			}
		}
		// Heights are dropped so that arrival depends only on horizontal distance.
		Vector3 selfPosition = this.m_baseObject.SelfTransform.position;
		Vector3 movePosition = this.m_movePosition;
		selfPosition.y = 0f;
		movePosition.y = 0f;
		if (this.RangeCheck(selfPosition, movePosition, arriveRange))
		{
			// Arriving with a reservation still pending queues Attack with no explicit target.
			// Attack then leaves at once because of the reservation check in its polling loop.
			if (this.m_nReservationSkill != 0)
			{
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Object1 = null;
				stGetCustomData.Temp_Int1 = 0;
				stGetCustomData.Temp_Bool1 = false;
				this.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stGetCustomData);
				this.m_bUpdate = false;
				arriveRange = 0.2f;
				if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
				{
					BaseManager<MainCharacterController>.Instance.PathDraw = true;
					this.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
				}
				yield break;
			}
			if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE)
			{
				// Vector3 == in Unity compares approximately. If the destination is the current
				// path point, the index advances and the character heads straight on to the next
				// point. If it was an approach point instead, the character stops and idles.
				bool reachedPathPoint = false;
				Vector3 pathPoint = BaseManager<PathManager>.Instance.GetPosition(this.m_nLastAutoPoint);
				if (pathPoint == this.m_movePosition)
				{
					this.m_nLastAutoPoint++;
					reachedPathPoint = true;
				}
				if (this.m_nLastAutoPoint != -1)
				{
					Vector3 nextPathPoint = BaseManager<PathManager>.Instance.GetPosition(this.m_nLastAutoPoint);
					if (reachedPathPoint)
					{
						this.m_movePosition = nextPathPoint;
						this.m_movePosition = this.MoveDestination(this.m_movePosition, 0f);
					}
					else
					{
						this.StopDestination(false);
						this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
						if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
						{
							this.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
						}
					}
				}
				else
				{
					this.StopDestination(false);
					this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
					if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
					{
						this.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
					}
				}
			}
			else
			{
				this.StopDestination(false);
				this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
				if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
				{
					this.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
				}
			}
		}
		else if (this.MOVE_COMPONENT != null)
		{
			this.m_movePosition = this.MoveDestination(this.m_movePosition, 0f);
			if (this.RangeCheck(this.SelfTransform.position, this.m_movePosition, 0.2f))
			{
				if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE)
				{
					if (this.m_nLastAutoPoint != -1)
					{
						Vector3 pathPoint = BaseManager<PathManager>.Instance.GetPosition(this.m_nLastAutoPoint);
						if (!this.RangeCheck(pathPoint, this.SelfTransform.position, 0.3f))
						{
							this.m_movePosition = pathPoint;
							this.m_movePosition = this.MoveDestination(this.m_movePosition, 0f);
						}
						else
						{
							this.StopDestination(false);
							this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
							if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
							{
								this.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
							}
						}
					}
				}
				else
				{
					this.StopDestination(false);
					this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
					if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
					{
						this.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
					}
				}
			}
		}
		// Also reached after a normal move step, so every path out of Move clears m_bUpdate.
		this.m_bUpdate = false;
	}

	/// <summary>
	/// Handles death, clears an unusable target, and falls back to Idle when there is no target. It
	/// then waits, one frame at a time, for the parent to report a selected SkillInstance, sets
	/// BEGIN_SKILL and polls until BEGIN_SKILL is cleared elsewhere. Death, a queued Skill or Move,
	/// a reserved skill, or crowd control ends the attack early, always after InitAttackTime.
	/// </summary>
	public override IEnumerator Attack()
	{
		if (this.CheckInvalidSelf(this.m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
			this.m_bUpdate = false;
			yield break;
		}
		BaseObject targetObject = this.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
		// Unlike Move, the invalid-target check here runs only on a non-null target. A null target
		// reaches the Idle fallback directly.
		if (targetObject != null && !this.CheckInvalidTarget(targetObject))
		{
			stGetCustomData stGetCustomData = default(stGetCustomData);
			stGetCustomData.Temp_Object1 = null;
			BaseObject.ThrowObject(this.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stGetCustomData);
			targetObject = null;
		}
		if (targetObject == null)
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
			this.m_bUpdate = false;
			yield break;
		}
		this.StopDestination(false);
		// Cleared before the swing. The non-auto repeat at the end happens only if this flag has
		// been set true again while the attack plays.
		this.m_bNormalAttackOn = false;
		bool bAddIndex = false;
		SkillInstance instance;
		for (;;)
		{
			instance = (this.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL, null, null, null) as SkillInstance);
			if (instance != null)
			{
				break;
			}
			yield return null;
		}
		instance.BEGIN_SKILL = true;
		while (instance.BEGIN_SKILL)
		{
			eAiStateType eAiStateType = this.CheckInvalidSelf(this.m_baseObject);
			if (eAiStateType == eAiStateType.E_AI_STATE_TYPE_DIE)
			{
				this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
				this.m_bUpdate = false;
				this.InitAttackTime();
				yield break;
			}
			if (this.IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
			{
				this.m_bUpdate = false;
				this.InitAttackTime();
				yield break;
			}
			if (this.IsNextAI(eAIStatus.E_AI_STATUS_MOVE))
			{
				this.m_bUpdate = false;
				this.InitAttackTime();
				yield break;
			}
			// Any reserved skill ends the attack early, so the reservation can be acted on from
			// the next state.
			if (!this.IsNextAI(eAIStatus.E_AI_STATUS_MOVE) && this.m_nReservationSkill != 0)
			{
				this.m_bUpdate = false;
				this.InitAttackTime();
				yield break;
			}
			if (eAiStateType == eAiStateType.E_AI_STATE_TYPE_CROWD)
			{
				this.AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL, default(stGetCustomData));
				this.m_bUpdate = false;
				this.InitAttackTime();
				yield break;
			}
			yield return null;
		}
		this.InitAttackTime();
		// Moves the combo on to the next normal attack and wraps past the character's attack
		// count. For example, with a count of 3, index 3 becomes 4, which exceeds 3, so it resets
		// to 1 and m_bAttackCycled becomes true.
		if (!bAddIndex)
		{
			GameCharacter gameCharacter = this.m_baseObject;
			this.m_nNormalIndex++;
			if (gameCharacter.GetAttackCount() < this.m_nNormalIndex)
			{
				this.m_nNormalIndex = 1;
				this.m_bAttackCycled = true;
			}
			else
			{
				this.m_bAttackCycled = false;
			}
			bAddIndex = true;
		}
		instance.BEGIN_SKILL = false;
		// Restarts the attack elapsed-time counter from zero once the swing has finished.
		this.m_bRunAttackElapsedTime = true;
		this.m_fAttackElapsedTime = 0f;
		// Plain auto may fire an auto skill first. It then looks up the next attack's range and
		// chains another Attack on a fresh SearchEnemy result when that enemy is in range and the
		// timer allows. Failing that, it queues Idle if nothing else is queued.
		if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE)
		{
			this.RunSkill();
			float attackRange = 0f;
			float? customDataFloat;
			if (this.m_nReservationSkill != 0)
			{
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Bool1 = false;
				stGetCustomData.Temp_Int1 = this.m_nReservationSkill;
				stGetCustomData.Temp_Bool2 = this.m_bSkillID;
				customDataFloat = this.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stGetCustomData);
			}
			else
			{
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Bool1 = true;
				stGetCustomData.Temp_Int1 = this.m_nNormalIndex;
				stGetCustomData.Temp_Bool2 = false;
				customDataFloat = this.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stGetCustomData);
			}
			if (customDataFloat != null)
			{
				attackRange = customDataFloat.Value;
			}
			GameCharacter enemy = this.SearchEnemy();
			// Unity's bool operator on enemy also rejects destroyed objects. Attacks only
			// chain when the target is valid and m_bSingleAttack is off.
			if (enemy && this.CheckInvalidTarget(enemy) && !this.m_bSingleAttack)
			{
				// The range test uses the newly found enemy's movable, the same enemy the attack is queued on.
				BaseMove destMove = enemy.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE, null, null, null) as BaseMove;
				Vector3 approachPoint;
				bool inRange = this.GetMovePosition(this.MOVE_COMPONENT, destMove, attackRange, out approachPoint);
				if (inRange && this.IsValidAttackTime())
				{
					// A Move that is already queued takes priority over chaining another attack.
					if (this.IsNextAI(eAIStatus.E_AI_STATUS_MOVE))
					{
						this.m_bUpdate = false;
						yield break;
					}
					stGetCustomData stGetCustomData = default(stGetCustomData);
					stGetCustomData.Temp_Object1 = enemy;
					stGetCustomData.Temp_Int1 = 0;
					stGetCustomData.Temp_Bool1 = false;
					this.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stGetCustomData);
					this.m_bUpdate = false;
					yield break;
				}
				else if (!this.IsNextAI())
				{
					this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
				}
			}
			else if (!this.IsNextAI())
			{
				this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
			}
		}
		else if (this.m_bNormalAttackOn && this.IsValidAttackTime())
		{
			stGetCustomData stGetCustomData = default(stGetCustomData);
			stGetCustomData.Temp_Object1 = null;
			stGetCustomData.Temp_Int1 = 0;
			stGetCustomData.Temp_Bool1 = false;
			this.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stGetCustomData);
		}
		else if (!this.IsNextAI())
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
		}
		// Makes sure some next state exists; when one is already queued, its status is logged.
		if (!this.IsNextAI())
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
		}
		else if (this.m_listNextAI.Count > 0)
		{
			stNextAI stNextAI = this.m_listNextAI[0];
			DebugCustom.Log("Attack ?????" + stNextAI.nextStatus.ToString(), DebugColor.yellow);
		}
		// The early exits above skip this. Only a completed swing runs the base-class Attack
		// coroutine, which is started through BaseAttack and waited on.
		yield return base.StartCoroutine(this.BaseAttack());
		yield break;
	}

	/// <summary>
	/// Cleanup after a skill is cut short. For the LANLEFEN instance type, an HaObject parent has
	/// its skill ended (only when a CameraController instance exists) and the scene skybox is
	/// restored. That type and skill-tree skills both drop the owner's selected skill and its
	/// previous-button entry in SkillManager. Other instance types are left untouched.
	/// </summary>
	private void _SetSkillForceInit(SkillInstance _instance)
	{
		if (_instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_LANLEFEN_SKILL)
		{
			HaObject haObject = this.m_baseObject.Parent as HaObject;
			if (haObject != null)
			{
				if (CameraController.Instance != null)
				{
					haObject.EndHavanaSkill();
				}
				RenderSettings.skybox = BaseManager<UIManager>.Instance.GameSceneSkyBoxMaterial;
			}
			BaseManager<SkillManager>.Instance.RemoveSelectedSkill(_instance.Owner);
			BaseManager<SkillManager>.Instance.RemoveSelectedPrevSkillButton(_instance.Owner, _instance.SkillDataIndex);
		}
		else if (_instance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE)
		{
			BaseManager<SkillManager>.Instance.RemoveSelectedSkill(_instance.Owner);
			BaseManager<SkillManager>.Instance.RemoveSelectedPrevSkillButton(_instance.Owner, _instance.SkillDataIndex);
		}
	}

	/// <summary>
	/// Runs a skill that has been queued. The reservation is cleared and a 0.1-second pause
	/// follows. It then waits for a selected skill whose NormalIndex is 0, starts the skill
	/// animation and polls BEGIN_SKILL. Disabled control, death, DOT state 4 and crowd control all
	/// cancel the skill through _SetSkillForceInit. Once finished, it chooses a social action, the
	/// next special-mode skill, or Idle.
	/// </summary>
	public override IEnumerator Skill()
	{
		if (this.CheckInvalidSelf(this.m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
			this.m_bUpdate = false;
			yield break;
		}
		this.StopDestination(false);
		// Cleared before the wait so that Move, Attack and IdleStart, which all branch on
		// m_nReservationSkill, stop treating this skill as pending.
		this.m_nReservationSkill = 0;
		this.m_bSkillID = false;
		yield return new WaitForSeconds(0.1f);
		SkillInstance instance;
		for (;;)
		{
			instance = (this.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL, null, null, null) as SkillInstance);
			// Selections with a non-zero NormalIndex are skipped, and the loop keeps waiting frame
			// by frame until a matching one appears.
			if (instance != null && instance.NormalIndex == 0)
			{
				break;
			}
			yield return null;
		}
		instance.BEGIN_SKILL = true;
		this.ChangeAniState(eAIStatus.E_AI_STATUS_SKILL, 0);
		while (instance.BEGIN_SKILL)
		{
			eAiStateType eAiStateType = this.CheckInvalidSelf(this.m_baseObject);
			if (this.ControlMode == eAIControlModeType.E_AI_CONTROL_ALL_DISABLE)
			{
				instance.BEGIN_SKILL = false;
				this._SetSkillForceInit(instance);
				this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
				this.m_bUpdate = false;
				yield break;
			}
			if (eAiStateType == eAiStateType.E_AI_STATE_TYPE_DIE)
			{
				instance.BEGIN_SKILL = false;
				this._SetSkillForceInit(instance);
				this.AddNextAI(eAIStatus.E_AI_STATUS_DIE, default(stGetCustomData));
				this.m_bUpdate = false;
				yield break;
			}
			// Asks the parent whether the DOT state with Temp_Int1 4 is active. If it is, the
			// skill is cancelled and the skill-cancel event is thrown, the same way as for crowd
			// control.
			stGetCustomData stGetCustomData = default(stGetCustomData);
			stGetCustomData.Temp_Int1 = 4;
			if (this.m_baseObject.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_DOT_STATE, stGetCustomData))
			{
				instance.BEGIN_SKILL = false;
				BaseObject.ThrowObject(this.m_baseObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_MAKE_SKILLCANCEL_BOARD, default(stGetCustomData));
				this._SetSkillForceInit(instance);
				this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
				this.m_bUpdate = false;
				yield break;
			}
			if (eAiStateType == eAiStateType.E_AI_STATE_TYPE_CROWD)
			{
				instance.BEGIN_SKILL = false;
				BaseObject.ThrowObject(this.m_baseObject.Parent, eThrowEventType.E_THROW_EVENT_TYPE_MAKE_SKILLCANCEL_BOARD, default(stGetCustomData));
				this._SetSkillForceInit(instance);
				this.AddNextAI(eAIStatus.E_AI_STATUS_CROWD_CONTROL, default(stGetCustomData));
				this.m_bUpdate = false;
				yield break;
			}
			yield return null;
		}
		// The selected skill is read from the character itself rather than from Parent, and only
		// for the special-type check below.
		SkillInstance selectSkill = this.m_baseObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL, null, null, null) as SkillInstance;
		bool? customDataBool = this.Parent.GetCustomDataBool(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_LAST_CONDITION, default(stGetCustomData));
		// A social action follows only when the parent reports the last-condition flag as true, no
		// special mode is active, and the finished skill is not a special-type instance.
		if (customDataBool != null && customDataBool.Value && this.m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_NONE && selectSkill != null && selectSkill.SkillInstanceType != eSkillInstanceType.E_SKILL_INSTANCE_SPECIAL)
		{
			stGetCustomData stGetCustomData = default(stGetCustomData);
			stGetCustomData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
			stGetCustomData.Temp_Int1 = 0;
			stGetCustomData.Temp_Object2 = null;
			this.AddNextAI(eAIStatus.E_AI_STATUS_SOCIAL, stGetCustomData);
		}
		else
		{
			bool nextSkillReserved = false;
			// Special mode moves one step per finished skill: BEGIN_SKILL becomes ATTACK_SKILL and
			// reserves the special skill, then ATTACK_SKILL becomes NONE and reserves the special
			// end skill. m_bForceSkill is set alongside the reservation. The mode advances even
			// when no skill is found, and in that case the Idle fallback below applies.
			if (this.m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_BEGIN_SKILL)
			{
				GameCharacter gameCharacter = this.m_baseObject;
				if (gameCharacter != null)
				{
					this.SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL;
					SkillInstance specialSkill = gameCharacter.GetSpecialSkill();
					if (specialSkill != null)
					{
						this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
						this.m_nReservationSkill = specialSkill.SkillDataIndex;
						this.m_bSkillID = true;
						this.m_bForceSkill = true;
						nextSkillReserved = true;
					}
				}
			}
			else if (this.m_aiSpecialMode == eAISpecialModeType.E_AI_SPECIAL_MODE_ATTACK_SKILL)
			{
				GameCharacter gameCharacter = this.m_baseObject;
				if (gameCharacter != null)
				{
					this.SpecialMode = eAISpecialModeType.E_AI_SPECIAL_MODE_NONE;
					SkillInstance specialEndSkill = gameCharacter.GetSpecialEndSkill();
					if (specialEndSkill != null)
					{
						this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
						this.m_nReservationSkill = specialEndSkill.SkillDataIndex;
						this.m_bSkillID = true;
						this.m_bForceSkill = true;
						nextSkillReserved = true;
					}
				}
			}
			if (!nextSkillReserved)
			{
				if (!this.IsNextAI())
				{
					this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
				}
				else if (this.IsNextAI(eAIStatus.E_AI_STATUS_SKILL))
				{
					this.ForceNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
				}
				else if (this.m_listNextAI.Count > 0)
				{
					stNextAI stNextAI = this.m_listNextAI[0];
					DebugCustom.Log("Skill 33?????" + stNextAI.nextStatus.ToString(), DebugColor.green);
				}
			}
		}
		this.m_bUpdate = false;
		yield break;
	}

	/// <summary>
	/// Each pass adds the smoothed frame time to the elapsed time that ProcessDie reset to 0.
	/// </summary>
	public override IEnumerator Die()
	{
		this.m_fElapsedTime += Time.smoothDeltaTime;
		this.m_bUpdate = false;
		yield break;
	}

	/// <summary>
	/// Compares horizontal distance only, and the bound is inclusive. For example, (0,5,0) and
	/// (3,0,4) are exactly 5 apart on the XZ plane, so a range of 5 returns true. Vector3 is a
	/// value type, so the caller's vectors are never changed.
	/// </summary>
	public override bool RangeCheck(Vector3 pos1, Vector3 pos2, float fRange = 0.1f)
	{
		bool result = false;
		float y = pos1.y;
		float y2 = pos2.y;
		pos1.y = 0f;
		pos2.y = 0f;
		if (Vector3.Distance(pos1, pos2) <= fRange)
		{
			result = true;
		}
		pos1.y = y;
		pos2.y = y2;
		return result;
	}

	/// <summary>
	/// Returns false unless the logged-in user's current main character has tree index
	/// KEI_TREE_INDEX and fDistance is at least 3. For example, 2.9 returns false and 3 returns
	/// true. When it returns true, the agent stops and Idle is queued unless the character is
	/// already idle.
	/// </summary>
	private bool RunKeiException(float fDistance)
	{
		GameCharacter currentMainCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID.ToString());
		if (currentMainCharacter == null)
		{
			return false;
		}
		if (currentMainCharacter.TreeIndex != HavanaGlobal.KEI_TREE_INDEX)
		{
			return false;
		}
		if (fDistance < 3f)
		{
			return false;
		}
		this.StopDestination(false);
		if (this.m_eStatus != eAIStatus.E_AI_STATUS_IDLE)
		{
			this.AddNextAI(eAIStatus.E_AI_STATUS_IDLE, default(stGetCustomData));
		}
		return true;
	}

	/// <summary>
	/// Chooses the character's next action while idle. A queued Attack, or a queued Move in
	/// joystick-auto mode, is left to run. In plain auto with enemy search enabled, the order is:
	/// the current or skill target, then a SearchEnemy result, then the route. Outside plain auto,
	/// a pending reservation queues Attack and joystick-auto returns to plain auto.
	/// </summary>
	protected virtual void IdleStart()
	{
		if (this.IsNextAI(eAIStatus.E_AI_STATUS_MOVE) && this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
		{
			return;
		}
		if (this.IsNextAI(eAIStatus.E_AI_STATUS_ATTACK))
		{
			return;
		}
		if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE && this.AutoSerachEnemy == eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_ENABLE)
		{
			BaseObject baseObject = this.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject;
			// An unusable target, or a target that is the character itself, is cleared on the
			// parent so that the search below starts fresh.
			if (baseObject != null && !this.CheckInvalidTarget(baseObject))
			{
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Object1 = null;
				BaseObject.ThrowObject(this.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stGetCustomData);
				baseObject = null;
			}
			if (baseObject == this.m_baseObject)
			{
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Object1 = null;
				BaseObject.ThrowObject(this.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, stGetCustomData);
				baseObject = null;
			}
			float attackRange = 0f;
			// When RunSkill fires, the acted-on object becomes the parent's skill target. A skill
			// target that is not a GameCharacter becomes null, which leads to an enemy search.
			if (this.RunSkill())
			{
				baseObject = (this.m_baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SKILL_TARGET, null, null, null) as GameCharacter);
			}
			float? customDataFloat;
			if (this.m_nReservationSkill != 0)
			{
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Bool1 = false;
				stGetCustomData.Temp_Int1 = this.m_nReservationSkill;
				stGetCustomData.Temp_Bool2 = this.m_bSkillID;
				customDataFloat = this.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stGetCustomData);
			}
			else
			{
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Bool1 = true;
				stGetCustomData.Temp_Int1 = this.m_nNormalIndex;
				stGetCustomData.Temp_Bool2 = false;
				customDataFloat = this.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, stGetCustomData);
			}
			if (customDataFloat != null)
			{
				attackRange = customDataFloat.Value;
			}
			// Unity's bool operator is false for destroyed objects as well as for null.
			if (baseObject)
			{
				// A dead target queues nothing this pass.
				if (baseObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
				{
					return;
				}
				BaseMove destMove = baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE, null, null, null) as BaseMove;
				Vector3 approachPoint = Vector3.zero;
				bool inRange = this.GetMovePosition(this.MOVE_COMPONENT, destMove, attackRange, out approachPoint);
				stGetCustomData stGetCustomData = default(stGetCustomData);
				if (inRange)
				{
					this.StopDestination(false);
					if (this.IsValidAttackTime())
					{
						// A queued Move takes priority over attacking.
						if (this.IsNextAI(eAIStatus.E_AI_STATUS_MOVE))
						{
							return;
						}
						stGetCustomData.Temp_Object1 = baseObject;
						stGetCustomData.Temp_Int1 = 0;
						stGetCustomData.Temp_Bool1 = false;
						this.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stGetCustomData);
					}
					else
					{
						this.m_baseObject.SelfTransform.forward = (baseObject.SelfTransform.position - this.m_baseObject.SelfTransform.position).normalized;
					}
					return;
				}
				// Out of range, so a Move to the approach point is queued instead of an attack.
				stGetCustomData.Temp_Object1 = approachPoint;
				stGetCustomData.Temp_Bool1 = false;
				stGetCustomData.Temp_Object2 = null;
				stGetCustomData.Temp_Object3 = null;
				stGetCustomData.Temp_Bool2 = false;
				this.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stGetCustomData);
			}
			else
			{
				if (this.AutoSerachEnemy == eAIAutoSearchEnemyType.E_AI_AUTO_SEARCH_ENEMY_DISABLE)
				{
					return;
				}
				GameCharacter gameCharacter = this.SearchEnemy();
				if (gameCharacter != null)
				{
					BaseMove destMove = gameCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE, null, null, null) as BaseMove;
					Vector3 approachPoint = Vector3.zero;
					bool inRange = this.GetMovePosition(this.MOVE_COMPONENT, destMove, attackRange, out approachPoint);
					stGetCustomData stGetCustomData = default(stGetCustomData);
					if (inRange)
					{
						this.StopDestination(false);
						if (this.IsValidAttackTime())
						{
							if (this.IsNextAI(eAIStatus.E_AI_STATUS_MOVE))
							{
								return;
							}
							stGetCustomData.Temp_Object1 = gameCharacter;
							stGetCustomData.Temp_Int1 = 0;
							stGetCustomData.Temp_Bool1 = false;
							this.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stGetCustomData);
						}
						else
						{
							this.m_baseObject.SelfTransform.forward = (gameCharacter.SelfTransform.position - this.m_baseObject.SelfTransform.position).normalized;
						}
						return;
					}
					stGetCustomData.Temp_Object1 = approachPoint;
					stGetCustomData.Temp_Bool1 = false;
					stGetCustomData.Temp_Object2 = null;
					stGetCustomData.Temp_Object3 = null;
					stGetCustomData.Temp_Bool2 = false;
					this.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stGetCustomData);
					return;
				}
				else
				{
					// With no enemy, the walk resumes from the nearest path point. If the
					// character is already within 0.1 of it, the pre-increment below stores the
					// next index and that point is used instead.
					this.m_nLastAutoPoint = BaseManager<PathManager>.Instance.GetNearPathInfo(this.m_baseObject);
					if (this.m_nLastAutoPoint != -1)
					{
						Vector3 position = BaseManager<PathManager>.Instance.GetPosition(this.m_nLastAutoPoint);
						stGetCustomData stGetCustomData = default(stGetCustomData);
						if (!this.RangeCheck(position, this.SelfTransform.position, 0.1f))
						{
							stGetCustomData.Temp_Object1 = position;
							stGetCustomData.Temp_Bool1 = false;
							stGetCustomData.Temp_Object2 = null;
							stGetCustomData.Temp_Object3 = null;
							stGetCustomData.Temp_Bool2 = false;
							this.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stGetCustomData);
						}
						else
						{
							position = BaseManager<PathManager>.Instance.GetPosition(++this.m_nLastAutoPoint);
							if (!this.RangeCheck(position, this.SelfTransform.position, 0.1f))
							{
								stGetCustomData.Temp_Object1 = position;
								stGetCustomData.Temp_Bool1 = false;
								stGetCustomData.Temp_Object2 = null;
								stGetCustomData.Temp_Object3 = null;
								stGetCustomData.Temp_Bool2 = false;
								this.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stGetCustomData);
							}
						}
					}
				}
			}
		}
		else
		{
			if (this.m_nReservationSkill != 0)
			{
				stGetCustomData stGetCustomData = default(stGetCustomData);
				stGetCustomData.Temp_Object1 = null;
				stGetCustomData.Temp_Int1 = 0;
				stGetCustomData.Temp_Bool1 = false;
				this.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, stGetCustomData);
				this.m_bUpdate = false;
				return;
			}
			if (this.m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
			{
				this.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
			}
		}
	}

	protected virtual void AttackStart()
	{
	}

	protected virtual void AttackEnd()
	{
	}

	protected virtual void SkillStart()
	{
	}

	protected virtual void SkillEnd()
	{
	}

	protected virtual void MoveStart()
	{
	}

	protected virtual void MoveEnd()
	{
	}

	protected virtual void DieStart()
	{
	}

	protected virtual void DieEnd()
	{
	}

	protected virtual void SocialStart()
	{
	}

	protected virtual void SocialEnd()
	{
	}

	/// <summary>
	/// After base.ProcessMove, the default control mode and arena mode stop here. Other modes need
	/// a swap object and a formation before children are moved. A child in vehicle-move mode heads
	/// for its vehicle, snapped to the NavMesh within 5, unless the main character is within 0.2 of
	/// that point. Every other child goes to its formation slot around the destination, or to the
	/// destination itself when it has no slot.
	/// </summary>
	public override void ProcessMove(Vector3 vectorPosition, bool bCollisionMove = false, bool bDelayAfterMove = false)
	{
		base.ProcessMove(vectorPosition, bCollisionMove, bDelayAfterMove);
		if (this.ControlMode == default(eAIControlModeType) || this.ControlMode == eAIControlModeType.E_AI_CONTROL_ARENA)
		{
			return;
		}
		SubCharacterAI subCharacterAI = null;
		BaseSwapCharacter swapObject = this.m_baseObject.SwapObject;
		if (swapObject == null)
		{
			return;
		}
		SwapCharacterPosition formation = swapObject.GetFormation(null);
		if (formation == null)
		{
			return;
		}
		Vector3 moveDirection = vectorPosition - this.SelfTransform.position;
		moveDirection.Normalize();
		// Slot offsets are rotated to face the direction of travel.
		Quaternion formationRotation = Quaternion.LookRotation(moveDirection);
		for (int i = 0; i < this.Child_AI.Count; i++)
		{
			subCharacterAI = this.Child_AI[i];
			if (!(subCharacterAI == null))
			{
				if (subCharacterAI.VEHICLE_TRANSFORM != null && subCharacterAI.VEHICLEMOVE_TYPE == eAIVehicleMoveType.E_AI_VEHICLE_MOVE_ENABLE)
				{
					Vector3 position = subCharacterAI.VEHICLE_TRANSFORM.position;
					NavMeshHit navMeshHit;
					if (NavMesh.SamplePosition(position, out navMeshHit, 5f, -1))
					{
						position = navMeshHit.position;
					}
					position.y = subCharacterAI.SelfTransform.position.y;
					if (!this.RangeCheck(this.SelfTransform.position, position, 0.2f))
					{
						stGetCustomData stGetCustomData = default(stGetCustomData);
						stGetCustomData.Temp_Object1 = position;
						stGetCustomData.Temp_Bool1 = bCollisionMove;
						stGetCustomData.Temp_Object2 = null;
						stGetCustomData.Temp_Object3 = null;
						stGetCustomData.Temp_Bool2 = false;
						subCharacterAI.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stGetCustomData);
					}
				}
				else
				{
					Transform slotTransform = formation.GetFormation(subCharacterAI.SUB_INDEX);
					if (slotTransform != null)
					{
						// Worked example: with the formation at local (0,0,0), a slot at (1,0,-2),
						// scale 1, and travel along +X, the rotation maps the offset to (-2,0,-1).
						// The slot stays two units behind the leader along the direction of
						// travel.
						Vector3 slotOffset = formationRotation * (formation.SelfTransform.localPosition + slotTransform.localPosition);
						slotOffset.Scale(slotTransform.lossyScale);
						Vector3 slotPosition = vectorPosition + slotOffset;
						// The slot keeps the destination's height before NavMesh sampling,
						// searching all areas (-1) within 5 units.
						slotPosition.y = vectorPosition.y;
						NavMeshHit slotHit;
						if (NavMesh.SamplePosition(slotPosition, out slotHit, 5f, -1))
						{
							slotPosition = slotHit.position;
						}
						// Idle or moving children are redirected at once. Children busy with
						// anything else get a Move queued to run after their current state.
						if (subCharacterAI.CurrentStatus == eAIStatus.E_AI_STATUS_IDLE || subCharacterAI.CurrentStatus == eAIStatus.E_AI_STATUS_MOVE)
						{
							subCharacterAI.ProcessMove(slotPosition, bCollisionMove, false);
						}
						else
						{
							stGetCustomData stGetCustomData = default(stGetCustomData);
							stGetCustomData.Temp_Object1 = slotPosition;
							stGetCustomData.Temp_Bool1 = bCollisionMove;
							stGetCustomData.Temp_Object2 = null;
							stGetCustomData.Temp_Object3 = null;
							stGetCustomData.Temp_Bool2 = false;
							subCharacterAI.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stGetCustomData);
						}
					}
					else if (subCharacterAI.CurrentStatus == eAIStatus.E_AI_STATUS_IDLE || subCharacterAI.CurrentStatus == eAIStatus.E_AI_STATUS_MOVE)
					{
						subCharacterAI.ProcessMove(vectorPosition, bCollisionMove, false);
					}
					else
					{
						stGetCustomData stGetCustomData = default(stGetCustomData);
						stGetCustomData.Temp_Object1 = vectorPosition;
						stGetCustomData.Temp_Bool1 = bCollisionMove;
						stGetCustomData.Temp_Object2 = null;
						stGetCustomData.Temp_Object3 = null;
						stGetCustomData.Temp_Bool2 = false;
						subCharacterAI.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, stGetCustomData);
					}
				}
			}
		}
	}

	protected override void ProcessAttack(BaseObject baseObject, int nNormalIndex = 0, bool bForce = false)
	{
		base.ProcessAttack(baseObject, nNormalIndex, bForce);
	}

	/// <summary>
	/// Always reports true, whatever the base call did.
	/// </summary>
	public override bool StopDestination(bool bNextAICheck = true)
	{
		base.StopDestination(bNextAICheck);
		return true;
	}

	/// <summary>
	/// Stops movement, resets Die's elapsed time and throws the character-die event before
	/// switching status and animation. Every non-null child then has its HP set to 0 through
	/// SET_HP.
	/// </summary>
	protected override void ProcessDie()
	{
		this.StopDestination(false);
		this.m_fElapsedTime = 0f;
		BaseObject.ThrowObject(this.Parent, eThrowEventType.E_THROW_EVENT_TYPE_CHARACTER_DIE, default(stGetCustomData));
		this.ChangeStatus(eAIStatus.E_AI_STATUS_DIE);
		this.ChangeAniState(eAIStatus.E_AI_STATUS_DIE, 0);
		if (this.m_listChildAI != null)
		{
			foreach (SubCharacterAI current in this.m_listChildAI)
			{
				if (!(current == null))
				{
					stGetCustomData stGetCustomData = default(stGetCustomData);
					stGetCustomData.Temp_Int1 = 0;
					BaseObject.ThrowObject(current.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, stGetCustomData);
				}
			}
		}
	}

	/// <summary>
	/// Returns true only when it fires a skill. Manual mode, the auto-skill flag being off,
	/// StateManager's end setting, or an active cooldown all block it. The cooldown is set before
	/// the target checks, so an attempt with no target still costs m_fAutoSkillCooltime. The ready
	/// HavanaSkill goes first, then skill-tree slots 0, 1 and 2 in that order; the first with no
	/// remaining cooldown is fired.
	/// </summary>
	protected virtual bool RunSkill()
	{
		if (BaseManager<AutoSkillManager>.Instance.IsManual)
		{
			return false;
		}
		if (!this.m_bAutoSkill)
		{
			return false;
		}
		if (BaseManager<StateManager>.Instance.SetEndSetting)
		{
			return false;
		}
		// For example, a call at t=10 pushes the timestamp to 12, so a call at t=11 returns false
		// and a call at t=12 may proceed.
		if (this.m_fEnableAutoSkillUseTime != 0f && this.m_fEnableAutoSkillUseTime > Time.time)
		{
			return false;
		}
		this.m_fEnableAutoSkillUseTime = Time.time + this.m_fAutoSkillCooltime;
		if (this.AI_TARGET == null)
		{
			return false;
		}
		SkillInstance havanaSkill = this.AI_TARGET.GetHavanaSkill();
		BaseObject baseObject = null;
		BaseObject allyObject = null;
		baseObject = (this.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as BaseObject);
		allyObject = BaseManager<CharacterManager>.Instance.GetNearRangeAllyCharacter(this.m_baseObject, 9999f, null);
		if (allyObject == null)
		{
			allyObject = this.m_baseObject;
		}
		if (baseObject == null)
		{
			return false;
		}
		if (havanaSkill != null && havanaSkill.GetRestCooltime() <= 0f)
		{
			BaseManager<SkillManager>.Instance.SkillImmediateFire(havanaSkill, true);
			return true;
		}
		SkillInstance firstSkill = this.AI_TARGET.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, 0);
		SkillInstance secondSkill = this.AI_TARGET.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, 1);
		SkillInstance thirdSkill = this.AI_TARGET.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL_TREE_USE, 2);
		bool firstReady = false;
		bool secondReady = false;
		bool thirdReady = false;
		if (firstSkill != null && firstSkill.GetRestCooltime() <= 0f)
		{
			firstReady = true;
		}
		if (secondSkill != null && secondSkill.GetRestCooltime() <= 0f)
		{
			secondReady = true;
		}
		if (thirdSkill != null && thirdSkill.GetRestCooltime() <= 0f)
		{
			thirdReady = true;
		}
		if (firstReady)
		{
			BaseManager<SkillManager>.Instance.SkillImmediateFire(firstSkill, true);
			return true;
		}
		if (secondReady)
		{
			BaseManager<SkillManager>.Instance.SkillImmediateFire(secondSkill, true);
			return true;
		}
		if (thirdReady)
		{
			BaseManager<SkillManager>.Instance.SkillImmediateFire(thirdSkill, true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true when a swap was requested. With nIndex -1, a random pick decides whether slot 1
	/// or slot 2 is tried first, and a slot must be valid and alive. NextSwapCharacter receives the
	/// slot number minus one. An explicit nIndex checks only that slot nIndex+1 is alive. For
	/// example, nIndex 0 checks slot 1 and passes 0.
	/// </summary>
	protected virtual bool SwapCheck(int nIndex = -1)
	{
		if (!this.m_bAutoSwap)
		{
			return false;
		}
		if (this.m_fEnableAutoSwapUseTime != 0f && this.m_fEnableAutoSwapUseTime > Time.time)
		{
			return false;
		}
		this.m_fEnableAutoSwapUseTime = Time.time + this.m_fAutoSwapCooltime;
		GameCharacter gameCharacter = this.m_baseObject;
		BaseSwapCharacter baseSwapCharacter = gameCharacter.SwapObject;
		if (baseSwapCharacter == null)
		{
			return false;
		}
		bool validSlot1 = baseSwapCharacter.IsValidCharacterIndex(1);
		bool validSlot2 = baseSwapCharacter.IsValidCharacterIndex(2);
		if (nIndex == -1)
		{
			// With integer arguments the upper bound is exclusive, so this returns 0 or 1 with
			// equal chance.
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				if (validSlot1 && !baseSwapCharacter.IsDieCheck(1))
				{
					baseSwapCharacter = BaseManager<SwapCharacterManager>.Instance.NextSwapCharacter(baseSwapCharacter, 0, 0);
					return true;
				}
				if (validSlot2 && !baseSwapCharacter.IsDieCheck(2))
				{
					baseSwapCharacter = BaseManager<SwapCharacterManager>.Instance.NextSwapCharacter(baseSwapCharacter, 1, 0);
					return true;
				}
			}
			else
			{
				if (validSlot2 && !baseSwapCharacter.IsDieCheck(2))
				{
					baseSwapCharacter = BaseManager<SwapCharacterManager>.Instance.NextSwapCharacter(baseSwapCharacter, 1, 0);
					return true;
				}
				if (validSlot1 && !baseSwapCharacter.IsDieCheck(1))
				{
					baseSwapCharacter = BaseManager<SwapCharacterManager>.Instance.NextSwapCharacter(baseSwapCharacter, 0, 0);
					return true;
				}
			}
		}
		else if (!baseSwapCharacter.IsDieCheck(nIndex + 1))
		{
			baseSwapCharacter = BaseManager<SwapCharacterManager>.Instance.NextSwapCharacter(baseSwapCharacter, nIndex, 0);
			return true;
		}
		return false;
	}

	/// <summary>
	/// After the base class handles the event, the AI-enable event also switches the character to
	/// plain auto mode.
	/// </summary>
	public override void ThrowEvent(eAI_ThrowEventType eventType, object[] parameters = null)
	{
		base.ThrowEvent(eventType, parameters);
		if (eventType == eAI_ThrowEventType.E_THROW_AI_ENABLE)
		{
			this.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
		}
	}

	public void SetAutoSkill(bool _bAutoMode = false)
	{
		this.m_bAutoSkill = _bAutoMode;
	}

	/// <summary>
	/// Reports only the auto-skill flag, not the m_autoType movement mode.
	/// </summary>
	public bool IsAuto
	{
		get
		{
			return this.m_bAutoSkill;
		}
	}

	/// <summary>
	/// Fisher–Yates shuffle in place. Each index i-1, from the end down to 1, swaps with a random
	/// index in [0, i). Empty and one-element lists are left unchanged.
	/// </summary>
	private void _Shuffle(List<SkillInstance> listData)
	{
		for (int i = listData.Count; i > 1; i--)
		{
			int swapIndex = MainCharacterAI.s_Random.Next(i);
			SkillInstance value = listData[swapIndex];
			listData[swapIndex] = listData[i - 1];
			listData[i - 1] = value;
		}
	}

	/// <summary>
	/// A single generator shared by every MainCharacterAI instance.
	/// </summary>
	protected static System.Random s_Random = new System.Random();

	/// <summary>
	/// Wraps base.Attack so that Attack can start it as a coroutine and wait for it to finish.
	/// </summary>
	[DebuggerHidden]
	private IEnumerator BaseAttack()
	{
		return base.Attack();
	}
}
