/*
 * Marks a UI effect as playing and rebinds its Animator when enabled; OnFinish clears the flag and
 * deactivates the object.
 */
using UnityEngine;

public class UIEffect : MonoBehaviour {
	private Animator	m_animator;
	private bool		m_bIsOn = false;
	
	public bool IS_ON { get{ return m_bIsOn; } }
	public Animator ANIMATOR { get { if(m_animator == null) { m_animator = gameObject.GetComponent<Animator>(); } return m_animator; }}
	
	void OnEnable() {
		m_bIsOn = true;
		ANIMATOR.Rebind();
	}
	
	public void OnFinish()
	{
		m_bIsOn = false;
		gameObject.SetActive(false);
	}
}
