using UnityEngine;
using System.Collections;

/// <summary>
/// Fills an experience bar from a start fraction by a gained amount, where each whole unit of the
/// amount is one level crossed: the bar runs to full, starts again from empty, and stops at the
/// fractional rest. For example, Play(0.7f, 0.5f) fills 0.7 to 1, then 0 to 0.2.
/// </summary>
public class UIExpProgressAnimation : MonoBehaviour
{
    [SerializeField] private UIProgressBar m_ProgressBar;
    /// <summary>Bar lengths filled per second.</summary>
    [SerializeField] private float m_fSpeed = 1.0f;

    private float m_fFrom;
    private float m_fTo;
    private float m_fCurrent;
    private bool m_bPlay;

    public bool IS_PLAY
    {
        get { return m_bPlay; }
    }

    /// <summary>Shows fFrom at once, then fills by fDelta after fDelay seconds.</summary>
    public void Play(float fFrom, float fDelta, float fDelay = 0f)
    {
        if (m_ProgressBar == null)
            m_ProgressBar = GetComponent<UIProgressBar>();

        m_fFrom = fFrom;
        m_fTo = fFrom + Mathf.Max(0f, fDelta);
        m_fCurrent = m_fFrom;
        _SetBar(m_fCurrent);

        StopAllCoroutines();
        m_bPlay = true;
        StartCoroutine(_PlayProgress(fDelay));
    }

    private IEnumerator _PlayProgress(float fDelay)
    {
        if (fDelay > 0f)
            yield return new WaitForSeconds(fDelay);

        while (m_fCurrent < m_fTo)
        {
            m_fCurrent = Mathf.Min(m_fTo, m_fCurrent + Time.deltaTime * m_fSpeed);
            _SetBar(m_fCurrent);
            yield return null;
        }

        m_bPlay = false;
    }

    // A whole number past the start shows as a full bar; any other value shows its fraction.
    private void _SetBar(float fValue)
    {
        if (m_ProgressBar == null)
            return;

        float fFraction = fValue - Mathf.Floor(fValue);
        if (fFraction == 0f && fValue > m_fFrom)
            fFraction = 1f;

        m_ProgressBar.value = fFraction;
    }
}
