/*
 * Skill-helper AI for a weekly world boss. Idle only clears m_bUpdate, while attack and move
 * requests are turned into a forced idle. ProcessSkill checks whether a skill may be used, sets
 * target and facing, and hands the skill on either to the social action or to the skill status.
 * Skill then waits until the selected skill has begun and ended before forcing idle. Die ends the
 * AI after more than 3 seconds of accumulated time.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

// 공격과 이동을 하지 않는다.

public class Weekly_Skill_Helper_AI : DefaultAI {


    public override eAIType GetAIType ()
	{
		return eAIType.E_AI_TYPE_WEEKLY_WORLDBOSS_SKILL_HELPER;
	}
	
	public override IEnumerator Idle ()
	{
		m_bUpdate = false;
		yield break;
	}		
	
	public override IEnumerator Attack ()
	{
		ForceNextAI ( eAIStatus.E_AI_STATUS_IDLE);
		m_bUpdate = false;
		yield break;
	}
	
	public override IEnumerator Move ()
	{
		ForceNextAI ( eAIStatus.E_AI_STATUS_IDLE);
		m_bUpdate = false;
		yield break;
	}
	
	/// <summary>
	/// An unusable skill that is not forced clears the reservation and forces idle.
	/// </summary>
	protected override void ProcessSkill ( int nSkill , BaseObject baseObject , bool bSkillID = false , bool bForceSkill = false , Vector3 position = new Vector3() )
	{
		stGetCustomData checkData = new stGetCustomData ();
		checkData.Temp_Int1 = nSkill;
		checkData.Temp_Bool1 = bSkillID;
		
		bool isUseSkill = Parent.GetCustomDataBool ( eCustomDataType.E_CUSTOM_DATA_TYPE_USE_SKILL_CHECK , checkData );
		
		if ( isUseSkill == true || bForceSkill )
		{
			m_fElapsedTime = 0;
			
			stGetCustomData eventData = new stGetCustomData ();
			if ( baseObject != null )
			{
                  // Boss and elite helpers keep their facing. Others turn toward the given object
                  // unless it is themselves.
                  if (baseObject != m_baseObject && !(m_baseObject.GradeType == eCharacterGrade.E_CHARACTER_GRADE_BOSS || m_baseObject.GradeType == eCharacterGrade.E_CHARACTER_GRADE_ELITE))
  					m_baseObject.SelfTransform.forward = baseObject.SelfTransform.position - m_baseObject.SelfTransform.position;

				eventData.Temp_Object1 = baseObject;
				BaseObject.ThrowObject (Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, eventData);
			}
			
			// eventData is reused, so the select-skill event still carries any target set above in
			// Temp_Object1.
			eventData.Temp_Int1 = nSkill;
			
			if (!bSkillID)
			{
				BaseObject.ThrowObject (m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_INDEX, eventData);
			}
			else
			{
				BaseObject.ThrowObject (m_baseObject, eThrowEventType.E_THROW_EVENT_TYPE_SELECT_SKILL_ID, eventData);
			}
			
			m_nReservationSkill = nSkill;
			m_bSkillID = bSkillID;
			
			// A pending Direction is applied once and then cleared.
			if (Direction != Vector3.zero)
			{
				m_baseObject.SelfTransform.forward = Direction;
				Direction = Vector3.zero;
			}
			
			float? fNextAttackRange = null;
			
			if (m_nReservationSkill != 0)
			{
				checkData.Temp_Bool1 = false;
				checkData.Temp_Int1 = m_nReservationSkill;
				checkData.Temp_Bool2 = m_bSkillID;
				
				// A range is requested only when a skill is reserved. Without one, no new target
				// is searched for.
				fNextAttackRange = Parent.GetCustomDataFloat (eCustomDataType.E_CUSTOM_DATA_TYPE_NEXT_ATTACK_RANGE, checkData);
			}
			
			BaseObject targetObject = null;
			
			if (fNextAttackRange != null)
			{
				SkillInstance instance = Parent.GetCustomData (eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
				if (instance != null)
				{
					targetObject = GetTarget (instance, (float)fNextAttackRange);
				}
				
				if (targetObject != null)
				{
					if (targetObject != m_baseObject)
					{
                          Skill_TemplateData pSourceSkillTemplate = instance.GetSkillTemplate();
                          // Skills whose template TYPE is 5 or 14 do not turn the helper toward
                          // the found target.
                          if (!(pSourceSkillTemplate != null && (pSourceSkillTemplate.GetInteger(eSkillTemplateProperty.TYPE) == 5 || pSourceSkillTemplate.GetInteger(eSkillTemplateProperty.TYPE) == 14)))
					           m_baseObject.SelfTransform.forward = targetObject.SelfTransform.position - m_baseObject.SelfTransform.position;
				    }
                  
					eventData.Temp_Object1 = targetObject;
					BaseObject.ThrowObject (Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, eventData);
				}
			}
			
			bool? isUseFirstConditionCheck = Parent.GetCustomDataBool ( eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL_FIRST_CONDITION );
			
			// When the selected skill's first condition applies and the skill is not forced, it is
			// cast at once and the helper goes into an action social. Otherwise it enters the
			// skill status directly, and joystick auto mode drops back to plain auto.
			if ( isUseFirstConditionCheck != null && (bool)isUseFirstConditionCheck == true && bForceSkill == false )
			{
				SkillInstance instance = Parent.GetCustomData ( eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL ) as SkillInstance;
				if ( instance != null )
				{
					BaseManager<SkillManager>.Instance.CastSkill ( instance );
					instance.OriginalPosition = position;
				}
				
				stGetCustomData socialData = new stGetCustomData ();
				socialData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_ACTION;
				socialData.Temp_Int1 = 0;
				socialData.Temp_Object2 = targetObject;
				ForceNextAI (eAIStatus.E_AI_STATUS_SOCIAL, socialData);
			}
			else
			{
				m_AttackPosition = SelfTransform.position;
				ChangeStatus ( eAIStatus.E_AI_STATUS_SKILL );
				
				if ( m_autoType == eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK)
				{
					SetAuto (eAIAutoType.E_AI_AUTO_ENABLE);
				}
			}
			
		}
		else
		{
			m_nReservationSkill = 0;
			m_bSkillID = false;
			
			ForceNextAI (eAIStatus.E_AI_STATUS_IDLE);
		}
	}
     /// <summary>
     /// Clears the reservation, then polls every frame until a selected skill with NormalIndex 0
     /// appears, and marks it begun. It waits until BEGIN_SKILL is cleared elsewhere, then forces
     /// idle.
     /// </summary>
     public override IEnumerator Skill ()
		    {
			        BaseObject targetObject = null;
		 targetObject = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET, null, null, null) as GameCharacter;
		        ChangeAniState ( eAIStatus.E_AI_STATUS_SKILL , 0 );
			        m_nReservationSkill = 0;
			        m_bSkillID = false;
			
			        SkillInstance instance = null;
			        while (true)
			{
				           instance = Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL, null, null, null) as SkillInstance;
			
			           if (instance != null)
			{
				             if (instance.NormalIndex == 0)
				{
				             instance.BEGIN_SKILL = true;
				              break;
				                }
			                 }
			
				yield return null;
			       }
			
			       while ( instance.BEGIN_SKILL )
			{
				            yield return null;
			        }
			
			        ForceNextAI ( eAIStatus.E_AI_STATUS_IDLE );
			        m_bUpdate = false;
		    }
			
	/// <summary>
	/// Same timing as the tower: more than 3 seconds of accumulated time ends the AI.
	/// </summary>
	public override IEnumerator Die ()
		    {
			        if (FIX_ELAPSE_TIME == false)
			        {
			            m_fElapsedTime += Time.smoothDeltaTime;
			        }
			
			        if ( m_fElapsedTime > 3f )
			        {
			            m_bEndAI = true;
			        }
			
			        m_bUpdate = false;
			        yield break;
			    }
 }
