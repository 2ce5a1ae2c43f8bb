/*
 * Moves the local player's main character and sub-characters into formation at this trigger's
 * position and facing once the base checks pass. The first OK update turns auto AI off and starts
 * the phase; later updates order moves and turns until everyone is idle within the distance and
 * angle buffers. After m_DelayTime the trigger re-enables auto AI and ends. A global wait-time
 * setting bounds the whole process by warping everyone into place.
 */
using UnityEngine;

public class LineUpTrigger : HavanaTrigger
{
	#region Inspector Infomation
	[SerializeField] private float m_DelayTime;
	[SerializeField] private GameObject m_LookAtObject;
	[SerializeField] private float m_Angle_velocity;
	[SerializeField] private float m_BufferDistance = 0.5f;
	[SerializeField] private float m_BufferAngle = 5f;
	[SerializeField] private bool m_ClearPath;
	[SerializeField] private bool m_bWarpPosition;
	#endregion
	
	/// <summary>
	/// Time since InitTrigger, used only by CheckForceEnd.
	/// </summary>
	float			m_fElapsedTime;
	/// <summary>
	/// Set once the formation is reached; from then on only the m_fRestTime delay counts down.
	/// </summary>
	bool			m_bEnd;
	float			m_fRestTime;

	/// <summary>
	/// Position of the main character when the last move order was issued; averaged with the
	/// current position to judge arrival.
	/// </summary>
	Vector3? m_PrevFramePosition;

	/// <summary>
	/// Reserved master skills are cleared only on the first call to RemoveReserveSkill.
	/// </summary>
	bool			m_bRemovedReserveSkill = false;
	
	public override eHavanaTriggerType	GetTriggerType() { return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_LINEUP; }

	public override void InitTrigger()
	{
		base.InitTrigger();
		
		m_fElapsedTime = 0f;
		
		UnityEngine.AI.NavMeshHit hit;
		// Snaps the trigger onto the nearest NavMesh point within 50 units, so the formation point
		// lies on walkable ground.
		if(UnityEngine.AI.NavMesh.SamplePosition(SelfTransform.position, out hit, 50.0f, UnityEngine.AI.NavMesh.AllAreas) == true)
		{
			SelfTransform.position = hit.position;
		}
		
		if(m_LookAtObject != null)
		{
			Vector3 vLook = m_LookAtObject.transform.position;
			// Flattened to the trigger's height so that LookAt turns only around the vertical
			// axis.
			vLook.y = SelfTransform.position.y;
			
			SelfTransform.LookAt(vLook);
			m_LookAtObject.transform.position = vLook;
		}
	}

	private void RemoveReserveSkill(BaseSwapCharacter swapCharacter)
	{
		if(m_bRemovedReserveSkill == true || swapCharacter == null)
			return;

		m_bRemovedReserveSkill = true;

		GameCharacter character = swapCharacter.GetCurrentSwapCharacter();
		if(character == null || character.Parent == null)
			return;

		BaseAI ai = character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
		if(ai != null)
		{
			ai.RemoveReservedMasterSkill();
		}

		foreach(BaseObject baseObject in swapCharacter.GetSubCharacter())
		{
			if(baseObject == null)
				continue;

			BaseAI subAI = baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
			if(subAI == null)
				continue;

			subAI.RemoveReservedMasterSkill();
		}
	}

	/// <summary>
	/// Returns true once elapsed time exceeds the LINE_UP_TRIGGER_WAIT_TIME setting, e.g. after 10
	/// seconds for a value of 10; a value of 0 turns the timeout off.
	/// </summary>
	public bool CheckForceEnd()
	{
		m_fElapsedTime += DELTA_TIME;
		float fForceEndTime = HavanaGlobal.GetFloat(BaseManager<GameSetting>.Instance.GetGameData(eSettingData.LINE_UP_TRIGGER_WAIT_TIME));
		if(fForceEndTime == 0)
		{
			return false;
		}
		
		return m_fElapsedTime > fForceEndTime;
	}

	public void ForceAllCharacterWarp()
	{
		BaseSwapCharacter swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
		if(swapCharacter == null)
		{
			return;
		}

		GameCharacter character = swapCharacter.GetCurrentSwapCharacter();
		if(character == null || character.Parent == null)
			return;

		BaseMove move = character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE) as BaseMove;
		if(move != null)
		{
			Vector3 vOffset = Vector3.zero;
			SwapCharacterPosition formation = swapCharacter.GetFormation();
			if(formation != null)
			{
				vOffset = formation.GetOffsetMainPoint();
			}
			// The formation offset is rotated into the trigger's facing: with offset (0,0,-2) and
			// the trigger facing +X, the point lies 2 units along -X.
			Vector3 vPoint = (SelfTransform.position + SelfTransform.rotation * vOffset);
			move.Warp(vPoint);
			Debug.ForceLogError("LineUp Trigger Force Warp : " +  vPoint);
		}

		character.SelfTransform.forward = SelfTransform.forward;
		BaseAI ai = character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
		if(ai != null)
		{
			ai.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
		}
		
        swapCharacter.WarpActiveSubCharacter(false);
	}
	
	/// <summary>
	/// Phases run in order: setup on the first OK update, formation moves while EventComplete is
	/// true, then the m_bEnd delay before END.
	/// </summary>
	public override eHavanaTriggerUpdateResult	UpdateTrigger()
	{
		eHavanaTriggerUpdateResult eBaseResult = base.UpdateTrigger();
		if(eBaseResult != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
		{
			return eBaseResult;
		}
		
		// m_fElapsedTime only grows on updates where the base returns OK, so the timeout counts
		// time spent lining up.
		if(CheckForceEnd())
		{		
			ForceAllCharacterWarp();
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
		}


		BaseSwapCharacter swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
		if(swapCharacter == null)
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		}

		SwapCharacterPosition formation = swapCharacter.GetFormation();
		if(formation == null)
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		}

		Vector3 vOffset = formation.GetOffsetMainPoint();
		Vector3 vPoint = (SelfTransform.position + SelfTransform.rotation * vOffset);

		GameCharacter character = swapCharacter.GetCurrentSwapCharacter();
		if(character == null || character.Parent == null)
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		}

		BaseAI ai = character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
		if(ai == null)
		{
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		}

		BaseObject[] subCharacters = swapCharacter.GetSubCharacter();

		RemoveReserveSkill(swapCharacter);

		if(m_bEnd == true)
		{
			// This delay uses Time.smoothDeltaTime, not DELTA_TIME like the base timers.
			m_fRestTime -= Time.smoothDeltaTime;
			if(m_fRestTime <= 0)
			{
				ai.SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
				// Turns the sub-characters to the main character's final rotation.
				BaseManager<TriggerManager>.Instance.StartCoroutine(BaseManager<TriggerManager>.Instance.RotateMaster_to_Forward(subCharacters, ai.SelfTransform.rotation));
				return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
			}
			else
			{
				return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
			}
		}
		else if(EventComplete == true)	// 캐릭들이 포메이션 위치로 이동
		{
			bool bComplete = true;
			// The main character and every living sub-character must be idle with no queued AI;
			// dead sub-characters are left out.
			if(ai.CurrentStatus != eAIStatus.E_AI_STATUS_IDLE ||
			   ai.IsNextAI() == true)
			{
				bComplete = false;
			}
						
			if(subCharacters != null)
			{
				for(int i = 0; i < subCharacters.Length; i++)
				{
					BaseObject subCharacter = subCharacters[i];
					if(subCharacter == null)
						continue;
					BaseAI subAI = subCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
					if(subAI == null)
						continue;
					if(subAI.CurrentStatus == eAIStatus.E_AI_STATUS_DIE)
						continue;
						
					if(subAI.CurrentStatus != eAIStatus.E_AI_STATUS_IDLE || 
					   subAI.IsNextAI() == true)
					{
						bComplete = false;
					}
				}
			}

			if(m_LookAtObject != null)
			{
				if(ai.CurrentStatus == eAIStatus.E_AI_STATUS_IDLE && ai.IsNextAI() == false)
				{
					Vector3 vLook = m_LookAtObject.transform.position;
					vLook.y = SelfTransform.position.y;
					Vector3 vNextLook = vLook - SelfTransform.position;
					
					Vector3 vMasterLook = ai.SelfTransform.forward;
					vMasterLook.y = 0f;
					vNextLook.y = 0f;
					float fAngleGap = Vector3.Angle(vMasterLook, vNextLook);
					
					// Turns at most m_Angle_velocity times the frame time per update, stopping at
					// the gap so it never overshoots.
					if(fAngleGap > m_BufferAngle)
					{
						bComplete = false;
						// Opposite vectors have a zero cross product and so no rotation axis; a
						// 0.1 degree nudge gives one.
						if(ai.SelfTransform.forward.normalized + vNextLook.normalized == Vector3.zero)
						{
							// reset vector parameter
							ai.SelfTransform.Rotate(ai.SelfTransform.up, 0.1f);
						}

						Quaternion delta_rotation = _delta_rotation(vMasterLook, vNextLook, m_Angle_velocity, Time.smoothDeltaTime, fAngleGap);

						ai.SelfTransform.rotation = ai.SelfTransform.rotation * delta_rotation;
					}
				}
			}

			if(m_PrevFramePosition == null)
				m_PrevFramePosition = ai.SelfTransform.position;

            // Midpoint of the current position and the last ordered position, at the target's
            // height: current (4,0,0) and previous (2,0,0) give (3,y,0), which is checked against
            // m_BufferDistance.
            Vector3 curr_position = (ai.SelfTransform.position + m_PrevFramePosition.Value) * 0.5f;
            curr_position.y = vPoint.y;
			if(Vector3.Magnitude(curr_position - vPoint) > m_BufferDistance)
			{
				bComplete = false;
								
				// The queued AI is replaced by a fresh move to vPoint each time the character is
				// outside the buffer.
				ai.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
				stGetCustomData kTempParam = new stGetCustomData();
				kTempParam.Temp_Object1 = vPoint;
				kTempParam.Temp_Bool1 = false;
				kTempParam.Temp_Object2 = null;
				kTempParam.Temp_Object3 = null;
				kTempParam.Temp_Bool2 = false;	// isRotate_atWarp
				ai.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, kTempParam);

                m_PrevFramePosition = ai.SelfTransform.position;
			}

			if(true == bComplete)
			{
				// Completion only starts the delay; END comes from the m_bEnd branch once
				// m_fRestTime reaches zero.
				m_bEnd = true;
				m_fRestTime = m_DelayTime;

				return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
			}
			
			return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
		}
		
		// 초기화 작업
		ai.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
		// Auto AI stays off during the line-up so its own decisions do not override the formation
		// moves.
		ai.SetAuto(eAIAutoType.E_AI_AUTO_DISABLE);
		
		if(m_bWarpPosition == true)
		{
			ForceAllCharacterWarp();
		}
		
		if(m_ClearPath == true)
		{
			BaseManager<PathManager>.Instance.ClearPath();
		}
		
		// The next update enters the formation branch, and RunCallTime starts the base class's
		// timed call entries.
		EventComplete = true;
		
		// Call Time Check
		RunCallTime = true;
		PlayDataDecrease();
		
		// The setup update still reports OK.
		return eBaseResult;
	}

	/// <summary>
	/// The axis comes from the cross product, which is vertical for the flattened vectors used
	/// here, and the angle step is clamped to the remaining gap.
	/// </summary>
	Quaternion _delta_rotation(Vector3 _forward, Vector3 _target, float _angle_velocity, float _dTime, float _currentAngle)
	{
		Vector3 crossVec = Vector3.Cross(_forward, _target);
		Vector3 axis = crossVec.normalized;
		
		float fAngle = _angle_velocity * _dTime;
		if(fAngle >= _currentAngle)
			fAngle = _currentAngle;

		Quaternion delta = Quaternion.AngleAxis(fAngle, axis);
		
		return delta;
	}
}
