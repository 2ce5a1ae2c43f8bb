/*
 * Turns a character model around its vertical axis by dragging and eases it toward the target
 * angle each frame; a click moves its animator from IDLE to TOUCH. The Transform and Animator come
 * lazily from a HaObject on this object through CurrentCharacter, which also records the starting
 * rotation that Reset restores, including on destroy.
 */
using UnityEngine;

public class CharacterCreateRotator : CacheObject
{	
	private int m_nIndex;
	private Vector3 m_originalEuler = Vector3.zero;
	private float m_destAngle;
	private float m_angle;
	private bool m_bEnd;
    private Transform m_CurrentCharacter;
    private Animator m_CurrentCharacterAnimator;

	public int TreeIndex
	{
		set { m_nIndex = value; }
		get { return m_nIndex; }
	}

    public Transform CurrentCharacter
    {
        get
        {
            // The HaObject lookup runs only while no Transform is cached, and it captures the
            // animator, tree index and starting angles in one go.
            if(null == m_CurrentCharacter)
            {
                var tObject = GetComponent<HaObject>();
                if(null != tObject)
                {
                    m_CurrentCharacter = tObject.SelfTransform;
                    m_CurrentCharacterAnimator = tObject.CharacterAnimator;
                    m_nIndex = tObject.TreeIndex;
                    InitRotator();
                }
            }
            return m_CurrentCharacter;
        }
    }

    public void SetcurrentChara(Transform trans)
    {
        m_CurrentCharacter = trans;
    }

    void OnDestroy()
    {
        if(null == CurrentCharacter)
            return;

        Reset();
    }

	public void Reset()
	{
        if(null == m_CurrentCharacter)
            return;

        Quaternion qutn;
        qutn = new Quaternion();
		qutn.eulerAngles = m_originalEuler;
        m_CurrentCharacter.rotation = qutn;
		m_bEnd = false;
	}

	public void InitRotator()
	{
        if(null == m_CurrentCharacter)
            return;

        var angle = m_CurrentCharacter.rotation.eulerAngles;
		m_originalEuler = m_CurrentCharacter.rotation.eulerAngles;
		m_destAngle = angle.y;
		m_angle = angle.y;

		m_bEnd = false;
	}

	void Update()
	{
		if(m_bEnd)
			return;

        if(null == CurrentCharacter)
            return;

        // Once the gap is at most 0.001 degrees, this frame's step is the last until a drag or
        // SetLookAt clears m_bEnd.
        if(Mathf.Abs(m_destAngle - m_angle) <= 0.001)
		{
			m_bEnd = true;
		}

        var currentEuler = m_CurrentCharacter.rotation.eulerAngles;
		// Each frame closes a fraction 7 × smoothDeltaTime of the gap; at 60 fps that is about
		// 0.117, so a 90° gap shrinks to about 79.5°.
		m_angle += (m_destAngle - m_angle) * Time.smoothDeltaTime * 7f;
		currentEuler.y = m_angle;
        m_CurrentCharacter.rotation = Quaternion.Euler(currentEuler);
	}

	void OnDrag(Vector2 delta)
	{
        if(null == CurrentCharacter)
            return;

        if(null == m_CurrentCharacterAnimator)
            return;

        // Touches with two or more fingers are ignored, so only single-finger drags rotate.
        if(Input.touchCount >= 2)
            return;
        
        eCharacterCreateStateType eState = (eCharacterCreateStateType)m_CurrentCharacterAnimator.GetInteger("State");
        if(eState != eCharacterCreateStateType.IDLE)
            return;

        // The target drops 0.8 degrees per unit of horizontal drag; delta.x of 50 moves it 40
        // degrees, and Update eases toward it.
        m_destAngle -= delta.x * 0.8f;	
		m_bEnd = false;
	}

    void OnClick()
    {
        if(null == CurrentCharacter)
            return;

        if(null == m_CurrentCharacterAnimator)
            return;

        eCharacterCreateStateType eState = (eCharacterCreateStateType)m_CurrentCharacterAnimator.GetInteger(HavanaGlobal.GetAnimatorStringToHash("State"));
        if(eState != eCharacterCreateStateType.IDLE)
            return;

        m_CurrentCharacterAnimator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State") ,(int)eCharacterCreateStateType.TOUCH);
    }
	
	/// <summary>
	/// Snaps to face the target and sets both angles to the new yaw so Update does not ease back.
	/// </summary>
	public void SetLookAt(Vector3 target)
	{
        if(null == m_CurrentCharacter)
            return;

        Vector3 rotaDir = target - m_CurrentCharacter.position;
		
        m_CurrentCharacter.rotation = Quaternion.LookRotation(rotaDir);

        Vector3 rotaAngle = m_CurrentCharacter.rotation.eulerAngles;
        m_destAngle = rotaAngle.y;
        m_angle = rotaAngle.y;		
        m_bEnd = false;
	}
}
