/*
 * Picks a camera trigger for a main tree index by the index's position in m_TreeIndex. For
 * example, 201 is at position 2, so element 2 of m_ArrCameraTrigger is used.
 */
using System;
using UnityEngine;

public class CameraData : MonoBehaviour
{
	[SerializeField] public GameObject[] m_ArrCameraTrigger = null;

	[NonSerialized] public int[] m_TreeIndex = new int[] { 1, 101, 201, 301, 401 };

	public CameraTrigger GetStoryCameraTrigger( int nMainTreeIndex )
	{
		if( m_ArrCameraTrigger == null )
		{
			return null;
		}

		// Stays 0 when no tree index matches, so an unknown index falls back to the first trigger.
		int nCameraIndex = 0;

		for( int i = 0; i < m_TreeIndex.Length; i ++ )
		{
			if( m_TreeIndex[i] == nMainTreeIndex )
			{
				nCameraIndex = i;
			}
		}

		GameObject obj = m_ArrCameraTrigger[nCameraIndex];

		if( obj != null )
		{
			return obj.GetComponent<CameraTrigger>();
		}

		return null;
	}
}
