/*
 * Keeps the front card's rotation tween disabled from Awake until a click enables it, and only
 * when its tween group is 33.
 */
using UnityEngine;

//lotteryCardObj
public class LotteryCard_Front_EventHandler : MonoBehaviour 
{
	[SerializeField]
	private TweenRotation m_tweenRotation = null;

	void Awake()
	{
		if (m_tweenRotation != null)
			m_tweenRotation.enabled = false;
	}

	public void OnClick_FrontCard()
	{
		if (m_tweenRotation == null)
			return;
		
		if(m_tweenRotation.tweenGroup == 33)
		{
			m_tweenRotation.enabled = true;
		}
	}

}
