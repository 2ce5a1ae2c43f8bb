/*
 * On click, sets the Lobby integer parameter of the Animator found on this object at Start to 2.
 */
using UnityEngine;

public class CharacterLobbyClick : MonoBehaviour {

    private Animator m_animator;

	// Use this for initialization
	void Start () 
	{
	    m_animator = GetComponent<Animator>();
	}
	
    void OnClick()
    {
        m_animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("Lobby"), 2);
    }
}
