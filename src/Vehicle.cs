using System.Collections;
using UnityEngine;

/// <summary>
/// A vehicle the party rides (VehicleLineUpTrigger parents the characters to it): on StartMove it
/// drives through its way points in order at a constant speed, facing where it goes, and END_MOVE
/// turns true at the last one.
/// </summary>
public class Vehicle : CacheObject
{
	[SerializeField]
	private Transform[] m_WayPoints = new Transform[0];

	[SerializeField]
	private float m_fSpeed = 3.0f;

	private bool m_bEndMove = false;
	private Coroutine m_MoveRoutine = null;

	public bool END_MOVE
	{
		get { return m_bEndMove; }
	}

	public void StartMove()
	{
		if (m_MoveRoutine != null)
		{
			StopCoroutine(m_MoveRoutine);
		}

		m_bEndMove = false;
		m_MoveRoutine = StartCoroutine(MoveRoutine());
	}

	IEnumerator MoveRoutine()
	{
		for (int i = 0; i < m_WayPoints.Length; ++i)
		{
			if (m_WayPoints[i] == null)
				continue;

			Vector3 destination = m_WayPoints[i].position;
			while ((SelfTransform.position - destination).sqrMagnitude > 0.0001f)
			{
				Vector3 direction = destination - SelfTransform.position;
				direction.y = 0f;
				if (direction.sqrMagnitude > 0.0001f)
				{
					SelfTransform.rotation = Quaternion.LookRotation(direction.normalized);
				}

				SelfTransform.position = Vector3.MoveTowards(SelfTransform.position, destination, m_fSpeed * Time.deltaTime);
				yield return null;
			}
		}

		m_MoveRoutine = null;
		m_bEndMove = true;
	}
}
