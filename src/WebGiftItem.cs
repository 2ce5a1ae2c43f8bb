/*
 * Holds one gift entry from the gift API and fills itself from a JSON object whose keys match the
 * property names, using JSONDataStruct to read each value as a long, int or string.
 */
using SimpleJSON;

public class WebGiftItem
{
    public long Id
    {
        get;
        set;
    }
    public string ItemId
    {
        get;
        set;
    }
    public string ItemCode
    {
        get;
        set;
    }
    public string ItemName
    {
        get;
        set;
    }
    public long Quantity
    {
        get;
        set;
    }
    public string State
    {
        get;
        set;
    }
    public int SentCount
    {
        get;
        set;
    }
    public long RegTime
    {
        get;
        set;
    }
    public long ModTime
    {
        get;
        set;
    }
    public long SentTime
    {
        get;
        set;
    }
    public long ConfirmedTime
    {
        get;
        set;
    }
    public long ExpiredTime
    {
        get;
        set;
    }
    /// <summary>
    /// A separate field from ExpiredTime, read from its own ExpiryTime key.
    /// </summary>
    public long ExpiryTime
    {
        get;
        set;
    }
    public long ValidityTime
    {
        get;
        set;
    }
    public string ReceiverAppId
    {
        get;
        set;
    }
    public string ReceiverId
    {
        get;
        set;
    }
    public string MessageId
    {
        get;
        set;
    }

    /// <summary>
    /// A null object leaves every property as it was; otherwise all seventeen properties are
    /// overwritten from their same-named keys.
    /// </summary>
    public void Parse(JSONObject dicData)
    {
        if(dicData == null)
        {
            return;
        }

        Id = JSONDataStruct.GetDataLong(dicData, "Id");
        ItemId = JSONDataStruct.GetDataString(dicData, "ItemId");
        ItemCode = JSONDataStruct.GetDataString(dicData, "ItemCode");
        ItemName = JSONDataStruct.GetDataString(dicData, "ItemName");
        Quantity = JSONDataStruct.GetDataLong(dicData, "Quantity");
        State = JSONDataStruct.GetDataString(dicData, "State");
        SentCount = JSONDataStruct.GetDataInt(dicData, "SentCount");
        RegTime = JSONDataStruct.GetDataLong(dicData, "RegTime");
        ModTime = JSONDataStruct.GetDataLong(dicData, "ModTime");
        SentTime = JSONDataStruct.GetDataLong(dicData, "SentTime");
        ConfirmedTime = JSONDataStruct.GetDataLong(dicData, "ConfirmedTime");
        ExpiredTime = JSONDataStruct.GetDataLong(dicData, "ExpiredTime");
        ExpiryTime = JSONDataStruct.GetDataLong(dicData, "ExpiryTime");
        ValidityTime = JSONDataStruct.GetDataLong(dicData, "ValidityTime");
        ReceiverAppId = JSONDataStruct.GetDataString(dicData, "ReceiverAppId");
        ReceiverId = JSONDataStruct.GetDataString(dicData, "ReceiverId");
        MessageId = JSONDataStruct.GetDataString(dicData, "MessageId");
    }
}
