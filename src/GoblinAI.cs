/*
 * Goblin AI that stays passive until hit and then flees. A hit sets the attacked flag and calls
 * Runaway, which queues a Move to a random nearby point. After that, each Idle tick runs away
 * again whenever the character returned by the character manager is within five horizontal units.
 * Move keeps heading for the stored destination and queues Idle once it is reached. Separately,
 * PreUpdateAI counts down the stay time after spawning and, when it runs out, queues a social
 * status carrying code 501.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoblinAI : BaseAI
{
	private bool m_bAttacked = false;

	/// <summary>
	/// Seconds left before the goblin leaves; InitAI replaces the 60-second default with the
	/// stage's GOBLIN_STAY_TIME when that is non-zero.
	/// </summary>
	private float m_fRestExistTime = 60.0f;

	public GoblinAI()
	{
	    
	}

	public override eAIType GetAIType()
	{
		return eAIType.E_AI_TYPE_GOBLIN_AI;
	}

	/// <summary>
	/// Ignores height because both points are flattened to y = 0 first, so (0,10,0) and (3,0,4) are
	/// 5 apart and pass with fRange 5.
	/// </summary>
	public override bool RangeCheck(Vector3 pos1, Vector3 pos2, float fRange = 0.1f)
	{
		bool result = false;

		float pos1_y = pos1.y;
		float pos2_y = pos2.y;

		pos1.y = 0.0f;
        pos2.y = 0.0f;
        
        if ( Vector3.Distance(pos1,pos2) <= fRange)
		{
			result = true;
		}
        
		pos1.y = pos1_y;
		pos2.y = pos2_y;

		return result;
	}

	public override void InitAI()
	{
		base.InitAI();

		StageBaseTemplateData proto = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
		if(proto != null)
		{
			if(proto.GOBLIN_STAY_TIME != 0f)
				m_fRestExistTime = proto.GOBLIN_STAY_TIME;
		}
	}

	protected virtual void IdleStart()
	{

	}

	public override IEnumerator  Idle()
	{
		if(CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_DIE);
			m_bUpdate = false;
			yield break;
		}
		// Until HitStart sets the flag, Idle returns at once, so an unhit goblin never searches
		// for characters.
		if ( false == m_bAttacked )
		{
			m_bUpdate = false;
			yield break;
		}

		float AttackRange = (float)Parent.GetCustomDataFloat( eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_RANGE );
		float? SearchRange =  Parent.GetCustomDataFloat( eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE );
		float fSearchRange = 0.0f;
		if( SearchRange != null )
			fSearchRange = (float)SearchRange;

		// The search radius is search range plus attack range, and a missing search range counts
		// as zero.
		BaseObject Found = BaseManager<CharacterManager>.Instance.GetNearRangeCharacter( m_baseObject, fSearchRange + AttackRange );
		if ( Found != null )
		{
			bool bInAttackRange = RangeCheck( Found.SelfTransform.position, SelfTransform.position, 5.0f );
			if ( bInAttackRange )
			{
				Runaway();
			}
		}

		m_bUpdate = false;
	}
	
	public override IEnumerator  Move()
	{
		if(CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_DIE);
			m_bUpdate = false;
			yield break;
		}

		Vector3 CharacterPos = m_baseObject.SelfTransform.position;
		Vector3 MoveTargetPosition = m_movePosition;

		// Only an exact arrival (distance below float.Epsilon) ends the move with Idle; otherwise
		// MoveDestination continues toward the target with speed argument 0.
		if ( System.Math.Abs((CharacterPos - MoveTargetPosition).magnitude) < float.Epsilon )
		{
			AddNextAI(eAIStatus.E_AI_STATUS_IDLE);
			m_bUpdate = false;
			yield break;
		}
		
		m_movePosition = MoveDestination( m_movePosition, 0.0f );
		m_bUpdate = false;
		yield break;
	}
	
	private void Runaway()
	{
		if(CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_DIE);
			return;
		}

		float? SearchRange =  Parent.GetCustomDataFloat( eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE );
		float fSearchRange = 0.0f;
		if( SearchRange != null )
			fSearchRange = (float)SearchRange;

		if(CheckInvalidSelf(m_baseObject) == eAiStateType.E_AI_STATE_TYPE_DIE)
		{
			AddNextAI(eAIStatus.E_AI_STATUS_DIE);
			return;
		}
		Vector3 CurrentPos = m_baseObject.SelfTransform.position;

		// The destination is uniform in a square of side 2 × search range around the current
		// position, keeping the current height. With a search range of 4 at x = 10, the new x
		// falls in 6..14; with no search range it equals the current position.
		float randomX = Random.Range( CurrentPos.x - fSearchRange, CurrentPos.x + fSearchRange );
		float randomY = Random.Range( CurrentPos.z - fSearchRange, CurrentPos.z + fSearchRange );
		
		m_movePosition = new Vector3( randomX, CurrentPos.y, randomY );
		
		stGetCustomData GetCustomData = new stGetCustomData();
		GetCustomData.Temp_Object1 = m_movePosition;
		GetCustomData.Temp_Bool1 = false;
		
		AddNextAI( eAIStatus.E_AI_STATUS_MOVE, GetCustomData );
	}
	
	public override IEnumerator  Die()
	{
		// Die is polled repeatedly: once 1.5 s have accumulated the die process runs, and after 5
		// s the AI is marked ended.
		m_fElapsedTime += Time.smoothDeltaTime;
		if( m_fElapsedTime > 1.5f )
		{
			_CharacterDieProcess();
		}

		if( m_fElapsedTime > 5.0f )
		{
			m_bEndAI = true;
		}

		m_bUpdate = false;
		yield break;
	}

	protected override void _CharacterDieProcess()
	{
		base._CharacterDieProcess();
	}
		
	protected override void HitStart()
	{
		base.HitStart();
		// The flag is set before Runaway so that later Idle ticks also check for nearby
		// characters.
		m_bAttacked = true;

		Runaway();
	}

	//Runtime에 계속 체크를 해줍니다.
	public override void PreUpdateAI()
	{
		if ( m_SpawnComplete )
		{
			// The countdown only starts once spawning has completed.
			m_fRestExistTime -= Time.smoothDeltaTime;
			if ( m_fRestExistTime <= 0.0f )
			{
				stGetCustomData GetCustomData = new stGetCustomData();
				GetCustomData.Temp_Object1 = eSocialType.E_SOCIAL_TYPE_NORMAL;
				GetCustomData.Temp_Int1 = 501;//500 == 탈출성공, 501 == 제한시간실패
				GetCustomData.Temp_Object2 = null;
				AddNextAI( eAIStatus.E_AI_STATUS_SOCIAL, GetCustomData );
			}
		}
	}
}
