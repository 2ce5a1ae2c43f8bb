/*
 * Shows a title or a description line from the string table, limits the camera's culling mask, and
 * then fades the label with TweenAlpha. The tween plays forward, holds for the tween duration plus
 * durationtime, plays in reverse, and only then calls onEnd. If there is no TweenAlpha, onEnd is
 * never called.
 */
using UnityEngine;
using System.Collections;
using System;

public class MovieAction_TITLE_EventHandler : MonoBehaviour
{
    public UILabel m_TitleLabel;
    public UILabel m_DescLabel;
    public Action m_OnEnd;
    public TweenAlpha m_TweenAlpha;
    public Camera m_Camera;
    
    public UITexture m_DecoTexture;

	private Coroutine m_Coroutine;

	public void Show(string key, Action onEnd, MovieAction_TITLE.eState _eState, LayerMask layerMask, float durationtime = 1.0f, bool bUseDecoTexture = true )
	{
		// Both labels are hidden first, so only the one chosen by _eState becomes visible.
		m_TitleLabel.enabled = false;
		m_DescLabel.enabled = false;

		if( m_Camera != null )
		{
			m_Camera.cullingMask = layerMask;
        }

		if( m_DecoTexture != null )
		{
			m_DecoTexture.gameObject.SetActive( bUseDecoTexture );
		}

		switch (_eState)
		{
			case MovieAction_TITLE.eState.TITLE:
			{
				if (m_TitleLabel == null)
				{
					// An early return stores no callback and starts no fade.
					return;
				}

				m_TitleLabel.enabled = true;
				m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(key);
			}
			break;
			case MovieAction_TITLE.eState.DESC:
			{
				if (m_DescLabel == null)
				{
					return;
				}

				m_DescLabel.enabled = true;
				m_DescLabel.text = BaseManager<StringTable>.Instance.GetString(key);
			}
			break;
		}

		m_OnEnd = onEnd;
		if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
        }

		m_Coroutine = StartCoroutine( PlayTweenAlpha( durationtime ) );
	}

	private IEnumerator PlayTweenAlpha( float durationtime )
	{
		if (m_TweenAlpha == null)
		{
			yield break;
		}
		
		// For example, a duration of 0.5 and a durationtime of 1 start the reverse 1.5 s after
		// this call, and onEnd runs at 2.0 s.
		m_TweenAlpha.PlayForward();
		yield return new WaitForSeconds( m_TweenAlpha.duration + durationtime );	// 노출시간 연출을 위해

		m_TweenAlpha.PlayReverse();
		yield return new WaitForSeconds( m_TweenAlpha.duration );

		if (m_OnEnd != null)
		{
			m_OnEnd();
		}
    }
}
