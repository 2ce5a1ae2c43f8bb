using UnityEngine;

/// <summary>
/// One promotion banner; holds its event data and shows the texture the caller loaded.
/// </summary>
public class UI_TotalShop_Promotion_GridItem : CacheObject
{
	[SerializeField]
	private UITexture m_PromotionImg;

	private float m_fdelta;

	private ShopEventData m_ShopEventData;

	public int PromotionIndex = -1; //이벤트리스트에서 몇번째 이벤트를 이 그리드가 담고있는지.

	public UI_TotalShopEventHandler TotalShopEventHandler { get; set; }

	/// <summary>
	/// 초기화 함수
	/// </summary>
	/// <param name="_shopEventData"></param>
	/// <param name="_texture"></param>
	public void InitSetting(ShopEventData _shopEventData, Texture _texture)
	{
		m_ShopEventData = _shopEventData;	
		Refresh(_texture);
	}

	/// <summary>
	/// 프로모션 아이템 리프레쉬(프로모션 이미지)
	/// </summary>
	/// <param name="_texture"></param>
	private void Refresh(Texture _texture)
	{
		if (m_ShopEventData == null)
		{
			// Without event data the texture is not applied, so the banner keeps its previous
			// image.
			return;
		}

		if (m_PromotionImg != null)
		{
			m_PromotionImg.mainTexture = _texture;
		}
	}

	private void OnDestroy()
	{
		// Drops the texture reference when the banner is destroyed; the texture itself belongs to
		// the caller.
		if (m_PromotionImg != null)
		{
			m_PromotionImg.mainTexture = null;
		}
	}

	/// <summary>
	/// 프로모션 하나의 아이템 선택
	/// </summary>
	public void OnClickShortCut()
	{
	}
}
