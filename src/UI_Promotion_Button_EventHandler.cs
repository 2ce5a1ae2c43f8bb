/*
 * Promotion buy button: on Awake it looks up its shop template and shows the product's price, and
 * a click starts PromotionManager's purchase flow for ShopTemplateID.
 */
using UnityEngine;

public class UI_Promotion_Button_EventHandler : CacheObject
{
	public UI_Promotion_Base PromotionEventHandler
	{
		get;
		set;
	}

	[SerializeField]
	public string			ShopTemplateID = string.Empty;

	[SerializeField]
	public UILabel			m_PriceLabel;
	private ShopTemplateData m_ShopTemplateData;


	void Awake()
	{
		// With no template id, the price label keeps its existing text.
		if (string.IsNullOrEmpty(ShopTemplateID))
			return;

		m_ShopTemplateData = BaseManager<ShopTemplateManager>.Instance.GetShopTemplateData( ShopTemplateID );

		if (m_ShopTemplateData != null)
		{
			string strPriceText = BaseManager<PurchaseHelper>.Instance.GetProductPriceString( m_ShopTemplateData.IN_APP_PURCHASE_ID );
			if (m_PriceLabel != null)
				m_PriceLabel.text = strPriceText;
		}
	}	

	public void OnClickBuyButton()
	{
		BaseManager< PromotionManager >.Instance.PurchaseProcess( ShopTemplateID );
	}

	void OnDestroy()
	{
		// Clears the back link to the owning popup that UI_Promotion_Base.Awake set.
		PromotionEventHandler = null;
	}
}
