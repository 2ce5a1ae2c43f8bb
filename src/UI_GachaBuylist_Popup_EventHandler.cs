/*
 * Drives a popup that offers one shop item as a single or a tenfold gacha purchase. Init stores
 * both shop entries and passes each to its button tooltip, then Refresh fills the icon and title.
 * If either entry or the single entry's template is missing, the popup deletes itself. Callers
 * register purchase callbacks with SetBuyOne and SetBuyTen before any click; each click passes the
 * popup's GameObject and the stored parameters to its callback.
 */
using System.Text;
using UnityEngine;

public class UI_GachaBuylist_Popup_EventHandler : CacheObject
{
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UISprite m_ItemIcon;
	[SerializeField]
	private UI_GachaBuyButton_ToolTip_EventHandler m_OneBuyButtonTooltipEventHandler;
	[SerializeField]
	private UI_GachaBuyButton_ToolTip_EventHandler m_TenBuyButtonTooltipEventHandler;

	private GachaShopData 					m_OneGachaShopData		= null;
	private GachaShopData 					m_TenGachaShopData		= null;

	private CBFunc							m_OneBuyCallBack		= null;
	private CBFunc							m_TenBuyCallBack		= null;
	private object[]						m_arrOneCallBackParams	= null;
	private object[]						m_arrTenCallBackParams	= null;

	/// <summary>
	/// Callbacks receive the popup's own GameObject, so the caller can close it, plus whatever
	/// parameters were stored when the callback was registered.
	/// </summary>
	public delegate void CBFunc( GameObject popupObject, params object[] paramData );

	public void Init( GachaShopData _One, GachaShopData _Ten )
	{
		m_OneGachaShopData = _One;
		m_TenGachaShopData = _Ten;

		if( m_OneBuyButtonTooltipEventHandler != null )
			m_OneBuyButtonTooltipEventHandler.Init( _One );
		if( m_TenBuyButtonTooltipEventHandler != null )
			m_TenBuyButtonTooltipEventHandler.Init( _Ten );

		Refresh();
	}

	void Refresh()
	{
		// Both entries are required; a popup missing either one is removed at once instead of
		// being shown half filled.
		if( m_OneGachaShopData == null || m_TenGachaShopData == null )
		{
			BaseManager<PopupManager>.Instance.DeletePopupPrefab( SelfObject );
			return;
		}

		// Icon and title are taken from the single-buy entry only; the ten-buy entry's template is
		// not read here.
		GachaShopTemplate shopTemplate = m_OneGachaShopData.GetGachaShopTemplate();
		if( shopTemplate == null )
		{
			// No data
			BaseManager<PopupManager>.Instance.DeletePopupPrefab( SelfObject );
			return;
		}

		if( m_ItemIcon != null )
		{
			m_ItemIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo( shopTemplate.ITEM_ID, eItemInfoDataType.ICON );
		}

		if( m_TitleLabel != null )
		{
			m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString( BaseManager<ItemManager>.Instance.GetItemInfo( shopTemplate.ITEM_ID, eItemInfoDataType.NAME ) );
		}
	}

	public void SetBuyOne( CBFunc callback, params object[] paramData )
	{
		m_OneBuyCallBack = callback;
		m_arrOneCallBackParams = paramData;
	}

	public void SetBuyTen( CBFunc callback, params object[] paramData )
	{
		m_TenBuyCallBack = callback;
		m_arrTenCallBackParams = paramData;
	}

	public void OnClickBuyOne()
	{
		// A click is ignored until Init has supplied this entry; with no registered callback
		// nothing happens and the popup stays open.
		if( m_OneGachaShopData == null )
			return;

		if( m_OneBuyCallBack != null )
		{
			m_OneBuyCallBack( SelfObject, m_arrOneCallBackParams );
		}
	}

	public void OnClickBuyTen()
	{
		if( m_TenGachaShopData == null )
			return;

		if( m_TenBuyCallBack != null )
		{
			m_TenBuyCallBack( SelfObject, m_arrTenCallBackParams );
		}
	}

	public void OnClickExit()
	{
		BaseManager<PopupManager>.Instance.DeletePopupPrefab( SelfObject );
	}
}
