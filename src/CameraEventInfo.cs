/*
 * A ScriptableObject asset holding a name, an array of camera triggers and an array of delay
 * times. Properties read and replace the serialized arrays directly.
 */
using UnityEngine;

public class CameraEventInfo : ScriptableObject 
{
	[SerializeField] public CameraTrigger[] m_CameraTrigger = null;
	[SerializeField] public float[] m_fDelayTime = null;

	[SerializeField] string m_strName;

	public string StringName { get { return m_strName; } set { m_strName = value; } }
	public CameraTrigger[] CameraTriggers { get { return m_CameraTrigger; } set { m_CameraTrigger = value; } }
	public float[] CameraDelays { get { return m_fDelayTime; } set { m_fDelayTime = value; } }

	void OnEnable()
	{
	}
}
