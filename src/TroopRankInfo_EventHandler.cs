/*
 * Holds serialized references for the rank title, powder amount, stone icon and stone amount
 * widgets.
 */
using UnityEngine;

public class TroopRankInfo_EventHandler : MonoBehaviour {

	[SerializeField] private UILabel		m_labelRankTitle;
	[SerializeField] private UILabel		m_labelPowderAmount;
	[SerializeField] private UISprite		m_spriteStone;
	[SerializeField] private UILabel		m_labelStoneAmount;
}
