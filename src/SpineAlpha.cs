using UnityEngine;

/// <summary>
/// Sits on the main character's spine portrait in the battle UI. It follows a TweenAlpha by writing
/// the tween's value into the alpha of the portrait's material colour each frame, greys the
/// portrait while the character is dead, and stops its animators while the game is paused.
/// </summary>
public class SpineAlpha : CacheObject
{
	[SerializeField] private Renderer m_Renderer;
	[SerializeField] private Color m_DieColor = new Color(0.3f, 0.3f, 0.3f, 1f);

	private TweenAlpha m_TweenAlpha;
	private bool m_bDie = false;
	private bool m_bPause = false;

	private Renderer RENDERER
	{
		get
		{
			if (m_Renderer == null)
			{
				m_Renderer = SelfObject.GetComponentInChildren<Renderer>();
			}
			return m_Renderer;
		}
	}

	/// <summary>The portrait's alpha follows this tween from now on (null stops following).</summary>
	public void SetShaderAlpha(TweenAlpha tweenAlpha)
	{
		m_TweenAlpha = tweenAlpha;
		_ApplyColor();
	}

	public void SetDie(bool bDie)
	{
		m_bDie = bDie;
		_ApplyColor();
	}

	public void SetPause(bool bPause)
	{
		m_bPause = bPause;

		Animator[] arrAnimator = SelfObject.GetComponentsInChildren<Animator>(true);
		for (int i = 0; i < arrAnimator.Length; ++i)
		{
			arrAnimator[i].speed = m_bPause ? 0f : 1f;
		}
	}

	void LateUpdate()
	{
		if (m_TweenAlpha != null)
		{
			_ApplyColor();
		}
	}

	private void _ApplyColor()
	{
		if (RENDERER == null)
			return;

		Color color = m_bDie ? m_DieColor : Color.white;
		color.a = m_TweenAlpha != null ? m_TweenAlpha.value : 1f;
		m_Renderer.material.color = color;
	}
}
