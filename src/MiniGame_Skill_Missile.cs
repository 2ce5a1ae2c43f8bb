/*
 * A homing missile skill that, on each update, moves toward its target's SPLINE child, or else
 * toward the target's position offset by its capsule collider center. It ends once it comes within
 * 0.1 units or touches the target in its trigger. On impact it applies the template as a hit,
 * detaches and despawns its DeadTime child effects, and marks itself ended.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGame_Skill_Missile : MiniGame_Skill_Base
{
	
	MiniGameObject					m_Target				= null;		///< 타겟
	bool							m_bCollision			= false;    ///< 충돌여부

	Transform 						m_DestTransform			= null;

	float 							m_fSpeed				= 10f;

	Vector3							m_ResultPosition		= Vector3.zero;

	Vector3							m_vectorDir				= Vector3.zero;
	
	public MiniGameObject Target
	{
		get
		{
			return m_Target;
		}
		
		set
		{
			m_Target		= value;

			if (m_Target != null) 
			{
				// Caches the aim point when a target is assigned; UpdateSkill falls back to the
				// target's transform when this is null.
				m_DestTransform = BaseObject.GetChildByName (m_Target.SelfTransform, HavanaGlobal.SPLINE);
			}
		}
	}
	
	List<DeadTime>	listSkilleffect = new List<DeadTime>();
	
	public override void Init ()
	{
		base.Init();
	}
	
	public override eSkillUpdateResult UpdateSkill ()
	{
		if (Target == null)
		{
			// Checked before the base result, so a missile without a target reports NOT_TARGET
			// even when it has no owner.
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NOT_TARGET;
		}

		Transform 			directChild 	= m_DestTransform;
		Vector3 			directPosition 	= Vector3.zero;

		if (directChild == null) 
		{
			directChild 					= m_Target.SelfTransform;
			CapsuleCollider m_Collider 		= m_Target.SelfObject.GetComponent<CapsuleCollider> ();
			directPosition 					= directChild.position;
			
			if (m_Collider != null)
			{
				directPosition 				+= m_Collider.center;
			}
		} 
		else 
		{
			directPosition 					= directChild.position;
		}

		Vector3 newPosition				= Vector3.zero;
		// Steps at most m_fSpeed times frame time, for example 10 × 0.02 = 0.2 units, without
		// overshooting the aim point.
		newPosition						= Vector3.MoveTowards(this.SelfTransform.position, directPosition, m_fSpeed * Time.deltaTime);
		
		Vector3 dir						= (newPosition - this.SelfTransform.position).normalized;
		// Facing changes only when the missile actually moved, since normalizing a zero step gives
		// a zero vector.
		if(Target != null && dir != Vector3.zero)
			this.SelfTransform.forward	= dir;
		
		this.SelfTransform.position		= newPosition;
		
		if(Vector3.Distance(newPosition, directPosition) < 0.1f)
		{
			m_bCollision				= true;
		}
		
		// Taken after moving, so the missile still moves on a frame where the base reports no
		// owner or ended.
		eSkillUpdateResult eRet			= base.UpdateSkill();
		
		// Effect children are gathered once, on the first update, and reused at impact.
		if (listSkilleffect.Count == 0)
		{
			var eff						= SelfObject.GetComponentsInChildren<DeadTime>() ;
			
			for(int i = 0; i < eff.Length; i++)
			{
				listSkilleffect.Add(eff[i]);
			}
		}
		
		if (eRet != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
		{
			return eRet;
		}
		
		if (m_bCollision == false)
		{
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
		}
		
		if (Target != null && Template != null)
		{
			Target.SetHit (Template);
		}

		if (listSkilleffect.Count > 0)
		{
			for (int i = 0; i < listSkilleffect.Count; ++i)
			{
				if (listSkilleffect[i] == null)
				{
					continue;
				}

				// Detached so the effect no longer follows the missile while it despawns.
				listSkilleffect[i].SelfTransform.parent = null;
				
				if (listSkilleffect[i].enabled == false)
				{
					listSkilleffect[i].enabled	= true;
				}
				
				listSkilleffect[i].DespawnEffect();
			}
		}
		
		listSkilleffect.Clear();
		
		// Later calls then return END through the base check.
		m_bEnd					= true;
		return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
	}
	
	public override void DestroySkill()
	{
		base.DestroySkill ();
		
		m_Target				= null;
		m_bCollision			= false;
		
		listSkilleffect.Clear();
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (m_bCollision == true || m_Target == null)
		{
			return;
		}

		BaseObject obj					= collider.gameObject.GetComponent<BaseObject>();

		if (obj != null)
		{
			if(obj.GetObjectType() == eObjectType.E_OBJECT_TYPE_MINI)
			{
				MiniGameObject collision= obj as MiniGameObject;
				
				// Only the assigned target triggers impact; other objects pass through.
				if (collision == m_Target)
				{
					m_bCollision		= true;
				}
			}
		}
	}
}
