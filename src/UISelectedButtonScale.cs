using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tab button that grows when pressed and keeps that size while it is the selected one: a press
/// scales it to m_Selected and sends every other button of the same group (the buttons under the
/// same parent) back to their own first scale, each over m_fDuration seconds.
/// </summary>
public class UISelectedButtonScale : MonoBehaviour
{
	[SerializeField] private Transform m_TweenTarget;
	[SerializeField] private Vector3 m_Selected = new Vector3(1.1f, 1.1f, 1.1f);
	[SerializeField] private float m_fDuration = 0.2f;

	private Vector3 m_OriginalScale = Vector3.one;
	private Vector3 m_FromScale = Vector3.one;
	private Vector3 m_ToScale = Vector3.one;
	private float m_fElapsed = 0f;
	private bool m_bStarted = false;

	private Transform TARGET
	{
		get
		{
			if (m_TweenTarget == null)
				m_TweenTarget = transform;

			if (m_bStarted == false)
			{
				m_OriginalScale = m_TweenTarget.localScale;
				m_ToScale = m_OriginalScale;
				m_fElapsed = m_fDuration;
				m_bStarted = true;
			}
			return m_TweenTarget;
		}
	}

	public void OnPress(bool isPressed)
	{
		if (isPressed == false)
			return;

		// Only the pressed button of the group stays selected.
		if (transform.parent != null)
		{
			UISelectedButtonScale[] arrGroup = transform.parent.GetComponentsInChildren<UISelectedButtonScale>(true);
			for (int i = 0; i < arrGroup.Length; ++i)
			{
				if (arrGroup[i] != this)
					arrGroup[i]._ScaleTo(false);
			}
		}

		_ScaleTo(true);
	}

	private void _ScaleTo(bool bSelected)
	{
		Transform target = TARGET;
		m_FromScale = target.localScale;
		m_ToScale = bSelected ? m_Selected : m_OriginalScale;
		m_fElapsed = 0f;

		if (m_fDuration <= 0f)
		{
			target.localScale = m_ToScale;
			m_fElapsed = m_fDuration;
		}
	}

	void Update()
	{
		if (m_bStarted == false || m_fElapsed >= m_fDuration)
			return;

		m_fElapsed = Mathf.Min(m_fDuration, m_fElapsed + Time.unscaledDeltaTime);
		TARGET.localScale = Vector3.Lerp(m_FromScale, m_ToScale, m_fElapsed / m_fDuration);
	}
}
