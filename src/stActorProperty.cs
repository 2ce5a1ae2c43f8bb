/*
 * Serializable value holding a variable name with float, int and color slots, tagged by a property
 * type.
 */
using UnityEngine;

[System.Serializable]
public struct stActorProperty
{
	[SerializeField]
	public string				m_strVariableName;
	[SerializeField]
	public float				m_FloatValue;
    [SerializeField]
    public int                  m_IntValue;
	[SerializeField]
	public Color				m_ColorValue;
	[SerializeField]
	public eActorPropertyType   m_ePropertyType;
}
