/*
 * Gives this object the same eased drag rotation as the lobby characters. OnEnable records the
 * current rotation as the origin and takes the animator from a HaObject, and Reset returns to that
 * origin. A click first tries the dummy character's touch motion, and only when that returns false
 * does it pass the tree index on to LobbyCharacterTrigger.
 */
using UnityEngine;

public class TroopRotator : CacheObject
{	
	Vector3 m_originalEuler = Vector3.zero;
	float m_destAngle;
	float m_angle;

	HaObject m_HaObject; 
	Animator m_CurrentCharacterAnimator;
	
	bool m_bEnd = false;	
	void Awake()
	{
	}
	
	void OnEnable()
	{
		// Each enable takes the current rotation as the new origin.
		InitRotator();
		
		HaObject pHaObject = SelfObject.GetComponent<HaObject>();
		if ( pHaObject != null ) {
			m_HaObject = pHaObject;
			m_CurrentCharacterAnimator = pHaObject.CharacterAnimator;
		}
	}

    public void Reset()
    {
        Quaternion qRot = new Quaternion();
        qRot.eulerAngles = m_originalEuler;
        SelfTransform.rotation = qRot;
        // Clears the target and current angles as well, so Update does not turn the object back
        // after a reset.
        m_destAngle = m_originalEuler.y;
        m_angle = m_originalEuler.y;

        m_bEnd = false;
    }

    public void InitRotator()
    {
        Vector3 eulerAngle = SelfTransform.rotation.eulerAngles;

		m_originalEuler = SelfTransform.rotation.eulerAngles;
        m_destAngle = eulerAngle.y;
        m_angle = eulerAngle.y;
		
		m_bEnd = false;
	}

	void Update () 
	{
		if( m_bEnd )
			return;

        if (Mathf.Abs(m_destAngle - m_angle) <= 0.001f)
            m_bEnd = true;
		
		Vector3 eulerAngle = SelfTransform.rotation.eulerAngles;
		// Closes a smoothDeltaTime × 7 fraction of the remaining gap each frame, changing only the
		// y angle.
		m_angle += (m_destAngle - m_angle) * Time.smoothDeltaTime * 7.0f;
		eulerAngle.y = m_angle;
		SelfTransform.rotation = Quaternion.Euler(eulerAngle);
    }
	
	void OnClick() 
	{
		bool isTouchEffect = false;
		if( BaseManager<TroopManager>.Instance.DUMMY_CHAR != null ) {
			isTouchEffect = BaseManager<TroopManager>.Instance.DUMMY_CHAR.StartTouchMotion();
		}
		
		if(!isTouchEffect) {
			LobbyCharacterTrigger mgr = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER;
			if (mgr == null)
				return;
	
			// m_HaObject is assigned only in OnEnable, and only when a HaObject is found.
			mgr.OnClickCharacter(m_HaObject.TreeIndex);
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		if( m_CurrentCharacterAnimator )
		{
			// An animator State value of 8 blocks dragging; the parameter is looked up by its
			// hashed name.
			int nAnimationState = m_CurrentCharacterAnimator.GetInteger( HavanaGlobal.GetAnimatorStringToHash("State") );
			if( nAnimationState == 8 )
				return;
		}
		
		m_destAngle -= delta.x * 0.8f;
		m_bEnd = false;
	}
	
	public void SetLookAt( Vector3 target )
	{
		Vector3 diff = target - SelfTransform.position;
		
		Quaternion dir = Quaternion.LookRotation(diff);
		SelfTransform.rotation = dir;
		
		Vector3 vRot = SelfTransform.rotation.eulerAngles;
		m_destAngle = vRot.y;
		m_angle		= vRot.y;
		m_bEnd = false;
	}

}
