/*
 * Quits the application once no uLink connections have existed for the configured delay.
 * UpdateShutDown must be called repeatedly, and a connection that arrives during the countdown
 * cancels it.
 */
using uLink;
using UnityEngine;


public class AutoInstanceServerShutDown
{
	private bool m_bShutDownPending;
	private float m_fTimeToShutDown;
	private float m_fShutDownDelay;

	public AutoInstanceServerShutDown(float fShutDownDelay)
	{
		m_bShutDownPending = false;
		m_fTimeToShutDown = 0;
		m_fShutDownDelay = fShutDownDelay;
	}

	public void UpdateShutDown()
	{
		if (false != m_bShutDownPending)
		{
			if (uLink.Network.connections.Length > 0)
			{
				m_bShutDownPending = false;
			}
			else if (Time.realtimeSinceStartup > m_fTimeToShutDown)
			{
				Application.Quit();
			}
		}
		else if (uLink.Network.connections.Length == 0)
		{
            m_bShutDownPending = true;
			// Uses real time, so time scale does not affect it.
			m_fTimeToShutDown = Time.realtimeSinceStartup + m_fShutDownDelay;
		}
	}
}
