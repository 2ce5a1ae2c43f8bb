using SimpleJSON;

/// <summary>
/// A gacha's free-draw bonus, read from a row of the gacha bonus table: the bonus item that grants
/// the free draw, and, when it recovers over time, how many minutes one recovery takes and how
/// many free draws may be held.
/// </summary>
public class GachaShopBonusTemplate
{
    public GachaShopBonusTemplate(string strKey, JSONNode nodeData)
    {
        KEY = strKey;
        ITEM_ID = JSONDataStruct.GetDataInt(nodeData, "ITEM_ID");
        RECOVERY_MIN = JSONDataStruct.GetDataInt(nodeData, "RECOVERY_MIN");
        RECOVERY_LIMIT = JSONDataStruct.GetDataInt(nodeData, "RECOVERY_LIMIT");
    }

    public string KEY { get; set; }

    public int ITEM_ID { get; set; }

    public int RECOVERY_MIN { get; set; }

    public int RECOVERY_LIMIT { get; set; }

    /// <summary>True when the free draw comes back by itself every RECOVERY_MIN minutes.</summary>
    public bool HasRecovery()
    {
        return RECOVERY_MIN > 0;
    }
}
