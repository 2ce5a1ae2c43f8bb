/*
 * Lets the player spin a lobby character around its vertical axis by dragging, easing toward a
 * target yaw each frame. The first read of CurrentCharacter takes the transform and animator from
 * a HaObject on the same object and records the starting rotation. Reset restores that rotation
 * when the object is destroyed. Drags and clicks are checked against, or forwarded to,
 * LobbyCharacterTrigger by tree index.
 */
using UnityEngine;

public class CharacterRotator : MonoBehaviour 
{
    [SerializeField]
    private int m_nIndex = 0;

	public int TreeIndex
	{
		get{ return m_nIndex; }
		set{ m_nIndex = value; }
	}

	Transform m_CurrentCharacter;
	Animator m_CurrentCharacterAnimator;
	
	Vector3 m_originalEuler = Vector3.zero;
	float m_destAngle;
	float m_angle;
	
	bool m_bEnd = false;

    public Transform CurrentCharacter
    {
        get
        {
			// Lazy setup: with no HaObject the field stays null, and every later read tries again.
			if (m_CurrentCharacter == null)
            {
				HaObject pHaObject = GetComponent<HaObject>();
				if ( pHaObject != null ) {
					m_CurrentCharacter = pHaObject.SelfTransform;
					m_CurrentCharacterAnimator = pHaObject.CharacterAnimator;
					
					// Replaces the serialized index with the HaObject's index.
					m_nIndex = pHaObject.TreeIndex;

					InitRotator();
				}
            }
            return m_CurrentCharacter;
        }
    }

    //생성한 이후에 셋팅해줘야하기 때문에..
    public void SetcurrentChara(Transform trans)
    {
        // Sets only the transform: the animator and the starting rotation are not captured, and
        // the HaObject lookup in CurrentCharacter no longer runs.
        m_CurrentCharacter = trans;
    }

    void OnDestroy()
    {
        // Goes through the getter so the lazy setup can still run before Reset.
        if (CurrentCharacter == null)
        {
            return;
        }        
		Reset();
    }

    public void Reset()
    {
        if( m_CurrentCharacter == null )
            return;

        Quaternion qRot = new Quaternion();
        qRot.eulerAngles = m_originalEuler;
        m_CurrentCharacter.rotation = qRot;

        m_bEnd = false;
    }

    public void InitRotator()
    {
        if (m_CurrentCharacter == null)
        {
            return;
        }

        Vector3 eulerAngle = m_CurrentCharacter.rotation.eulerAngles;

		m_originalEuler = m_CurrentCharacter.rotation.eulerAngles;
        m_destAngle = eulerAngle.y;
        m_angle = eulerAngle.y;
		
		m_bEnd = false;
	}

	void Update () 
	{
		if( m_bEnd )
			return;

        if (CurrentCharacter == null)
            return;

        // Once the gap is under 0.001 degrees the flag is set, but this frame still applies one
        // last step.
        if (Mathf.Abs(m_destAngle - m_angle) <= 0.001f)
            m_bEnd = true;
		
		Vector3 eulerAngle = m_CurrentCharacter.rotation.eulerAngles;
		// Each frame closes a fraction smoothDeltaTime × 7 of the remaining gap. At 60 fps that is
		// about 0.117, so a 90 degree gap shrinks to about 79.5 degrees after one frame. Only the
		// y angle is replaced.
		m_angle += (m_destAngle - m_angle) * Time.smoothDeltaTime * 7.0f;
		eulerAngle.y = m_angle;
        m_CurrentCharacter.rotation = Quaternion.Euler(eulerAngle);
    }

    void OnDrag(Vector2 delta)
    {
		// When the trigger exists, drags on anything other than the main character are ignored.
		if (LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER != null) {       		
			if( !LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER.CheckMainCharacter( m_nIndex ) )
				return;
		}
		
		if (CurrentCharacter == null)
        {
            return;
        }

		if( m_CurrentCharacterAnimator == null )
			return;
		
		// Two-finger touches do not rotate.
		if( Input.touchCount >= 2 )
			return;
		
		int nAnimationState = m_CurrentCharacterAnimator.GetInteger( "LobbySocial" );
		if( nAnimationState == 2 )
			return;
		
		// Each unit of horizontal drag moves the target by 0.8 degrees, and dragging right lowers
		// the yaw: delta.x of 10 takes 8 degrees off.
		m_destAngle -= delta.x * 0.8f;
		m_bEnd = false;
	}

	void OnClick() 
	{
		if (CurrentCharacter == null)
			return;

        LobbyCharacterTrigger mgr = LobbyCharacterTrigger.LOBBY_CHARACTER_TRIGGER;
        if (mgr == null)
            return;

        mgr.OnClickCharacter(m_nIndex);
	}
	
	public void SetLookAt( Vector3 target )
	{
        if (m_CurrentCharacter == null)
            return;

        // Snaps at once and sets the target and current angles equal, so Update makes no further
        // change.
        Vector3 diff = target - m_CurrentCharacter.position;
		
		Quaternion dir = Quaternion.LookRotation(diff);
		m_CurrentCharacter.rotation = dir;
		
		Vector3 vRot = m_CurrentCharacter.rotation.eulerAngles;
		m_destAngle = vRot.y;
		m_angle		= vRot.y;
		m_bEnd = false;
	}
}
