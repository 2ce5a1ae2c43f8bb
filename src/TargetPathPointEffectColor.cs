/*
 * Exposes two inspector-set colours, a default tint and a target tint, as read-only properties.
 */
using UnityEngine;

public class TargetPathPointEffectColor : MonoBehaviour
{
	[SerializeField]
	private Color m_DefaultColorTint;

	[SerializeField]
	private Color m_TargetColorTint;

	public Color DEFAULT_COLOR_TINT
	{
		get { return m_DefaultColorTint; }
	}

	public Color TARGET_COLOR_TINT
	{
		get { return m_TargetColorTint; }
	}
}
