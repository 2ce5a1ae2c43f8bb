/*
 * Fills a goods-use popup from one stGoodsUsePopupData value. It sets the localized title and
 * tooltips, the cost icon and amount, a recovery-limit line, and the wealth color state for the
 * required item.
 */
using UnityEngine;

/// <summary>
/// Data carrier passed by value to SetGoods. The string fields are string-table keys, except
/// m_GoodsIconName, which is used as a sprite name as is.
/// </summary>
public struct stGoodsUsePopupData
{
    public string       m_strTitle;
    public string       m_strToolTip_1;
    public string       m_strToolTip_2;

    public string       m_GoodsIconName;
    public int          m_nRequireGoodsItemID;
    public int          m_nRequireGoodsCount;

    public eRecoveryType m_eRecoveryType;
    public int          m_nRecoveryLimit;
    public int          m_nBuyCount;

    public string       m_LimitToopTip;
}

public class Popup_GoodsUse_EventHandler : BasePopup
{
    [SerializeField]
    UILabel             m_TitleLabel;

    [SerializeField]
    UILabel             m_ToolTip1_Label;

    [SerializeField]
    UILabel             m_ToolTip2_Label;

    [SerializeField]
    UISprite            m_GoodsIconSprite;

    [SerializeField]
    UILabel             m_RequireGoodsCount;

    [SerializeField]
    UILabel             m_RecoveryLimitLabel;

    [SerializeField]
    UI_WealthColorEnable m_WealthColorEventHandler;

    /// <summary>
    /// Each target is skipped if it is not assigned. The wealth handler gets the item ID and count
    /// before its Refresh is called.
    /// </summary>
    public void SetGoods(stGoodsUsePopupData goodsUsePopupData)
    {
        if(m_TitleLabel != null)
        {
            m_TitleLabel.text = StringTable.Instance.GetString(goodsUsePopupData.m_strTitle);
        }

        if(m_ToolTip1_Label != null)
        {
            m_ToolTip1_Label.text = StringTable.Instance.GetString(goodsUsePopupData.m_strToolTip_1);
        }

        if(m_ToolTip2_Label != null)
        {
            m_ToolTip2_Label.text = StringTable.Instance.GetString(goodsUsePopupData.m_strToolTip_2);
        }

        if(m_GoodsIconSprite != null)
        {
            m_GoodsIconSprite.spriteName = goodsUsePopupData.m_GoodsIconName;
        }

        if(m_RequireGoodsCount != null)
        {
            // Uses group separators and no decimals, for example 12500 shows as 12,500 under an
            // English culture, and 0 shows as 0.
            m_RequireGoodsCount.text = goodsUsePopupData.m_nRequireGoodsCount.ToString("#,##0");
        }

        if(m_RecoveryLimitLabel != null)
        {
            // For limited recovery, the localized limit tooltip gets the buy count as {0} and the
            // limit as {1}, for example 2 and 5. Infinite recovery blanks the line, and any other
            // type leaves the previous text.
            switch(goodsUsePopupData.m_eRecoveryType)
            {
                case eRecoveryType.E_RECOVERY_LIMIT:
                    m_RecoveryLimitLabel.text = string.Format(StringTable.Instance.GetString(goodsUsePopupData.m_LimitToopTip), goodsUsePopupData.m_nBuyCount, goodsUsePopupData.m_nRecoveryLimit);
                    break;
                case eRecoveryType.E_RECOVERY_INFINITE:
                    m_RecoveryLimitLabel.text = string.Empty;
                    break;
            }
        }

        if(m_WealthColorEventHandler != null)
        {
            m_WealthColorEventHandler.SetWealthItem(goodsUsePopupData.m_nRequireGoodsItemID, goodsUsePopupData.m_nRequireGoodsCount, true);
            m_WealthColorEventHandler.Refresh();
        }
    }

    protected override void Refresh()
    {
    }
}
