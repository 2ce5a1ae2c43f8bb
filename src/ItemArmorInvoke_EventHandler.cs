/*
 * Holds the labels that show an armor invoke entry's count, titles, data and tooltip, for other
 * code to fill.
 */
using UnityEngine;

public class ItemArmorInvoke_EventHandler : MonoBehaviour 
{
	public UILabel m_labelInvokeCount;
	public UILabel m_labelInvokeTitle;
	public UILabel m_labelEffectTitle;
	public UILabel m_labelInvokeData;
	public UILabel m_labelInvokeToolTip;
}
