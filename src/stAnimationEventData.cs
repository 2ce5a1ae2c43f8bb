/*
 * Serializable value with the same fields as Unity's AnimationEvent: function name, time, send
 * message options, and string, float, int and object arguments.
 */
using UnityEngine;

[System.Serializable]
public struct stAnimationEventData
{
	[SerializeField]
	public string m_stringParameter;
	[SerializeField]
	public float m_floatParameter;
	[SerializeField]
	public int m_intParameter;
	[SerializeField]
	public UnityEngine.Object m_objectReferenceParameter;
	[SerializeField]
	public string m_functionName;
	[SerializeField]
	public float m_Time;
	[SerializeField]
	public UnityEngine.SendMessageOptions m_messageOptions;
}
