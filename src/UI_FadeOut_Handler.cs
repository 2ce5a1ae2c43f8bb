/*
 * Destroys its own object once the animator's layer 0 state reaches 0.99 normalized time, or at
 * once if there is no animator. Update does nothing until Init arms it, and it skips the first
 * frame after that.
 */
using UnityEngine;

/// <summary>
/// UI_FadeOut_Handler.cs
/// DESC:: 프리팹 경로-{NONE}
/// </summary>
public class UI_FadeOut_Handler : MonoBehaviour {
	[SerializeField]private Animator m_Animator;

	private bool isStarted;
	private bool isUsable;
	public void Init()
	{
		if (m_Animator == null)
		{
			Destroy(gameObject);
			return;
		}

		isStarted = true;
		isUsable = true;
	}

	void Update()
	{
		if (isUsable == false)
		{
			return;
		}

		if (m_Animator == null)
		{
			isUsable = false;
			Destroy(gameObject);
			return;
		}

		if (isStarted)
		{
			isStarted = false;
			return;
		}

		if(m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.99f)
		{
			isUsable = false;
			Destroy(gameObject);
		}
	}
}
