/*
 * Drives a full-screen alpha tween and the objects that style it. The immediate methods set value
 * 1 for the faded-out end and 0 for the faded-in end. FadeOut plays the tween forward and FadeIn
 * plays it in reverse. Each frame the collider follows the tween value. When OnFinished is called
 * near value 0, the SPRITE_CHENCHEN mini loading is closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Fade : MonoBehaviour
{
	public TweenAlpha m_Fade;

	public Collider m_Collider;

	private float m_OriStartDelayTime;

	private float m_OriDurationTime = 1f;

	/// <summary>
	/// Tween value at or above which the collider is enabled.
	/// </summary>
	private float m_ColliderEnableValue = 0.1f;

	public List<GameObject> m_FadeTypeList = new List<GameObject>();

	public bool IS_FADE_END { get; set; }

	/// <summary>
	/// Keeps the inspector delay and duration so the parameterless fades can restore them after an
	/// override.
	/// </summary>
	private void Awake()
	{
		if (this.m_Fade != null)
		{
			this.m_OriStartDelayTime = this.m_Fade.delay;
			this.m_OriDurationTime = this.m_Fade.duration;
		}
	}

	private void Update()
	{
		this.UpdateColliderEnable();
	}

	private void SetFadeInfo(float startDealyTime, float duration)
	{
		this.IS_FADE_END = false;
		this.m_Fade.delay = startDealyTime;
		this.m_Fade.duration = duration;
	}

	private void SetOriFadeInfo()
	{
		this.IS_FADE_END = false;
		this.m_Fade.delay = this.m_OriStartDelayTime;
		this.m_Fade.duration = this.m_OriDurationTime;
	}

	public void FadeOut(eFadeType _eFadeType = eFadeType.DEFAULT)
	{
		this.SetFadeType(_eFadeType);
		if (this.m_Fade != null)
		{
			this.SetOriFadeInfo();
			this.m_Fade.PlayForward();
		}
	}

	public void FadeIn()
	{
		if (this.m_Fade != null)
		{
			this.SetOriFadeInfo();
			this.m_Fade.PlayReverse();
		}
	}

	public void FadeOut(float startDelayTime, float duration, eFadeType _eFadeType = eFadeType.DEFAULT)
	{
		this.SetFadeType(_eFadeType);
		if (this.m_Fade != null)
		{
			this.SetFadeInfo(startDelayTime, duration);
			this.m_Fade.PlayForward();
		}
	}

	public void FadeIn(float startDelayTime, float duration)
	{
		if (this.m_Fade != null)
		{
			this.SetFadeInfo(startDelayTime, duration);
			this.m_Fade.PlayReverse();
		}
	}

	public void FadeOutImmediately(eFadeType _eFadeType = eFadeType.DEFAULT)
	{
		this.SetFadeType(_eFadeType);
		this.m_Fade.ResetToBeginning();
		if (this.m_Fade != null)
		{
			this.m_Fade.value = 1f;
		}
	}

	/// <summary>
	/// Does not set IS_FADE_END, but closes the mini loading right away.
	/// </summary>
	public void FadeInImmediately()
	{
		if (this.m_Fade != null)
		{
			this.m_Fade.value = 0f;
		}
		this.FinishFadeInProcess();
	}

	private void FinishFadeInProcess()
	{
		BaseManager<MiniLoadingManager>.Instance.FinishMiniLoading(eMiniLoadingType.Packet, eFadeType.SPRITE_CHENCHEN.ToString("F"));
	}

	private void UpdateColliderEnable()
	{
		if (this.m_Fade != null && this.m_Collider != null)
		{
			if (this.m_Fade.value >= this.m_ColliderEnableValue)
			{
				this.SetCollider(true);
			}
			else
			{
				this.SetCollider(false);
			}
		}
	}

	public void SetCollider(bool enable)
	{
		if (this.m_Collider != null)
		{
			this.m_Collider.enabled = enable;
		}
	}

	public void OnFinished()
	{
		this.IS_FADE_END = true;
		// Below 0.2 the fade has ended on the faded-in side, so the mini loading opened for
		// SPRITE_CHENCHEN is closed.
		if (this.m_Fade.value < 0.2f)
		{
			this.FinishFadeInProcess();
		}
	}

	/// <summary>
	/// Hides every type object, then shows the one at the enum's integer index, with MAX treated as
	/// DEFAULT. SPRITE_CHENCHEN instead shows entry 0 and opens a mini loading named after the
	/// enum. The list therefore needs an entry for each index used.
	/// </summary>
	public void SetFadeType(eFadeType _eFadeType = eFadeType.DEFAULT)
	{
		for (int i = 0; i < this.m_FadeTypeList.Count; i++)
		{
			this.m_FadeTypeList[i].SetActive(false);
		}
		if (_eFadeType == eFadeType.MAX)
		{
			_eFadeType = eFadeType.DEFAULT;
		}
		if (_eFadeType != eFadeType.SPRITE_CHENCHEN)
		{
			this.m_FadeTypeList[(int)_eFadeType].SetActive(true);
		}
		else
		{
			this.m_FadeTypeList[0].SetActive(true);
			BaseManager<MiniLoadingManager>.Instance.Show_Object_MiniLoading(eFadeType.SPRITE_CHENCHEN.ToString("F"));
		}
	}
}
