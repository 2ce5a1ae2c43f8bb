/*
 * Runs a straight-flying projectile skill that can pass through several characters. Init picks a
 * direction: toward a stored skill target or the nearest character, along the owner's facing, or a
 * Dir set beforehand. It then fixes a start point and an end point m_fMaxDistance ahead.
 * OnTriggerEnter only queues eligible characters into m_listCollision, and UpdateSkill applies
 * hit, knockback, pull and cooldown events to them, records them in m_listComplete so each is hit
 * once, and moves the missile. The skill ends at the end point, when passes run out, when a dot
 * run finishes, or after an enemy barrier sets m_bEnd.
 */
using UnityEngine;
using System.Collections.Generic;


public class SkillMissile : SkillBase
{
	private float m_fStartTime = 0f;

	/// <summary>
	/// Number of extra characters the missile may pass through, read from MISSILE_PASS in Init and
	/// decremented per non-dot hit; 0 ends the missile after its first hit, 2 after its third.
	/// </summary>
	private int m_nPassCount = 0;
	/// <summary>
	/// Counts OK updates since Init or since the last dot restart; UpdateSkill waits for two before
	/// checking for an end or moving.
	/// </summary>
	private int m_nUpdateCount = 0;

	BaseObject m_AttachCharacter = null;

	Vector3 m_StartPosition = Vector3.zero;
	float m_fSpeed = 10.0f;
	/// <summary>
	/// End point of the flight, fixed in Init; coming within 0.5 units of it ends the skill.
	/// </summary>
	Vector3 m_ResultPosition = Vector3.zero;
	Vector3 m_vectorDir = Vector3.zero;
	float m_fMaxDistance = 20.0f;
	/// <summary>
	/// 0 aims along the owner's facing, 1 aims at the chosen target's body bone when a target is
	/// found; any other value keeps the Dir assigned before Init.
	/// </summary>
	int m_nDirMode = 0;

	public Vector3 Dir
	{
		get{return m_vectorDir;}
		set{ m_vectorDir = value;}
	}

	public int DirMode
	{
		get{return m_nDirMode;}
		set{ m_nDirMode = value;}
	}
	
	public override eSkillType GetSkillType()
	{
		return eSkillType.E_SKILL_TYPE_MISSILE;
	}

	public float CURVED_VALUE { get; set; }
	
	/// <summary>
	/// Puts the fields declared here back to their initial values and empties the hit, effect and
	/// temporary lists, so a later Init starts without leftover targets or a set end flag.
	/// </summary>
	public override void DestroySkill()
	{
		base.DestroySkill();
		m_fStartTime = 0f;
		m_nPassCount = 0;
		m_fSpeed = 10f;
		m_nUpdateCount = 0;
		m_ResultPosition = Vector3.zero;
		m_vectorDir = Vector3.zero;
		m_nDirMode = 0;
		CURVED_VALUE = 0;
		m_StartPosition = Vector3.zero;
		m_bEnd = false;
		m_fMaxDistance = 20.0f;
		m_listCollision.Clear();
		m_listComplete.Clear();
		listTemp.Clear();
		strAttachbonename = string.Empty;
		m_AttachCharacter = null;
		listSkilleffect.Clear ();
	}
	
	/// <summary>
	/// Needs Owner, Template and, for modes other than 0 and 1, Dir to be set first; template
	/// values of zero for speed or distance keep the defaults of 10 and 20.
	/// </summary>
	public override void Init()
	{
		base.Init();

		m_fStartTime = Time.time;
		m_AttachCharacter = Owner;

		float fSpeed = Template.GetFloat (eSkillTemplateProperty.MISSILE_SPEED);
		
		if (fSpeed != 0f)
		{
			m_fSpeed = fSpeed;
		}

		float fMaxDistance = Template.GetFloat (eSkillTemplateProperty.MISSILE_DISTANCE);
		
		if (fMaxDistance != 0)
		{
			m_fMaxDistance = fMaxDistance;
		}
		
		m_nPassCount = Template.GetInteger (eSkillTemplateProperty.MISSILE_PASS);

		if (DirMode == 0 || DirMode == 1)
		{
			Transform attachTransform = null;

			//타겟지점 방향으로의 계산 최근 가까운 적 방향으로만.
			float fSearchRange = (float)Owner.Parent.GetCustomDataFloat (eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
			{
				GameCharacter target = null;



				// A target stored on the owner as the skill target takes precedence; only when
				// none is stored is the nearest character within the owner's search range used.
				if (Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SKILL_TARGET) != null)
				{
					GameCharacter temptarget = Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SKILL_TARGET) as GameCharacter;
					target = temptarget;
				}

				if (target == null)
				{
					target = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter (Owner, fSearchRange);
				}

				if (target != null && DirMode == 1)
				{
					// With DirMode 1 the SPLINE_1 bone is tried first, then the SPLINE bone, then
					// the target's root transform.
					Transform boneTransform = BaseObject.GetChildByName(target.SelfTransform, HavanaGlobal.SPLINE_1);
					if (boneTransform == null)
					{
						boneTransform = BaseObject.GetChildByName(target.SelfTransform, HavanaGlobal.SPLINE);
						if (boneTransform == null)
						{
							boneTransform = target.SelfTransform;
						}
					}
					// The direction runs from the missile's position before any attach-bone move
					// below to the chosen bone.
					Dir = boneTransform.position - SelfTransform.position;
				}
				else
				{
					Dir = Owner.SelfTransform.forward;
				}
				
				
				// When the owner has the named attach bone, the missile starts at that bone and
				// flies along its forward axis, overriding the aim chosen above in both modes.
				if (!string.IsNullOrEmpty(AttachBoneName))
				{
					attachTransform = BaseObject.GetChildByName(Owner.SelfTransform, AttachBoneName);
					if (attachTransform != null)
					{
						SelfTransform.position = attachTransform.position;
						Dir = attachTransform.forward;
					}
				}
				
				Dir.Normalize();
				
			}
		}

		SelfTransform.forward = Dir;
		
		m_StartPosition = SelfTransform.position;

		// Uses the normalized direction so the end point lies exactly m_fMaxDistance away; a start
		// of (0,0,0), Dir of (0,0,3) and distance 20 give (0,0,20).
		m_ResultPosition = SelfTransform.position + Dir.normalized * m_fMaxDistance;
		
	}

	/// <summary>
	/// Only queues contacts; hits are applied in UpdateSkill. Once m_bEnd is set, further contacts
	/// are ignored.
	/// </summary>
	private void OnTriggerEnter(Collider collider)
	{
		if(m_bEnd)
			return;

		SkillBarrier barrier = collider.gameObject.GetComponent<SkillBarrier>();
		// A barrier whose team differs from the caster's team stops the missile; UpdateSkill then
		// plays hit effects at the missile and ends the skill.
		if(barrier != null && (eHavanaTeamType)Skill_Instance.Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM) != barrier.TeamType)
		{
			m_bEnd = true;
			return;
		}

		BaseObject obj = collider.gameObject.GetComponent<BaseObject>();

		if (obj != null)
		{

			if (obj.GetObjectType () == eObjectType.E_OBJECT_TYPE_HA_OBJECT)
			{
				if(obj.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
					return;

				GameCharacter target = obj.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;

				if(!CheckTargetGrade(target))
					return;	


				// Both lists are checked so a character already waiting this update or already hit
				// is not queued again.
				if(_TargetCheck(obj) && !m_listCollision.Contains(target) && !m_listComplete.Contains(target))
				{
					m_listCollision.Add(target);
				}
			}
		}
	}
	/// <summary>
	/// Characters touched since the last update and waiting to be hit; emptied after each update.
	/// </summary>
	List<GameCharacter> m_listCollision = new List<GameCharacter>();
	/// <summary>
	/// Characters already hit; during a dot run it is emptied between ticks when Duplicate is 0, so
	/// the same characters can be hit again.
	/// </summary>
	List<GameCharacter> m_listComplete = new List<GameCharacter>();
	string strAttachbonename = string.Empty;
	List<string> listTemp = new List<string>();
	/// <summary>
	/// DeadTime effect components under the missile, gathered on the first update so they can be
	/// detached and finished when the missile ends.
	/// </summary>
	List<DeadTime> listSkilleffect = new List<DeadTime>();
	public override eSkillUpdateResult UpdateSkill()
	{
		eSkillUpdateResult eResult = base.UpdateSkill();

		// Gathered before the result check, so the list fills even on an update the base class
		// does not accept.
		if (listSkilleffect.Count == 0) 
		{
			DeadTime[] Effect = SelfObject.GetComponentsInChildren<DeadTime>();
			for (int i = 0; i<Effect.Length; i++) 
			{
				listSkilleffect.Add (Effect [i]);
			}
		}

		if(eResult != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
			return eResult;

		m_nUpdateCount++;

		_CalcTarget(m_listCollision);
		
		GameCharacter target = null;
		for(int i = 0; i < m_listCollision.Count; i++)
		{
			target = m_listCollision[ i ];

			if(target == null)
				continue;

			int nEndSkill = Template.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END);

			// 스킬 시스템 메모리 에러 수정
			if (Skill_Instance == null || Skill_Instance.ClientDataSet == null)
				continue;


			// A full hit happens only when the target does not end the skill and MISSILE_SKILL_END
			// is 0; otherwise only knockback and pull are applied.
			if(!(TargetEndSkill(target)) && nEndSkill == 0){
			CharacterStateDotEffect(target);
			
			System.Collections.Generic.List<stSkillEffectData?> EffectListData = new System.Collections.Generic.List<stSkillEffectData?>();
			
			Skill_Instance.ClientDataSet.Value.GetSkillEffectList(GetHitEffectName(), ref EffectListData);
			
			foreach (stSkillEffectData? effectDataNullable in EffectListData)
			{
				if (effectDataNullable.HasValue == false)
					continue;
				
				stSkillEffectData Effect = new stSkillEffectData();
				BaseManager<SkillManager>.Instance.FindBoneTrans(effectDataNullable.Value, target, out Effect);
				
				int comboType = Effect.nComboType;
				// A combo type of -1 applies to every combo; any other value must match the
				// current ComboType.
				if (comboType != -1 && comboType != (int)ComboType)
					continue;
				
				MakeEffect(Effect, target);
			}


				listTemp.Clear ();
				_RandomHitEffect(target);

				stGetCustomData has;
				has = new stGetCustomData();


    	        has.Temp_Object1 = Owner;
        	    has.Temp_Object2 = Template;
            	has.Temp_Object3 = Skill_Instance;
            	has.Temp_Int1 = ApplyState;
            	BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT, has);

            	// 넉백 기능 추가
            	List<string> listData = Template.GetListString (eSkillTemplateProperty.KNOCK_BACK_DISTANCE);
            	// KNOCK_BACK_DISTANCE holds one force per combo step at index ComboNumber - 1;
            	// entries "0" and "3.5" with ComboNumber 2 give force 3.5, while ComboNumber 0 or
            	// above the list count sends no knockback.
            	if (listData.Count >= ComboNumber && ComboNumber != 0)
            	{
	                // Knockback is horizontal: forward with y dropped and renormalized. The same
	                // struct is reused, so the hit fields set above also travel with this event.
	                Vector3 vectorVelocity = SelfTransform.forward;
	                vectorVelocity.y = 0;
	                vectorVelocity.Normalize ();
	                
	                float Force = System.Convert.ToSingle (listData [ComboNumber - 1]);
	                if (Force > 0)
	                {
	             	   has.Temp_Object1 = vectorVelocity;
	             	   has.Temp_Float1 = Force;
	             	   has.Temp_Float2 = 0.1f;
	             	   BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_KNOCKBACK, has);
	                }
		        }
		        _PullTarget(target);
			}	
			else
			{
				//스킬 넉백 수치 만큼 넉백되는 부분
			List<string> listData = Template.GetListString (eSkillTemplateProperty.KNOCK_BACK_DISTANCE);
			if (listData.Count >= ComboNumber && ComboNumber != 0)
			{
				Vector3 vectorVelocity = SelfTransform.forward;
				vectorVelocity.y = 0;
				vectorVelocity.Normalize ();
				
				float Force = System.Convert.ToSingle (listData [ComboNumber - 1]);
				if (Force > 0)
				{
					stGetCustomData has;
					has = new stGetCustomData();
					has.Temp_Object1 = vectorVelocity;
					has.Temp_Float1 = Force;
					has.Temp_Float2 = 0.1f;
					BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_KNOCKBACK, has);
				}
			}
			_PullTarget(target);
		}

			// A nonzero COOLTIME_SKILL sends the template to the target's parent with a
			// cooldown-decrease event.
			int nCooltimeDecrease = Template.GetInteger(eSkillTemplateProperty.COOLTIME_SKILL);

			if(nCooltimeDecrease != 0)
			{
				stGetCustomData decreaseCooltime;
				decreaseCooltime = new stGetCustomData();
				decreaseCooltime.Temp_Object1 = Template;
				BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME, decreaseCooltime);
			}

			m_listComplete.Add(target);
            
            // Dot hits do not use up passes; when passes run out, the break leaves the remaining
            // queued characters unhit and the clear below discards them.
            if (!DotSkill)
            {
                m_nPassCount--;
                if (m_nPassCount == -1)
                    break;
            }
		}
		
		m_listCollision.Clear();

		// Returns before the end checks and before moving, so the missile holds still until its
		// second update.
		if(m_nUpdateCount < 2)
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;

		// While a dot run is active, each tick restarts the update counter and returns DOT_WAIT
		// before the movement step.
		if(DotSkill && !DotSkillEnd)
		{
			m_nUpdateCount = 0;

			if(Duplicate == 0)
				m_listComplete.Clear();

			_InitDestCount();

			StartDot();
			
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_DOT_WAIT;
		}

		// Effects are unparented before despawning so they are no longer tied to the missile's
		// transform.
		if(Vector3.Distance(SelfTransform.position, m_ResultPosition) < 0.5f || m_nPassCount < 0 || (DotSkill && DotSkillEnd))
		{
			if(listSkilleffect.Count > 0)
			{
				for (int i = 0; i < listSkilleffect.Count; i++) 
				{
					if (listSkilleffect [i] == null) 
					{
						continue;
					}
					listSkilleffect [i].SelfTransform.parent = null;
					if (listSkilleffect [i].enabled == false) 
					{
						listSkilleffect [i].enabled = true;
					}
					listSkilleffect [i].DespawnEffect ();
				}
			}
			listSkilleffect.Clear ();

			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
		}

		Vector3 vectorTemp = Vector3.zero;

		//포물선 적용
		if (CURVED_VALUE != 0)
		{
			float t = Vector3.Distance (m_StartPosition, m_ResultPosition);
			float arrivalTime = t / m_fSpeed;
			
			Vector3 mp = (m_StartPosition + m_ResultPosition) * 0.5f;
			mp -= new Vector3 (0, CURVED_VALUE, 0);
			
			Vector3 r1 = m_StartPosition - mp;
			Vector3 r2 = m_ResultPosition - mp;
			
			float f = (Time.time - m_fStartTime) / arrivalTime;
			
			vectorTemp = Vector3.Slerp (r1, r2, f) + mp;
		}
		else
		{
			vectorTemp = Vector3.MoveTowards(SelfTransform.position, m_ResultPosition, m_fSpeed * Time.deltaTime);
		}


		// Straight step toward the end point at m_fSpeed units per second; MoveTowards stops at
		// the target point rather than passing it, so the 0.5 end check is reached.
		SelfTransform.position = Vector3.MoveTowards(SelfTransform.position, m_ResultPosition, m_fSpeed * Time.smoothDeltaTime);
		
		// Barrier stop: hit effects are created at the missile with no target, and existing
		// effects get 0.2 seconds before they finish.
		if(m_bEnd == true)
		{
			if(Skill_Instance != null)
			{
				// 스킬 시스템 메모리 에러 수정 (스테이지 넘어갔을 경우 null이 된다.)
				if(Skill_Instance.ClientDataSet != null)
				{
					System.Collections.Generic.List<stSkillEffectData?> EffectListData = new System.Collections.Generic.List<stSkillEffectData?>();
					
					Skill_Instance.ClientDataSet.Value.GetSkillEffectList(GetHitEffectName(), ref EffectListData);
					
					foreach (stSkillEffectData? effectDataNullable in EffectListData)
					{
						if (effectDataNullable.HasValue == false)
							continue;
						
						stSkillEffectData Effect = new stSkillEffectData();
						BaseManager<SkillManager>.Instance.FindBoneTrans(effectDataNullable.Value, null, out Effect);
						
						int comboType = Effect.nComboType;
						if (comboType != -1 && comboType != (int)ComboType)
							continue;
						
						MakeEffect(Effect);
					}
					listTemp.Clear ();
				}
			}

			if(listSkilleffect.Count > 0)
			{
				for (int i = 0; i < listSkilleffect.Count; i++) 
				{
					if (listSkilleffect [i] == null) 
					{
						continue;
					}
					listSkilleffect [i].SelfTransform.parent = null;
					if (listSkilleffect [i].enabled == false) 
					{
						listSkilleffect [i].enabled = true;
					}

					listSkilleffect [i].SetDeadTime (0.2f);
				}
			}
			listSkilleffect.Clear ();
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
		}

		return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
	}
}
