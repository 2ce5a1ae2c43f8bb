/*
 * Message box for confirming rune changes that shows either a free button or a paid unequip
 * button. In the paid case it writes the cost with thousands separators and passes it to the
 * wealth-color component.
 */
using UnityEngine;

public class UI_Troop_Rune_Equip_Popup_EventHandler : MessageBox_EventHandler
{
	[SerializeField]
	private GameObject m_FreeButtonObject;

	[SerializeField]
	private GameObject m_UnEquipButtonObject;

	[SerializeField]
	private UILabel m_GoldCostLabel;

	[SerializeField]
	private UI_WealthColorEnable m_WealthColorEnable;

	public void SetButton(bool bFree, int nCost)
	{
		if (this.m_FreeButtonObject != null)
		{
			this.m_FreeButtonObject.SetActive(bFree);
		}
		if (this.m_UnEquipButtonObject != null)
		{
			this.m_UnEquipButtonObject.SetActive(!bFree);
		}
		if (!bFree)
		{
			if (this.m_GoldCostLabel != null)
			{
				this.m_GoldCostLabel.text = nCost.ToString("#,##0");
			}
			// m_WealthColorEnable must be assigned whenever bFree is false, because it is used
			// here without a check.
			this.m_WealthColorEnable.SetWealthItem(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY, nCost, true);
			this.m_WealthColorEnable.Refresh();
		}
	}
}
