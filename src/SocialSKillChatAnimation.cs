/*
 * Ends a chat balloon animation. Handlers on the animator's object are cached on enter. Once the
 * state completes a full pass, State is set to NONE, the balloon object is hidden and the text
 * object is shown.
 */
using UnityEngine;

public class SocialSKillChatAnimation : StateMachineBehaviour
{
	private UI_InGame_SocialSkill_Chat_EventHandler m_eventhandler = null;
	private UI_SocialChat_TextObject_Eventhandler m_textEventhandler = null;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		this.m_eventhandler = animator.GetComponent<UI_InGame_SocialSkill_Chat_EventHandler>();
		this.m_textEventhandler = animator.GetComponent<UI_SocialChat_TextObject_Eventhandler>();
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		if (stateInfo.normalizedTime >= 1.0f)
        {
			animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), (int)eSocialSkillChatBalloonAnimation.NONE);
			if (this.m_eventhandler != null )
			{
				this.m_eventhandler.SelfObject.SetActive(false);
			}

			if (this.m_textEventhandler != null)
			{
				this.m_textEventhandler.SelfObject.SetActive(true);
			}
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		// Exit repeats this only after a full pass, so an interrupted state leaves the balloon and
		// text objects as they were.
		if(stateInfo.normalizedTime >= 1.0f)
        {
			animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), (int)eSocialSkillChatBalloonAnimation.NONE);
			if (this.m_eventhandler != null )
			{
				this.m_eventhandler.SelfObject.SetActive(false);
			}

			if (this.m_textEventhandler != null)
			{
				this.m_textEventhandler.SelfObject.SetActive(true);
			}
		}
	}
}
