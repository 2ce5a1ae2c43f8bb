/*
 * Material reward popup that replaces the description step with the item's localized name, its
 * count and its localized tooltip, each written only when its label is assigned.
 */
using UnityEngine;

public class ResultItem_PopupInfo_Material : ResultItem_PopupInfo_Base
{
    [SerializeField]
    UILabel m_ItemTitle = null;
    [SerializeField]
    UILabel m_ItemCount = null;
    [SerializeField]
    UILabel m_ItemDescLabel = null;

    public override void RefreshDesc()
    {
        if (m_itemInstanceInfo == null)
            return;

        if (m_ItemTitle != null)
            m_ItemTitle.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(m_itemInstanceInfo.Template, eItemInfoDataType.NAME));

        // The count is shown as a plain number, with no formatting.
        if (m_ItemCount != null)
            m_ItemCount.text = m_itemInstanceInfo.Count.ToString();

        if (m_ItemDescLabel != null)
            m_ItemDescLabel.text = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(m_itemInstanceInfo.Template, eItemInfoDataType.TOOLTIP));
    }
}
