/*
 * Fills one currency shop cell from its shop instance and the shop template tables. Refresh sets
 * the name, bonus, count and icon, then picks one of two price displays: items bought with an
 * in-game item show that item's icon, an affordability colour and the cost count, while in-app
 * purchase items show a store price string and no cost icon. Badges are keyed by template id.
 */
using UnityEngine;

public class UI_WealthShopGridItem : BaseShopGridItem
{
	[SerializeField]
	private UILabel m_ItemName;
	[SerializeField]
	private UISprite m_ItemIcon;
	[SerializeField]
	private UISprite m_CostIcon;
	[SerializeField]
	private UILabel m_CostCountLabel;
	[SerializeField]
	private UILabel m_ItemCount;
	[SerializeField]
	private UILabel m_BonusLabel;
	[SerializeField]
	private UI_WealthColorEnable m_WealthColorEnable;
	[SerializeField]
	private UI_ShopBadgeIcon m_BadgeIcon;
	[SerializeField]
	private UI_ShopBadgeIcon m_BadgeString;

	#region Face
	protected override void Refresh()
	{
		if (m_ShopInstanceData == null)
			return;

		if (m_ItemName != null)
		{
			m_ItemName.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ShopTemplateManager>.Instance.GetItemName(m_ShopInstanceData.TEMPLATE_ID));

		}

		if (m_BonusLabel != null)
		{
			string bonus = BaseManager<ShopTemplateManager>.Instance.GetBonusName(m_ShopInstanceData.TEMPLATE_ID);
			if (!string.IsNullOrEmpty(bonus))
			{
				m_BonusLabel.text = BaseManager<StringTable>.Instance.GetString(bonus);
			}
			else
			{
				// No bonus name means the bonus label is hidden rather than left blank.
				m_BonusLabel.gameObject.SetActive(false);
			}
		}

		if (m_ItemCount != null)
		{
			m_ItemCount.text = m_ShopInstanceData.ITEM_COUNT.ToString();
		}

		if (m_ItemIcon != null)
		{
			string iconname = BaseManager<ShopTemplateManager>.Instance.GetIconName(m_ShopInstanceData.TEMPLATE_ID);
			// Falls back to the item's own icon when the template gives none.
			if (string.IsNullOrEmpty(iconname))
			{
				iconname = BaseManager<ItemManager>.Instance.GetItemInfo(m_ShopInstanceData.ITEM_ID, eItemInfoDataType.ICON);
			}
			m_ItemIcon.spriteName = iconname;
		}

		if (BaseManager<ShopTemplateManager>.Instance.IsNonInAppPurchaseItem(m_ShopInstanceData.TEMPLATE_ID))
		{
			if (m_CostIcon != null)
			{
				m_CostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_ShopInstanceData.COST_ID, eItemInfoDataType.ICON);
			}

			if (m_WealthColorEnable != null)
			{
				m_WealthColorEnable.SetWealthItem(m_ShopInstanceData.COST_ID, m_ShopInstanceData.COST_COUNT, true);
				m_WealthColorEnable.Refresh();
			}

			if (m_CostCountLabel != null)
			{
				// Formats with group separators, so a cost of 12500 shows as 12,500 under a
				// culture using commas.
				m_CostCountLabel.text = m_ShopInstanceData.COST_COUNT.ToString("#,##0");
			}
		}
		else
		{
			if (m_CostIcon != null)
			{
				m_CostIcon.spriteName = string.Empty;
			}

			ShopTemplateData templateInfo = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData(m_ShopInstanceData.TEMPLATE_ID);
			// Stays empty when the template is missing, which leaves the cost label blank.
			string strPrice = string.Empty;
			if (templateInfo != null)
			{
				strPrice = BaseManager<PurchaseHelper>.Instance.GetProductPriceString(templateInfo.IN_APP_PURCHASE_ID);
			}
			if (m_CostCountLabel != null)
			{
				m_CostCountLabel.text = strPrice;
			}
		}

		if (m_BadgeIcon != null)
		{
			// Both badges use the template id but different badge types.
			m_BadgeIcon.SetData(eShopBadgeType.TOTAL_SHOP_TEMPLATE_ICON, m_ShopInstanceData.TEMPLATE_ID);
		}
		if (m_BadgeString != null)
		{
			m_BadgeString.SetData(eShopBadgeType.TOTAL_SHOP_TEMPLATE_STRING, m_ShopInstanceData.TEMPLATE_ID);
		}

	}

	public override void OnCkickBuy()
	{
		if (BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_ShopInstanceData.COST_ID) < m_ShopInstanceData.COST_COUNT)
		{
		}

		base.OnCkickBuy();
	}
	#endregion
}
