/*
 * Holds seven inspector-assigned end-position transforms behind read-only properties and keeps an
 * optional camera trigger idle until CallTrigger enables it.
 */
using UnityEngine;

public class EndPosition_EventHandler : MonoBehaviour
{
	public const int END_POSITION_MAX_COUNT = 7;

	[SerializeField] private Transform m_Position_1;
	[SerializeField] private Transform m_Position_2;
	[SerializeField] private Transform m_Position_3;
	[SerializeField] private Transform m_Position_4;
	[SerializeField] private Transform m_Position_5;
	[SerializeField] private Transform m_Position_6;
	[SerializeField] private Transform m_Position_7;
	[SerializeField] private CameraTrigger m_CameraTrigger;

	public Transform POSITION_1 { get { return m_Position_1; } }
	public Transform POSITION_2 { get { return m_Position_2; } }
	public Transform POSITION_3 { get { return m_Position_3; } }
	public Transform POSITION_4 { get { return m_Position_4; } }
	public Transform POSITION_5 { get { return m_Position_5; } }
	public Transform POSITION_6 { get { return m_Position_6; } }
	public Transform POSITION_7 { get { return m_Position_7; } }


	private void Awake()
	{
		// The trigger is disabled on Awake so it stays inactive until CallTrigger turns it back
		// on; a missing reference is skipped in both places.
		if( m_CameraTrigger != null ) { m_CameraTrigger.enabled = false; }
	}


	public void	CallTrigger()
	{
		if( m_CameraTrigger != null ) { m_CameraTrigger.enabled = true; }
	}
}
