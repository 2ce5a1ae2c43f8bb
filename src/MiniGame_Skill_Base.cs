/*
 * Common base for mini-game skills: it holds the caster, the template applied on hit and an angle,
 * reports whether the skill may keep updating, filters candidate targets and trims a candidate
 * list to the nearest ones. Subclasses call the base UpdateSkill and act only while it returns OK,
 * and they call DestroySkill to release references and child effects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MiniGame_Skill_Base : BaseObject
{
	protected MiniGameObject		m_Owner;						///< 스킬 시전자 포인트
	
	protected MiniGameSetTemplate	m_Template;						///< 스킬 템플리트
	
	float							m_fAngle					= 0f;	///< 스킬 적용 각도이다
	
	int								m_nMaxDestCount				= 0;	///< 최대 타겟 개수 0일경우 갯수상관없이 최대 인원
	int								m_nDestCount				= 0;	///< 남은 타겟 수

	public MiniGameObject			LastTarget					= null; // Callback용 Target
	
	protected bool					m_bEnd						= false;
	
	public MiniGameObject Owner
	{
		get
		{
			return m_Owner;
		}
		
		set
		{
			m_Owner				= value;
		}
	}
	
	public MiniGameSetTemplate Template
	{
		get
		{
			return m_Template;
		}
		
		set
		{
			m_Template			= value;
		}
	}
	
	public float Angle
	{
		get
		{
			return m_fAngle;
		}
		
		set
		{
			m_fAngle			= value;
		}
	}
	
	public override void Init()
	{
		m_bEnd					= false;
		// Limits targeting to one; _CalcTarget keeps every candidate only when this is 0.
		m_nMaxDestCount			= 1;
	}
	
	/// <summary>
	/// Checked in order, so a skill that lost its owner reports NOT_OWNER even after it has ended.
	/// </summary>
	public virtual eSkillUpdateResult UpdateSkill()
	{
		if (Owner == null)
		{
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_NOT_OWNER;
		}
		
		if (m_bEnd == true)
		{
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
		}
		
		return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
	}
	
	/// <summary>
	/// Rejects null, dead and ownerless cases and any target on the owner's own team.
	/// </summary>
	protected bool _TargetCheck(MiniGameObject _target)
	{
		if (_target == null)
		{
			return false;
		}
		
		if (_target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
		{
			return false;
		}
		
		if (Owner == null)
		{
			return false;
		}
		
		if (Owner.TeamType == _target.TeamType)
		{
			return false;
		}
		
		double fValue 			= 0;
		if (Math.Abs(fValue) <= (Angle * 0.5f))
		{
			return true;
		}
		
		return false;
	}
	
	//	패배하지않은 타겟들간의 타겟팅을 수행	
	protected void _CalcTarget(List<MiniGameObject> listCollision)
	{
		if (listCollision != null)
		{
			listCollision.RemoveAll(delegate(MiniGameObject item)
			                        {
				return item == null;
			});
		}
		
		// Nulls are stripped first, so the counts and the distance pass below see only non-null
		// entries.
		if (listCollision == null || Owner == null)
		{
			return;
		}
		
		if (listCollision.Count == 0)
		{
			return;
		}
		
		if (m_nMaxDestCount == 0)
		{
			LastTarget								= listCollision[listCollision.Count-1];
			return;
		}
		
		// With fewer candidates than remaining slots, all are kept and the slots they use are
		// taken off m_nDestCount.
		if (listCollision.Count < m_nDestCount)
		{
			m_nDestCount							-= listCollision.Count;
			LastTarget								= listCollision[listCollision.Count-1];
			return;
		}
		
		// Example: with m_nDestCount 3 and distances 4, 1, 7, 2, 9 from the owner, the sort gives
		// 1, 2, 4, 7, 9. The range removal keeps 1, 2, 4, and LastTarget is the one at 4.
		float fDist								= 0f;
		foreach(BaseObject item in listCollision)
		{
			fDist								= Vector3.Distance(Owner.SelfTransform.position, item.SelfTransform.position);
			// SortDistance reads this "DIS" entry, so it is added to every item before the sort
			// and removed right after.
			item.AddUserData("DIS", fDist);
		}
		
		listCollision.Sort(SortDistance);
		
		foreach(BaseObject item in listCollision)
		{
			item.RemoveUserData("DIS");
		}
		
		listCollision.RemoveRange(m_nDestCount, listCollision.Count - m_nDestCount);
		
		if (listCollision.Count > 0)
		{
			LastTarget								= listCollision[listCollision.Count-1];
		}
		
		m_nDestCount							= 0;
	}
	
	
	public virtual void DestroySkill()
	{
		m_Owner				= null;
		m_Template			= null;
		m_fAngle			= 0;
		
		for (int i = 0; i < SelfTransform.childCount; ++i)
		{
			Transform trans	= SelfTransform.GetChild(i);
			if (trans == null)
			{
				continue;
			}
			
			MiniGame_DeadTime deadtime	= trans.GetComponent<MiniGame_DeadTime>();
			if (deadtime != null)
			{
				deadtime.DespawnEffect();
				// Steps back so the same index is read again; this moves forward only if
				// DespawnEffect takes the child off this transform.
				--i;
			}
			else
			{
				// Destroy takes effect at the end of the frame, so the child stays in place and
				// the index moves on.
				GameObject.Destroy (SelfTransform.GetChild(i).gameObject);
			}
		}
	}
	
	/// <summary>
	/// Ascending by the "DIS" value, so the nearest candidate comes first.
	/// </summary>
	public static int SortDistance(BaseObject a, BaseObject b)
	{
		float a1 			= (float)a.GetUserData("DIS");
		float b1 			= (float)b.GetUserData("DIS");
		
		return a1.CompareTo(b1);
	}
}
