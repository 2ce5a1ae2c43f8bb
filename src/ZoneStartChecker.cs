/*
 * Reports false until Start runs, and true from then on.
 */
using UnityEngine;

public class ZoneStartChecker : ConditionChecker
{
	private bool m_condition;

	public override bool Check()
	{
		return m_condition;
	}

	private void Start()
	{
		m_condition = true;
	}
}
