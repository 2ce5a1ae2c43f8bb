/*
 * Shows a localized warning when the player lacks a currency and, on confirm, follows a shortcut
 * whose ID the caller supplies. SetPageType maps the currency's item sub-type to one of four popup
 * types, stores the shortcut ID against that type and fills the labels. OnOkClick closes the popup
 * and runs the shortcut, with a separate path for arena crystals. ReturnFunc and ReturnArenaShop
 * open the normal shop and switch it to its arena page.
 */
using UnityEngine;

public class UI_Not_Enough_Wealth_Popup : BasePopup
{
    [SerializeField]
    UILabel m_TitleLabel;

    [SerializeField]
    UILabel m_SellMessageLabel_1;

    [SerializeField]
    UILabel m_SellMessageLabel_2;

    private eNotEnoughWealthPopupType m_eCurrentPopupType;

    private struct stWealthPopupPropty
    {
        public string m_strTitle;
        public string m_strMessage_1;
        public string m_strMessage_2;
        public string m_strShortCutID;
    }

    /// <summary>
    /// Indexed by (int)m_eCurrentPopupType in SetPageType, Refresh and OnOkClick. Each popup type's
    /// integer value must therefore be 0 to 3 and match the order filled in Awake: ticket, gold,
    /// crystal, arena crystal. Entries hold string-table keys, not display text.
    /// </summary>
    private stWealthPopupPropty[] m_arrWealthPopupProperty = new stWealthPopupPropty[4];

    protected override void Awake()
    {
        m_arrWealthPopupProperty[0].m_strTitle = "STRING_NOT_ENOUGH_TICKET_TITLE";
        m_arrWealthPopupProperty[0].m_strMessage_1 = "STRING_NOT_ENOUGH_TICKET_TOOLTIP";
        m_arrWealthPopupProperty[0].m_strMessage_2 = "STRING_NOT_ENOUGH_TICKET_TOOLTIP_2";

        m_arrWealthPopupProperty[1].m_strTitle = "STRING_NOT_ENOUGH_GOLD_TITLE";
        m_arrWealthPopupProperty[1].m_strMessage_1 = "STRING_NOT_ENOUGH_GOLD_TOOLTIP";
        m_arrWealthPopupProperty[1].m_strMessage_2 = "STRING_NOT_ENOUGH_GOLD_TOOLTIP_2";

        m_arrWealthPopupProperty[2].m_strTitle = "STRING_NOT_ENOUGH_CRYSTAL_TITLE";
        m_arrWealthPopupProperty[2].m_strMessage_1 = "STRING_NOT_ENOUGH_CRYSTAL_TOOLTIP";
        m_arrWealthPopupProperty[2].m_strMessage_2 = "STRING_NOT_ENOUGH_CRYSTAL_TOOLTIP_2";

        m_arrWealthPopupProperty[3].m_strTitle = "STRING_NOT_ENOUGH_ARENA_CRYSTAL_TITLE";
        m_arrWealthPopupProperty[3].m_strMessage_1 = "STRING_NOT_ENOUGH_ARENA_CRYSTAL_TOOLTIP";
        m_arrWealthPopupProperty[3].m_strMessage_2 = "STRING_NOT_ENOUGH_ARENA_CRYSTAL_TOOLTIP_2";

        base.Awake();
    }

    static CB_UILoadComplete bgd;

    public void SetPageType(eItemSubTypeData eItemSubType, string strShortCutID)
    {
        // Honor and cost sub-types, and any sub-type not listed, use the ticket texts.
        switch (eItemSubType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_HONOR:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST:
            {
                m_eCurrentPopupType = eNotEnoughWealthPopupType.E_POPUP_TYPE_TICKET;
            }
            break;

            case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY:
            {
                m_eCurrentPopupType = eNotEnoughWealthPopupType.E_POPUP_TYPE_GOLD;
            }
            break;

            case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH:
            {
                m_eCurrentPopupType = eNotEnoughWealthPopupType.E_POPUP_TYPE_CRYSTAL;
            }
            break;

            case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL:
            {
                m_eCurrentPopupType = eNotEnoughWealthPopupType.E_POPUP_TYPE_ARENA_CRYSTAL;
            }
            break;

            default:
            {
                m_eCurrentPopupType = eNotEnoughWealthPopupType.E_POPUP_TYPE_TICKET;
            }
            break;
        }

        // The shortcut ID goes only into the current type's entry and stays there; a later call
        // for another type leaves it in place.
        m_arrWealthPopupProperty[(int)m_eCurrentPopupType].m_strShortCutID = strShortCutID;

        Refresh();
    }

    protected override void Refresh()
    {
        // Each label is optional; a missing one is skipped.
        if (m_TitleLabel != null)
            m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString(m_arrWealthPopupProperty[(int)m_eCurrentPopupType].m_strTitle);

        if (m_SellMessageLabel_1 != null)
            m_SellMessageLabel_1.text = BaseManager<StringTable>.Instance.GetString(m_arrWealthPopupProperty[(int)m_eCurrentPopupType].m_strMessage_1);

        if (m_SellMessageLabel_2 != null)
            m_SellMessageLabel_2.text = BaseManager<StringTable>.Instance.GetString(m_arrWealthPopupProperty[(int)m_eCurrentPopupType].m_strMessage_2);
    }

    public override void OnOkClick()
    {
        base.OnOkClick();

        // Arena crystals clear the shortcut manager's end callback and pass the manager's
        // ReturnFunc and the arena shop UI type to the shortcut. RETURN_COMPLETE is not set on
        // this path.
        if( m_eCurrentPopupType == eNotEnoughWealthPopupType.E_POPUP_TYPE_ARENA_CRYSTAL )
        {
            BaseManager<ShortCutManager>.Instance.ResetEnd_CallBackFunc();
            BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);

            ShortCutData shortcutData = BaseManager<ShortCutManager>.Instance.GetShortCutData(m_arrWealthPopupProperty[(int)m_eCurrentPopupType].m_strShortCutID);
            BaseManager<ShortCutManager>.Instance.ShortCutFunction(shortcutData, BaseManager<ShortCutManager>.Instance.ReturnFunc, eShortCutUIType.E_UI_ARENA_SHOP);
        }
        else
        {
            // Other types delete the popup before resolving the shortcut and run it with no
            // callback and no parameters. They then mark the return complete right away.
            BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
            ShortCutData shortcutData = BaseManager<ShortCutManager>.Instance.GetShortCutData(m_arrWealthPopupProperty[(int)m_eCurrentPopupType].m_strShortCutID);
            BaseManager<ShortCutManager>.Instance.ShortCutFunction(shortcutData, null, new object[0]);

            BaseManager<ShortCutManager>.Instance.RETURN_COMPLETE = true;
        }
    }

    public static void ReturnFunc(object[] param)
    {
        // Opens the normal shop as a stacked UI with ReturnArenaShop as its callback, forwarding
        // param unchanged.
        BaseManager<UIManager>.Instance.ShowStackUI(eUIName.Pf_Ui_NormalShop, eUIPriority.Pf_Ui_Priority_1, ReturnArenaShop, param);
    }

    static void ReturnArenaShop(GameObject uiObject, object[] paramData)
    {
        // Returning early on a missing UI or empty parameters skips both RETURN_COMPLETE and the
        // fade-in.
        if (uiObject == null)
        {
            return;
        }

        UI_CommonShop_EventHandler shopInstance = uiObject.GetComponent<UI_CommonShop_EventHandler>();

        if( paramData.Length <= 0 )
        {
            return;
        }

        // The first parameter must be an eShopPageType; only SHOP_ARENA switches the shop to its
        // arena page.
        eShopPageType eShopType = (eShopPageType)paramData[0];

        if( shopInstance != null && eShopType == eShopPageType.SHOP_ARENA )
        {
            shopInstance.OnClickArena();
        }

        BaseManager<ShortCutManager>.Instance.RETURN_COMPLETE = true;
        Coroutiner.StartCoroutine(BaseManager<FadeManager>.Instance.FadeInCoroutine(0, 0.5f));
    }

    public override void OnCancleClick()
    {
        // Passes the callback itself as the only parameter, then deletes the popup without calling
        // base.OnCancleClick.
        if (m_CancleCallBack != null)
        {
            m_CancleCallBack(SelfObject, new object[] { m_CancleCallBack });
        }

        BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
    }

}
