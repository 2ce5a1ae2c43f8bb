using UnityEngine;

/// <summary>
/// Tells when an effect's particles have played out: TimeCheck turns true once the check time has
/// passed since the object was enabled or ResetSetting was called. A check time of 0 takes the
/// longest delay + duration + lifetime of the particle systems under this object. Setting
/// TimeCheck to true ends the wait early (a skip).
/// </summary>
public class ParticleStateChecker : MonoBehaviour
{
	[SerializeField] private float m_fCheckTime = 0f;

	private float m_fStartTime;

	public bool TimeCheck { get; set; }

	void OnEnable()
	{
		ResetSetting();
	}

	/// <summary>Starts the wait again from now.</summary>
	public void ResetSetting()
	{
		TimeCheck = false;
		m_fStartTime = Time.time;
	}

	void Update()
	{
		if (TimeCheck == true)
			return;

		if (Time.time - m_fStartTime >= _GetCheckTime())
		{
			TimeCheck = true;
		}
	}

	private float _GetCheckTime()
	{
		if (m_fCheckTime > 0f)
			return m_fCheckTime;

		float fLongest = 0f;
		ParticleSystem[] arrParticle = GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < arrParticle.Length; ++i)
		{
			ParticleSystem.MainModule main = arrParticle[i].main;
			fLongest = Mathf.Max(fLongest, main.startDelay.constant + main.duration + main.startLifetime.constant);
		}

		return fLongest;
	}
}
