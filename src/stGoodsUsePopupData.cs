/*
 * Goods use popup data: title, tooltips, icon, required item ID and count, recovery limit, buy
 * count and recovery type.
 */
using UnityEngine;

public struct stGoodsUsePopupData
{
	public string m_strTitle;
	public string m_strToolTip_1;
	public string m_strToolTip_2;
	public string m_GoodsIconName;
	public int m_nRequireGoodsItemID;
	public int m_nRequireGoodsCount;
	public string m_LimitToopTip;
	public int m_nRecoveryLimit;
	public int m_nBuyCount;
	public eRecoveryType m_eRecoveryType;
}
