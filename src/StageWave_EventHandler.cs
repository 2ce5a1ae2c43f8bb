/*
 * Lights the wave progress markers. Each Call bumps a counter and rebuilds from scratch which
 * markers are on, alternating between the wave array and the decoration array. Each marker is a
 * pair of objects that are toggled opposite to each other.
 */
using System;
using UnityEngine;

public class StageWave_EventHandler : CacheObject {

	// 직접 세팅은 편집기에서만.
	[Serializable]
	public struct stWaveButton
	{
		[SerializeField] public GameObject	m_On;
		[SerializeField] public GameObject	m_Off;
	}

	[SerializeField] private int			m_WaveCount;
	[SerializeField] private stWaveButton[]	m_arrWave;
	[SerializeField] private stWaveButton[] m_arrDeco;
    
	public int WAVE_COUNT
	{
		get { return m_WaveCount; }
		set { m_WaveCount = value; }
	}

	/// <summary>
	/// Counts Call invocations and is never reset here, so WaveBtnAllOff and WaveBtnAllOn only last
	/// until the next Call redraws from this count.
	/// </summary>
	private int m_nCallCount = 0;
	public void Call()
	{
		m_nCallCount++;
		_Refresh();
	}

	private void _Refresh()
	{
		if(m_arrWave ==null || m_arrDeco==null)
			return;

		int nWaveButton = 0;
		int nDecoButton = 0;

		// Even steps light the next wave marker and odd steps the next decoration marker. For
		// example, a count of 3 lights wave[0], deco[0] and wave[1]. Steps beyond an array's
		// length are ignored.
		for(int i=0; i<m_nCallCount; i++)
		{
			if(i % 2 == 0)
			{
				if(m_arrWave.Length > nWaveButton)
				{
					WaveBtnOn(ref m_arrWave[nWaveButton], true);
					nWaveButton++;
				}
			}

			if (i % 2 == 1)
			{
				if(m_arrDeco.Length > nDecoButton)
				{
					WaveBtnOn(ref m_arrDeco[nDecoButton], true);
					nDecoButton++;
				}
			}
		}

		// Markers not reached by the count are switched off, so lowering nothing still yields a
		// consistent display on every redraw.
		for(int i=nWaveButton; i< m_arrWave.Length; i++)
		{
			WaveBtnOn(ref m_arrWave[i], false);
		}

		for (int i = nDecoButton; i < m_arrDeco.Length; i++)
		{
			WaveBtnOn(ref m_arrDeco[i], false);
		}
	}

	/// <summary>
	/// Takes the array element by reference. Either object may be null and is then skipped.
	/// </summary>
	private void WaveBtnOn(ref stWaveButton wavebtn, bool bOn)
	{
		if(wavebtn.m_On != null)
			wavebtn.m_On.SetActive(bOn);

		if(wavebtn.m_Off != null)
			wavebtn.m_Off.SetActive(!bOn);
	}

	public void WaveBtnAllOff()
	{
		if(m_arrWave != null)
		{
			for(int i=0; i<m_arrWave.Length; i++)
			{
				WaveBtnOn(ref m_arrWave[i],false);
			}
		}

		if(m_arrDeco != null)
		{
			for (int i = 0; i < m_arrDeco.Length; i++)
			{
				WaveBtnOn(ref m_arrDeco[i], false);
			}
		}
	}

	public void WaveBtnAllOn()
	{
		if (m_arrWave != null)
		{
			for (int i = 0; i < m_arrWave.Length; i++)
			{
				WaveBtnOn(ref m_arrWave[i], true);
			}
		}

		if (m_arrDeco != null)
		{
			for (int i = 0; i < m_arrDeco.Length; i++)
			{
				WaveBtnOn(ref m_arrDeco[i], true);
			}
		}
	}
}
