/*
 * Gacha shop settings: a list of cost item IDs to display, then popup, summon tooltip, open, OK
 * and summon label strings, a mileage mission ID and a probability table option key.
 */
using UnityEngine;
using System.Collections.Generic;


public struct stGachaShopSetting
{
	public List<int> m_listViewCostItemID;
	public string m_strPopupTitle;
    public string m_strPopupTooltip_1;
	public string m_strPopupTooltip_2;
	public string m_strSummonTooltip_1;
	public string m_strSummonTooltip_2;
	public string m_strSummonTooltip_3;
	public string m_strSummonTooltip_4;
	public string m_strMileageMissionId;
	public string m_strAllOpen;
	public string m_strSoloOpen;
	public string m_strOK;
	public string m_strProbabiltyTableOptionKey;
	public string m_strSummonHero;
	public string m_strSummonEquip;
}
