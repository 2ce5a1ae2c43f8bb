/*
 * Runs a homing projectile that follows one GameCharacter and hits only that character. The Target
 * setter caches the target's SPLINE bone as the aim point, and Init records the start point and
 * speed. Each UpdateSkill moves the missile straight or along an arc toward the aim point and
 * marks a collision on arrival or when OnTriggerEnter meets the target. After the base update, it
 * applies the hit, knockback, pull and cooldown events once and returns END. An enemy barrier
 * contact ends the skill without a hit.
 */
using UnityEngine;
using System.Collections.Generic;


public class SkillMissileTarget : SkillBase
{
	private float m_fStartTime = 0f;
	
	Vector3 m_StartPosition = Vector3.zero;
	float m_fSpeed = 10.0f;
	
	bool m_bCollision = false;
	
	/// <summary>
	/// SPLINE bone of the target, cached by the setter; when null, UpdateSkill aims at the target's
	/// root plus its capsule center.
	/// </summary>
	Transform m_DestTransform = null;

	GameCharacter m_Target = null;
	/// <summary>
	/// Must be set before Init, which copies it into LastTarget; setting null leaves the cached
	/// bone unchanged.
	/// </summary>
	public GameCharacter Target
	{
		get {return m_Target;}
		set
		{
			m_Target = value;
			
			if (m_Target != null)
			{
				m_DestTransform = BaseObject.GetChildByName(m_Target.SelfTransform, HavanaGlobal.SPLINE);
			}
		}
	}

	Vector3 m_OriginDir = Vector3.zero;


	public float m_fAttractionApplyDelayTime = 0f;
	float m_fAttractionIgnoreTime = 1f;
	float m_fAttractionPow = 0.45f;

	public float CURVED_VALUE { get; set; }


	public override eSkillType GetSkillType()
	{
		return eSkillType.E_SKILL_TYPE_MISSILE_TARGET;
	}
	
	public override void DestroySkill()
	{
		base.DestroySkill();
		m_fStartTime = 0f;
		m_StartPosition = Vector3.zero;
		m_fSpeed = 10f;
		
		m_bCollision = false;
		m_Target = null;
		m_bMakeHitEffect = false;
		m_bBarrierCollision = false;
		
		CURVED_VALUE = 0;

		listSkilleffect.Clear ();
	}
	
	/// <summary>
	/// Starts the arc timer and records the current position as the arc start; a MISSILE_SPEED of 0
	/// keeps the default speed of 10.
	/// </summary>
	public override void Init()
	{
		base.Init();

		LastTarget = m_Target;
		
		m_fAttractionIgnoreTime = 0f;

		m_fStartTime = Time.time;
		m_StartPosition = SelfTransform.position;
		
		m_bBarrierCollision = false;
		
		float fSpeed = Template.GetFloat (eSkillTemplateProperty.MISSILE_SPEED);

		if (fSpeed != 0f)
		{
			m_fSpeed = fSpeed;
		}
	}

	/// <summary>
	/// Set by an enemy barrier contact; it blocks later target collisions and makes UpdateSkill end
	/// without a hit.
	/// </summary>
	bool m_bBarrierCollision = false;
	
	/// <summary>
	/// A collision counts only for the assigned target after the grade check; other characters do
	/// not stop the missile.
	/// </summary>
	private void OnTriggerEnter(Collider collider)
	{
		SkillBarrier barrier = collider.gameObject.GetComponent<SkillBarrier>();
		if(barrier != null && (eHavanaTeamType)Skill_Instance.Owner.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM) != barrier.TeamType)
		{
			m_bBarrierCollision = true;
			return;
		}

		if(!m_bCollision && m_Target != null && !m_bBarrierCollision)
		{
			BaseObject obj = collider.gameObject.GetComponent<BaseObject>();
			
			if (obj != null)
			{
				if (obj.GetObjectType () == eObjectType.E_OBJECT_TYPE_HA_OBJECT)
				{
					BaseObject target = obj.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as BaseObject;

					if(!CheckTargetGrade(target as GameCharacter))
						return;

					if(target == m_Target)
					{
						m_bCollision = true;
					}
				}
			}	
		}
	}

	private bool m_bMakeHitEffect = false;

	List<DeadTime> listSkilleffect = new List<DeadTime>();

	/// <summary>
	/// Moves the missile before calling the base update, so it advances even on updates the base
	/// class does not accept.
	/// </summary>
	public override eSkillUpdateResult UpdateSkill()
	{
		if(m_Target == null)
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NOT_TARGET;
			
		// 타겟 변경으로 인한 미사일 튕기는 문제 해결
		GameCharacter target = null;
		if (target == null)
		{
			target = m_Target;
		}

		Transform DestTransform = m_DestTransform;
		Vector3 vectorDestPos = Vector3.zero;
		
		if(DestTransform == null)
		{
			// Without the bone, the aim point is the root position plus the capsule collider's
			// center offset.
			DestTransform = target.SelfTransform;
			
			CapsuleCollider cc = target.SelfObject.GetComponent<CapsuleCollider>();
			vectorDestPos = DestTransform.position;
			if(cc != null)
			{
				vectorDestPos += cc.center;
			}
		}
		else
		{
			vectorDestPos = DestTransform.position;
		}

		// MoveTowards or Lerp를 이용한 이동은 미사일 쏘는 지점과 타겟 까지의 거리가 가까울 수록 같은 속도 효과인 MoveTowards는 심하게 빨라지게 됨.

		Vector3 vectorTemp = Vector3.zero;

		// The pivot is the midpoint lowered by CURVED_VALUE; start (0,0,0), aim (0,0,20) and value
		// 5 give pivot (0,-5,10), offsets (0,5,-10) and (0,5,10), and at f = 0.5 the point
		// (0,6.18,10).
		if (CURVED_VALUE != 0)
		{
			float t = Vector3.Distance (m_StartPosition, vectorDestPos);
			float arrivalTime = t / m_fSpeed;
			
			Vector3 mp = (m_StartPosition + vectorDestPos) * 0.5f;
			mp -= new Vector3 (0, CURVED_VALUE, 0);
			
			Vector3 r1 = m_StartPosition - mp;
			Vector3 r2 = vectorDestPos - mp;
			
			// Vector3.Slerp clamps f to 1, so after arrivalTime the missile rests on the aim
			// point; both values come from the current aim point, so a moving target reshapes the
			// arc each update.
			float f = (Time.time - m_fStartTime) / arrivalTime;
			
			vectorTemp = Vector3.Slerp (r1, r2, f) + mp;
		}
		else
		{
			vectorTemp = Vector3.MoveTowards(SelfTransform.position, vectorDestPos, m_fSpeed * Time.deltaTime);
		}



		Vector3 vectorDir = (vectorTemp - SelfTransform.position).normalized;
		// Forward changes only when the missile actually moved, so it is never set to a zero
		// vector.
		if (Target != null && vectorDir != Vector3.zero)
		{
			SelfTransform.forward = vectorDir;
		}
		SelfTransform.position = vectorTemp;

		// Arriving within 0.1 units counts as a collision even without a trigger contact.
		if(Vector3.Distance(vectorTemp, vectorDestPos) < 0.1f)
		{
			m_bCollision = true;
		}
		
		eSkillUpdateResult eResult = base.UpdateSkill();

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

		if(m_bBarrierCollision == true)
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
		
		// The hit waits for both a collision and m_bEndSpwanerEffect.
		if(m_bCollision == false || m_bEndSpwanerEffect == false)
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;

		int nEndSkill = Template.GetInteger(eSkillTemplateProperty.MISSILE_SKILL_END);
		// Without an instance or its client data, the skill ends with no hit applied.
		if(Skill_Instance == null || Skill_Instance.ClientDataSet == null)
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;

		// A full hit happens only when the target does not end the skill and MISSILE_SKILL_END is
		// 0; otherwise only knockback and pull are applied.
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
			// A combo type of -1 applies to every combo; any other value must match the current
			// ComboType.
			if (comboType != -1 && comboType != (int)ComboType)
				continue;
			
			MakeEffect(Effect, target);
		}
		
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
            // The force is taken from index ComboNumber - 1; ComboNumber 0 or above the list count
            // sends no knockback.
            if (listData.Count >= ComboNumber && ComboNumber != 0)
            {
                // Knockback is horizontal; reusing the struct keeps the hit fields set above in
                // this event too.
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

		int nCooltimeDecrease = Template.GetInteger(eSkillTemplateProperty.COOLTIME_SKILL);
		
		if(nCooltimeDecrease != 0)
		{
			stGetCustomData decreaseCooltime;
			decreaseCooltime = new stGetCustomData();
			decreaseCooltime.Temp_Object1 = Template;
			BaseObject.ThrowObject(target.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME, decreaseCooltime);
		}
        
        // Effects are detached and despawned, and m_bEnd marks the single hit as done.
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
			listSkilleffect.Clear ();
		}
        m_bEnd = true;
		return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
	}
}
