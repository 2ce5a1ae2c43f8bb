/*
 * Fills a reward row's icon, localized name and count label from an item template.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemResultNode : MonoBehaviour
{
    [SerializeField] private UISprite m_spriteIcon;
    [SerializeField] private UILabel m_labelName;
    [SerializeField] private UILabel m_labelCount;

    public void RefreshNode(ItemPackageInstance packageInstance)
    {
        // The template is found by the package's DATA_ID_INT, and both the icon name and the name
        // key are read from it before the name is localized.
        BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(packageInstance.DATA_ID_INT);

        string pchTextureName = BaseManager<ItemManager>.Instance.GetItemInfo(template, eItemInfoDataType.ICON);
        Toggler.SetSprite(m_spriteIcon, pchTextureName);

        string pchNameID = BaseManager<ItemManager>.Instance.GetItemInfo(template, eItemInfoDataType.NAME);
        Toggler.SetLabel(m_labelName, BaseManager<StringTable>.Instance.GetString(pchNameID));

        // The count label shows the package's COUNT, not the amount the player owns.
        Toggler.SetLabel(m_labelCount, packageInstance.COUNT.ToString());

        ItemInstanceInfo itemInfo = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItem(template.ItemTemplateID);
        if (itemInfo != null)
        {
            Dictionary<string, UIMessage> dicMessage = new Dictionary<string, UIMessage>();

            UIMessage tempMessage = new UIMessage();
            stUIItem tempItem = new stUIItem();

            tempItem.m_itemInstanceInfo = itemInfo;

            tempMessage.SetUpItem(tempItem);

            dicMessage.Add(eUIProcType.REFRESHITEM.ToString(), tempMessage);
        }
    }

    /// <summary>
    /// Does the same fill as RefreshNode, but takes the item ID and the count directly and skips
    /// the ownership lookup.
    /// </summary>
    public void RefreshOnItemCount(int itemID, int itemCount)
    {
        BaseItemTemplate template = BaseManager<ItemManager>.Instance.GetItemTemplate(itemID);

        string pchTextureName = BaseManager<ItemManager>.Instance.GetItemInfo(template, eItemInfoDataType.ICON);
        Toggler.SetSprite(m_spriteIcon, pchTextureName);

        string pchNameID = BaseManager<ItemManager>.Instance.GetItemInfo(template, eItemInfoDataType.NAME);
        Toggler.SetLabel(m_labelName, BaseManager<StringTable>.Instance.GetString(pchNameID));

        Toggler.SetLabel(m_labelCount, itemCount.ToString());
    }

    private void OnRewardItemNode(UIMessage uiMessage)
    {

    }
}
