/*
 * Shows a localized string-table message in a label, then hides it. The anger message hides after
 * a set time, and the stun message hides when its layer 0 clip finishes. Both checks pause while
 * the stage's m_bCountTime is false.
 */
using UnityEngine;

public class GUI_GoldDungeon_MessageAnimation : BaseUIAnimation
{
	[SerializeField]
	UILabel m_MessageLabel = null;

	[SerializeField]
	private float m_AngerMessageLifeTime = 2.0f;
	[SerializeField]
	private float m_StunMessageLifeTime = 2.0f;
	/// <summary>
	/// Grows by smoothDeltaTime only while bAngerTimecheck is set.
	/// </summary>
	private float m_fAngerMessageElpasedTime = 0.0f;
	private float m_fStunMessageElpasedTime = 0.0f;
	private bool bAngerTimecheck = false;
	private bool bStunTimecheck = false;

	public GUI_GoldDungeon_MessageAnimation()
	{
	}

	void Update()
	{
		if (BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime == false)
		{
			return;
		}

		if (bAngerTimecheck == true)
		{
			m_fAngerMessageElpasedTime += Time.smoothDeltaTime;

			if (m_fAngerMessageElpasedTime >= m_AngerMessageLifeTime)
			{
				m_fAngerMessageElpasedTime = 0.0f;
				// bAngerTimecheck is cleared after hiding, so the timer stops until the next anger
				// message.
				bAngerTimecheck = false;
				Hide();
			}
		}

		if (bStunTimecheck == true)
		{
			// Reads m_Animator directly, relying on the Animator cached when PlayStunMessage
			// called _ChangeAniState.
			if (m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				// The state is set back to 0 before hiding.
				_ChangeAniState(0);
				bStunTimecheck = false;
				Hide();
			}
		}

	}

	public override void Show()
	{
		base.Show();
	}
	public void PlayAngerMesseage()
	{
		var string_key = BaseManager<StringTable>.Instance.GetString("STRING_GOBLIN_WARRING_1");

		if (m_MessageLabel != null)
		{
			m_MessageLabel.text = string_key;
		}

		Show();

		// Calling this again before the timer runs out keeps the elapsed time, so the message
		// still hides at the first deadline.
		bAngerTimecheck = true;
	}

	public void PlayStunMessage()
	{
		var string_key = BaseManager<StringTable>.Instance.GetString("STRING_GOBLIN_WARRING_2");

		if (m_MessageLabel != null)
		{
			m_MessageLabel.text = string_key;
		}

		Show();
		_ChangeAniState(1);
		bStunTimecheck = true;
	}
}
