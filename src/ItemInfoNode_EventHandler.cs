/*
 * Holds a title label and a data label for one item info line, which other code fills in.
 */
using UnityEngine;

public class ItemInfoNode_EventHandler : MonoBehaviour 
{
	public UILabel m_labelData;
	public UILabel m_labelTitle;
}
