/*
 * While idle, a PvP helper AI either closes in on its stored target or finds a new character to
 * approach. A stored target that fails CheckInvalidTarget is cleared first. The fallback is the
 * once-target's character, or the nearest character within search range, and a move to that
 * character's current position is queued.
 */
using UnityEngine;

public class SubCorpsPVPAI:SubCharacterAI
{
	/// <summary>
	/// Starts paused and does not call base.InitAI.
	/// </summary>
	public override void InitAI( ){
		Pause = true;
	}
	
	protected override void IdleStart( )
	{
		//let's get the target from the follow ai father
		BaseObject obj =   Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET ) as BaseObject;
		
		//will look around and get data in order to find a closer target
		float? enableRadius = Parent.GetCustomDataFloat( eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE );
		float  searchRadius = 0.0f;
		if( enableRadius.HasValue ) searchRadius = enableRadius.Value;


		// Clears the shared target through a SET_TARGET event whenever CheckInvalidTarget returns
		// false.
		if( obj != null && !CheckInvalidTarget( obj ) ){
			stGetCustomData temp = new stGetCustomData();
			temp.Temp_Object1 = null;			
			BaseObject.ThrowObject( Parent , eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET , temp );
			obj = null;
		}

		// Moves to the target's position at this moment; the position is not tracked afterwards.
		if(obj) {
			stGetCustomData temp = new stGetCustomData();
			temp.Temp_Object1 = obj.SelfTransform.position;
			temp.Temp_Bool1 = false;
			temp.Temp_Object2 = null;
			temp.Temp_Object3 = null;
			temp.Temp_Bool2 = false;
			AddNextAI( eAIStatus.E_AI_STATUS_MOVE , temp );	
			return ;
		}		
		
		BaseObject baseObj = null;
		
		//우선 타겟을 찾는다.
		var HaTargetObj = m_baseObject.Parent.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_ONCE_TARGET ) as HaObject;
		
		//여기서 제어 해 준다.
		if( HaTargetObj != null ){
			baseObj = HaTargetObj.GetCustomData( eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT ) as BaseObject;
		}
		else{
			// The search radius is 0 when no search range is stored.
			baseObj = CharacterManager.Instance.GetNearRangeCharacter( m_baseObject , searchRadius);
		}
		
		// When no character is found, nothing is queued and the AI stays idle.
		if( baseObj != null ){
			stGetCustomData temp = new stGetCustomData();
			temp.Temp_Object1 = baseObj.SelfTransform.position;
			temp.Temp_Bool1 = false;
			temp.Temp_Object2 = null;
			temp.Temp_Object3 = null;
			temp.Temp_Bool2 = false;
			
			AddNextAI( eAIStatus.E_AI_STATUS_MOVE , temp );	
			return ;
		}
	}
}
