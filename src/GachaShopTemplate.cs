/*
 * Builds one gacha shop entry from a JSON node and a string key. It reads the item, the gacha
 * type, two cost lists, mission, shortcut and event IDs, and the texts shown when the cost is not
 * met. ItemSlotCount finds the entry's item through the item manager and adds up the package
 * counts of the lotteries that item lists.
 */
#region

using System.Collections.Generic;
using SimpleJSON;

#endregion

public class GachaShopTemplate
{
    /// <summary>
    /// Both cost lists are created here, so LIST_COST_ID and LIST_COST_COUNT return an empty list
    /// rather than null, even when the constructor returns early.
    /// </summary>
    private List<int> m_listCostID = new List<int>();
    private List<int> m_listCostCount = new List<int>();

    public GachaShopTemplate(string strKey, JSONNode nodeData)
    {
        // On a null node nothing is read, so even KEY stays null.
        if (nodeData == null)
        {
            return;
        }

        KEY = strKey;
        ITEM_ID = JSONDataStruct.GetDataInt(nodeData, "ITEM_ID");

        GACHA_TYPE = (eGachaType)JSONDataStruct.GetDataInt(nodeData, "GACHA_TYPE");
        
        JSONDataStruct.GetDataArrayInt(nodeData, "COST_ID", ref m_listCostID, true);
        JSONDataStruct.GetDataArrayInt(nodeData, "COST_COUNT", ref m_listCostCount, true);

        MISSION_ID = JSONDataStruct.GetDataString(nodeData, "MISSION_ID");
        NOT_ENOUGH_TITLE = JSONDataStruct.GetDataString(nodeData, "NOT_ENOUGH_TITLE");
        NOT_ENOUGH_TOOLTIP = JSONDataStruct.GetDataString(nodeData, "NOT_ENOUGH_TOOLTIP");
        SHORTCUT_ID = JSONDataStruct.GetDataString(nodeData, "SHORTCUT_ID");

        EVENT_ID = JSONDataStruct.GetDataInt(nodeData, "EVENT_ID");
    }

    public string KEY { get; set; }

    public int ITEM_ID { get; set; }

    public eGachaType GACHA_TYPE { get; set; }
   
    public string MISSION_ID { get; set; }

    public List<int> LIST_COST_ID
    {
        get { return m_listCostID; }
    }

    public List<int> LIST_COST_COUNT
    {
        get { return m_listCostCount; }
    }

    public string NOT_ENOUGH_TITLE { get; set; }
    public string NOT_ENOUGH_TOOLTIP { get; set; }

    public string SHORTCUT_ID { get; set; }

    public int EVENT_ID { get; set; }

    /// <summary>
    /// Adds PACKAGE_COUNT over each lottery ID of the usable item. Lotteries of 1 and 10 give 11,
    /// and an item with no lottery IDs gives 0. int.MaxValue comes back instead when the item is
    /// not a UsableItemTemplate or when any lottery ID has no template; any partial sum is dropped.
    /// </summary>
    public int ItemSlotCount()
    {
        int ItemCount = int.MaxValue;
        int TotalCount = 0;

        UsableItemTemplate itemTemplate = BaseManager<ItemManager>.Instance.GetItemTemplate(ITEM_ID) as UsableItemTemplate;
        if (itemTemplate == null)
        {
            return ItemCount;
        }

        foreach (string templateID in itemTemplate.LOTTERY_ID)
        {
            LotteryTemplate info = BaseManager<LotteryTemplateManager>.Instance.GetLotteryTemplate(templateID);

            if (info == null)
            {
                return ItemCount;
            }

            TotalCount += info.PACKAGE_COUNT;
        }

        return TotalCount;
    }
}
