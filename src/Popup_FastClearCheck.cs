/*
 * Shows a fast-clear confirmation popup. Init stores a FastClearTemplateData and a callback, then
 * fills the cost icon, the title and two tooltips from that template. The second tooltip shows how
 * many of the cost item the player holds. OK removes the popup and then runs the callback, while
 * Cancel only removes it.
 */
using UnityEngine;

public class Popup_FastClearCheck : CacheObject
{
    public delegate void ClickFunc();

    [SerializeField]
    private UISprite m_CostSprite;
    [SerializeField]
    private UILabel  m_Title;
    [SerializeField]
    private UILabel  m_ToolTip_1;
    [SerializeField]
    private UILabel  m_ToolTip_2;

    FastClearTemplateData m_FastClearTemplate = new FastClearTemplateData();
    ClickFunc m_OnClickFunc;

    public void Init(FastClearTemplateData _fastClearTemplate, ClickFunc _ClickFunc)
    {
        m_FastClearTemplate = _fastClearTemplate;
        m_OnClickFunc = _ClickFunc;
        
        _Refresh();
    }

    void _Refresh()
    {
        // A null template closes the popup through OnClickCancel instead of filling labels, so the
        // stored callback is never run.
        if(m_FastClearTemplate == null)
        {
            OnClickCancel();
            return;
        }

        int nItemID = m_FastClearTemplate.COST_ITEM_ID;
        int nCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(nItemID);

        if (m_CostSprite != null)
        {
            m_CostSprite.spriteName = BaseManager<ItemManager>.Instance.GetItemInfo(nItemID, eItemInfoDataType.ICON);
        }

        if (m_Title != null)
        {
            m_Title.text = BaseManager<StringTable>.Instance.GetString(m_FastClearTemplate.USE_TITLE);
        }

        if (m_ToolTip_1 != null)
        {
            m_ToolTip_1.text = BaseManager<StringTable>.Instance.GetString(m_FastClearTemplate.USE_TOOLTIP_1);
        }

        if (m_ToolTip_2 != null)
        {
            // The looked-up string is used as a format pattern with nCount as its first argument,
            // so a placeholder such as {0} shows the held count of the cost item.
            m_ToolTip_2.text = string.Format(BaseManager<StringTable>.Instance.GetString(m_FastClearTemplate.USE_TOOLTIP_2), nCount);
        }
    }
    
    public void OnClickOk() 
    {
        // The popup is removed before the callback runs, so the callback executes after this popup
        // is gone.
        BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);

        if (m_OnClickFunc != null)
        {
            m_OnClickFunc();
        }
    }

	public void OnClickCancel()
    {
        BaseManager<PopupManager>.Instance.DeletePopupPrefab(SelfObject);
    }


}
