using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The first-clear reward marker beside a world-map stage tile. PosSetting shows it on the side of
/// the tile that the stage's reward direction names (an index into m_arrDirPosition) with the icon
/// of the first item of the reward package.
/// </summary>
public class MidTermRewardSetting : CacheObject
{
	[SerializeField] private Transform[] m_arrDirPosition;
	[SerializeField] private UISprite m_RewardIcon;

	public void PosSetting(int nDir, string strRewardID)
	{
		SelfObject.SetActive(true);

		if (m_arrDirPosition != null && nDir >= 0 && nDir < m_arrDirPosition.Length && m_arrDirPosition[nDir] != null)
		{
			SelfTransform.localPosition = m_arrDirPosition[nDir].localPosition;
		}

		if (m_RewardIcon == null)
			return;

		BaseItemTemplate itemTemplate = null;
		List<ItemPackageInfo> listPackage = BaseManager<ItemPackageManager>.Instance.GetPackageItemList(strRewardID);
		if (listPackage != null && listPackage.Count > 0)
		{
			itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(listPackage[0].DATA_ID_INT);
		}

		// A package without a known item shows the marker without an icon.
		m_RewardIcon.gameObject.SetActive(itemTemplate != null);
		if (itemTemplate != null)
		{
			m_RewardIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(itemTemplate, eItemInfoDataType.ICON);
		}
	}
}
