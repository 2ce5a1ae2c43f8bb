using UnityEngine;

/// <summary>
/// A character's fever gauge: a bar that, while shown, follows the character's health
/// (HaObject sets it whenever the health changes).
/// </summary>
[System.Serializable]
public class HaObjectFeverGauge
{
	[SerializeField]
	private UISlider m_Slider = null;

	[SerializeField]
	private bool m_bShowGauge = false;

	public bool SHOW_GAUGE
	{
		get { return m_bShowGauge; }
	}

	/// <summary>Sets the bar to the health left, given in percent (0 to 100).</summary>
	public void SetHPRatio(float fHPPercent)
	{
		if (m_Slider != null)
		{
			m_Slider.value = Mathf.Clamp01(fHPPercent * 0.01f);
		}
	}
}
