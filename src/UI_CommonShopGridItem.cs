/*
 * Fills one shop slot from m_ShopInstanceData on each Refresh: its name, the item template for the
 * grid handler, the count, the cost icon and a price that guild-shop slots lower by the guild's
 * shop-discount skill. That one adjusted price feeds both the cost label and the wealth color
 * check. The sold-out flag set in Refresh is what OnCkickBuy later reads to either pass the click
 * to the base class or show a tooltip. Guild-shop slots are shown disabled, with their required
 * guild level, when there is no guild or its level does not allow the slot.
 */
using UnityEngine;

public class UI_CommonShopGridItem : BaseShopGridItem
{
    [SerializeField]
    private UILabel m_ItemName;
    [SerializeField]
    private UISprite m_ItemIcon;
    [SerializeField]
    private UILabel m_ItemCount;
    [SerializeField]
    private UISprite m_CostIcon;
    [SerializeField]
    private UILabel m_CostCountLabel;
    [SerializeField]
    private GameObject m_SoldOutObject;
    [SerializeField]
    private GameObject m_DisabledObject;
    [SerializeField]
    private UILabel m_DisabledReason;

    [SerializeField]
    private UI_WealthColorEnable m_WealthColorEnable;
    [SerializeField]
    private WorldMap_StageInfo_StageReward_GridItem_Eventhandler m_ItemGridHandler;

    /// <summary>
    /// Set on each refresh from DAILY_BUY_COUNT, so a slot refreshed with data whose
    /// DAILY_BUY_COUNT is zero is no longer sold out.
    /// </summary>
    private bool m_bSoldOut;
    /// <summary>
    /// Price after any guild discount; it keeps the last shown value between refreshes.
    /// </summary>
    private int nPrice;
    protected override void Refresh()
    {
        // With no shop data the widgets keep whatever an earlier refresh put in them.
        if (m_ShopInstanceData == null)
            return;

        // Any positive count, e.g. 1, marks the slot sold out, which both shows m_SoldOutObject
        // below and blocks OnCkickBuy.
        m_bSoldOut = m_ShopInstanceData.DAILY_BUY_COUNT > 0;

        if (m_ItemName != null)
        {
            string strName = BaseManager<ShopTemplateManager>.Instance.GetItemName(m_ShopInstanceData.TEMPLATE_ID);
            // A shop template with no name of its own falls back to the item's name; either way
            // the result is passed to the string table as a key.
            if (string.IsNullOrEmpty(strName))
                strName = BaseManager<ItemManager>.Instance.GetItemInfo(m_ShopInstanceData.ITEM_ID, eItemInfoDataType.NAME);

            m_ItemName.text = BaseManager<StringTable>.Instance.GetString(strName);
        }

        if (m_ItemGridHandler != null)
            m_ItemGridHandler.ITEM_TEMPLATE = BaseManager<ItemManager>.Instance.GetItemTemplate(m_ShopInstanceData.ITEM_ID);



        // The item icon is hidden on every refresh; no sprite is set for it here.
        if (m_ItemIcon != null)
            m_ItemIcon.gameObject.SetActive(false);

        if (m_ItemCount != null)
            m_ItemCount.text = m_ShopInstanceData.ITEM_COUNT.ToString("#,##0");

        if (m_CostIcon != null)
            m_CostIcon.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(m_ShopInstanceData.COST_ID, eItemInfoDataType.ICON);

        nPrice = m_ShopInstanceData.COST_COUNT;
        if (m_ShopInstanceData.PAGE_TYPE == eShopPageType.SHOP_GUILD)
        {
            if (BaseManager<ClientGuildManager>.Instance.IsGuildExist())
            {
                int iSkillLevel = 0;
                int iSkillExp = 0;

                BaseManager<ClientGuildManager>.Instance.MyGuildData.GetSkillData(eGuildSkillLineType.TYPE_GUILD_SHOP_DISCOUNT, out iSkillLevel, out iSkillExp);
                float fAccumulate = GuildSettings.GetSkillAccumulateValue(eGuildSkillLineType.TYPE_GUILD_SHOP_DISCOUNT, iSkillLevel, iSkillExp);

                // The skill value is treated as a percent and the result is rounded up, e.g.
                // COST_COUNT 999 with 15 gives 999 * 0.85 = 849.15, shown as 850.
                nPrice = Mathf.CeilToInt((float)(nPrice) * (1.0f - (fAccumulate * 0.01f)));
            }
        }

        if (m_CostCountLabel != null)
            m_CostCountLabel.text = nPrice.ToString("#,##0");

        if (m_SoldOutObject != null)
            m_SoldOutObject.SetActive(m_bSoldOut);

        if (m_DisabledObject != null)
        {
            if (m_ShopInstanceData.PAGE_TYPE == eShopPageType.SHOP_GUILD)
            {
                // The slot is usable only when a guild exists and its level allows this
                // SLOT_INDEX; otherwise the overlay shows the level that unlocks it.
                if (BaseManager<ClientGuildManager>.Instance.IsGuildExist() && GuildSettings.IsAbleShopSlot(BaseManager<ClientGuildManager>.Instance.MyGuildData.Level, m_ShopInstanceData.SLOT_INDEX))
                {
                    m_DisabledObject.SetActive(false);
                }
                else
                {
                    m_DisabledObject.SetActive(true);
                    int nAbleLevel = GuildSettings.GetShopSlotAbleLevel(m_ShopInstanceData.SLOT_INDEX);

                    if (m_DisabledReason != null)
                        m_DisabledReason.text = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_GUILD_SHOP_DISABLED_REASON), nAbleLevel);
                }
            }
            else
            {
                m_DisabledObject.SetActive(false);
            }
        }

        if (m_WealthColorEnable != null)
        {
            // Uses the discounted price, so the affordability color matches the price in the
            // label.
            m_WealthColorEnable.SetWealthItem(m_ShopInstanceData.COST_ID, nPrice, true);
            m_WealthColorEnable.Refresh();
        }
    }

    public override void OnCkickBuy()
    {
        // A sold-out slot never reaches the base buy flow; the player gets a short popup instead.
        if (!m_bSoldOut)
        {
            base.OnCkickBuy();
        }
        else
        {
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString("STRING_GOODS_CONSUME_COMPLETE_TOOLTIP"), null);
        }
    }

}
