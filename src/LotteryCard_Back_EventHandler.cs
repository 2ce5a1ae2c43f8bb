/*
 * Flips a lottery card by playing the tween, hiding the linked front card, then showing either the
 * rare or the general effect. The rare flag is set from outside and cleared after a rare flip that
 * shows its effect, so the next flip shows the general effect unless the flag is set again.
 */
using UnityEngine;

//lotteryCardObj
public class LotteryCard_Back_EventHandler : MonoBehaviour 
{
	[SerializeField]
	private UIPlayTween						m_playTween = null;

	[SerializeField]
	private LotteryCard_Front_EventHandler	m_frontCardEvent = null;

	[SerializeField]
	private GameObject						m_objGeneralEffect = null;

	[SerializeField]
	private GameObject						m_objRareEffect = null;		

	private bool							m_bIsRare = false;

	public bool IS_RARE
	{
		set { m_bIsRare = value; }
	}

	public void OnFlip()
	{
		if (m_playTween == null)
			return;

		m_playTween.Play(true);

		if(m_frontCardEvent != null)
		{
			m_frontCardEvent.gameObject.SetActive(false);
		}

		if(m_objGeneralEffect == null || m_objRareEffect == null)
			return;

		if(m_bIsRare)
		{
			m_objRareEffect.SetActive(true);
			m_bIsRare = false;
		}
		else
		{
			m_objGeneralEffect.SetActive(true);
		}
	}
}
