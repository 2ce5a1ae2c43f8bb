/*
 * Base for a scrollable shop cell bound to a ShopInstanceData, where setting SHOP_INSTANCE_DATA
 * stores it and calls the subclass Refresh. A buy click does nothing without data. It is blocked
 * with a popup on guild-shop slots the player's guild cannot use. Otherwise it hands the data to
 * the callback set through SetCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class BaseShopGridItem : BaseScrollItem
{
    #region Variables
    protected ShopInstanceData m_ShopInstanceData;

    public ShopInstanceData SHOP_INSTANCE_DATA
    {
        get { return m_ShopInstanceData; }
        set
        {
            m_ShopInstanceData = value;
            Refresh();
        }
    }

    private OnClickBuyEvent m_CallBackFunction;
    #endregion

    #region Methods

    protected abstract void Refresh();

    public void SetCallBack( OnClickBuyEvent method )
    {
        m_CallBackFunction = method;
    }

    public virtual void OnCkickBuy()
    {
        if (m_ShopInstanceData == null)
            return;

        if (m_ShopInstanceData.PAGE_TYPE == eShopPageType.SHOP_GUILD)
        {
            // Guild pages need an existing guild and a slot that GuildSettings allows at the
            // guild's level. Failing either shows the disabled-slot result popup and skips the
            // callback.
            if (!BaseManager<ClientGuildManager>.Instance.IsGuildExist() || !GuildSettings.IsAbleShopSlot(BaseManager<ClientGuildManager>.Instance.MyGuildData.Level, m_ShopInstanceData.SLOT_INDEX))
            {
                BaseManager<PacketResultDataManager>.Instance.ShowPopup(ePacketResult.PACKET_RESULT_GUILD_SHOP_DISABLED_SLOT, null, null, null);
                return;
            }
        }
        
        if (m_CallBackFunction != null)
        {
            m_CallBackFunction(m_ShopInstanceData);
        }
    }

    public virtual void OnClickCash()
    {
        if (m_ShopInstanceData == null)
            return;

        BaseManager<UIManager>.Instance.ShowVolatilePopup("Cash flow", null);
    }

    #endregion

    public delegate void OnClickBuyEvent(ShopInstanceData instanceData);
}
