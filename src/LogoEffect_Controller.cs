using UnityEngine;

public class LogoEffect_Controller : MonoBehaviour
{
	#region	Variables
	[SerializeField]	private	GameObject		m_LogoTextObject;
	[SerializeField]	private TweenAlpha		m_TweenAlpha;
	[SerializeField]	private	ParticleStateChecker	m_ParticleStateChecker;
	[SerializeField]	private	GameObject		m_ShineEffect;	//<! 빛 효과 오브젝트

	private	bool	bStartOrignText;
	#endregion	Variables


	#region		UnityEvents
	// Use this for initialization
	public void Awake()
	{
		// Variable Initialize
		bStartOrignText = false;
	}


	/// <summary>
	/// 진짜 로고를 켜자.
	/// </summary>
	public	void	ActiveLogoObject()
	{
		// This arms the reveal. Update runs it once, after the particle checker reports its time
		// is done.
		bStartOrignText = true;
	}
	

	// Update is called once per frame
	void Update()
	{
		//	마지막 파티클이 끝나면?
		if(true == bStartOrignText && true == m_ParticleStateChecker.TimeCheck)
		{
			//	번쩍이는 빛을 생성
			if(null != m_ShineEffect)
			{
				m_ShineEffect.SetActive(true);
			}

			//	진짜 로고 텍스트를 생성하자.
			if(null != m_LogoTextObject)
			{
				m_LogoTextObject.SetActive(true);
			}

			//	애니메이션을 돌린다.
			if(null != m_TweenAlpha)
			{
				// The alpha tween is rewound before playing, so it starts from its first value
				// each time.
				m_TweenAlpha.ResetToBeginning();
				m_TweenAlpha.PlayForward();
			}

			//	한번만 실행
			bStartOrignText = false;
		}
	}
	#endregion	UnityEvents
}
