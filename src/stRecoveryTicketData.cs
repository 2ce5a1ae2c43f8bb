/*
 * Recovery ticket popup: title, two tooltips, icon, recovery count, limit tooltip and limit, buy
 * count, and recovery type.
 */
using UnityEngine;

public struct stRecoveryTicketData
{
	public string m_strTitle;
	public string m_strToolTip_1;
	public string m_strToolTip_2;
	public string m_ItemIconName;
	public int m_nRecoveryCount;
	public string m_LimitToopTip;
	public int m_nRecoveryLimit;
	public int m_nBuyCount;
	public eRecoveryType m_eRecoveryType;
}
