/*
 * An area skill that collects opposing, living mini-game objects entering its trigger and applies
 * the skill template as a hit to them during UpdateSkill. It ends after five successful updates.
 * The collected list is emptied after each update, so an object is hit once per trigger entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGame_Skill_Area : MiniGame_Skill_Base
{
	int						m_nUpdateCount				= 0;
	List<MiniGameObject>	m_listCollision				= new List<MiniGameObject>();

	public override void Init ()
	{
		m_nUpdateCount			= 0;
		
		base.Init ();
	}
	
	public override void DestroySkill ()
	{
		base.DestroySkill();
		
		m_nUpdateCount			= 0;
		
		m_listCollision.Clear();
	}
	
	public override eSkillUpdateResult UpdateSkill ()
	{
		eSkillUpdateResult eRet = base.UpdateSkill();
		
		if (eRet != eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK)
		{
			return eRet;
		}

		// Counted only when the base check returned OK; updates 1 to 4 return OK and the fifth
		// returns END.
		m_nUpdateCount			+= 1;
		
		MiniGameObject hit		= null;
		
		for (int i = 0; i < m_listCollision.Count; ++i)
		{
			hit					= m_listCollision[i];
			
			// An object that died after it was collected is skipped.
			if (hit.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
			{
				continue;
			}
			
			if (Template != null)
			{
				hit.SetHit (Template);
			}
		}
		
		m_listCollision.Clear();

		if (m_nUpdateCount < 5)
		{
			return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_OK;
		}

		return eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END;
	}
	
	void OnTriggerEnter (Collider collider)
	{
		BaseObject obj					= collider.gameObject.GetComponent<BaseObject>();
		if (obj != null)
		{
			if(obj.GetObjectType() == eObjectType.E_OBJECT_TYPE_MINI)
			{	
				MiniGameObject collision		= obj as MiniGameObject;
				
				if (_TargetCheck (collision))
				{
					if (false == m_listCollision.Contains(collision))
					{
						m_listCollision.Add(collision);
					}
				}
			}
		}
	}
}
