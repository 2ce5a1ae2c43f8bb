/*
 * Removes the game start UI once its animator state has run past one full pass, using the event
 * handler cached from the animator's object on enter.
 */
using UnityEngine;

public class GameStartAnimation : StateMachineBehaviour
{
	private UI_GameStart_EventHandler m_eventHandler = null;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		this.m_eventHandler = animator.GetComponent<UI_GameStart_EventHandler>();
	}

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate ( Animator animator , AnimatorStateInfo stateInfo , int layerIndex )
    {
	    // The check is strictly past 1 and repeats on each frame while the state stays active.
	    if(stateInfo.normalizedTime > 1.0f && this.m_eventHandler != null )
	    {
		    this.m_eventHandler.DestroyStartUI();
	    }
    }
}
