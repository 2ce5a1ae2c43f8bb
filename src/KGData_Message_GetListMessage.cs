/*
 * Defines the message and item records found in a message-list reply. Both are filled by the base
 * class's reflection setter from keys that match property names. Only
 * KGData_Message_GetListMessage adds an override, which keeps the "resourceMap" object.
 * KGData_Message_GetListMessagePack builds these types from its nested "message" object and
 * "items" array.
 */
using System.Collections.Generic;

/// <summary>
/// DeserializeList is not overridden, so any array-valued key in a message is ignored.
/// </summary>
public class KGData_Message_GetListMessage : JSonDeserializableObject<KGData_Message_GetListMessage>
{
    public KGData_Message_GetListMessage() { }

    /// <summary>
    /// The long fields are set only when MiniJSON hands over a long, because only int and float are
    /// converted.
    /// </summary>
    public long deliverySeq { get; private set; }
    public string messageId { get; private set; }
    public string messageBoxId { get; private set; }
    public string senderAppId { get; private set; }
    public string senderId { get; private set; }
    public string receiverAppId { get; private set; }
    public string receiverId { get; private set; }
    public string title { get; private set; }
    public string body { get; private set; }
    private Dictionary<string, object> m_resourceMap;
    public Dictionary<string, object> resourceMap { get { return m_resourceMap; } }
    public string state { get; private set; }
    public long regTime { get; private set; }
    public long modTime { get; private set; }
    public long readTime { get; private set; }
    public long expiredTime { get; private set; }
    /// <summary>
    /// expiredTime and expiryTime come from two distinct keys, each matched to its own property by
    /// name.
    /// </summary>
    public long expiryTime { get; private set; }

    protected override void DeserializeDictionary(string key, Dictionary<string, object> valueDic)
    {
        if (valueDic == null) { return; }

        switch (key)
        {
            case "resourceMap":
                // The nested object is stored by reference, so its contents keep their parsed
                // types.
                m_resourceMap = valueDic;
                break;
        }
    }
}

/// <summary>
/// Has no overrides, so any nested object or array under an item is dropped and only scalar keys
/// reach properties.
/// </summary>
public class KGData_Message_GetListItem : JSonDeserializableObject<KGData_Message_GetListItem>
{
    public KGData_Message_GetListItem() { }

    public string itemId { get; private set; }
    public string itemCode { get; private set; }
    public string itemName { get; private set; }
    public long quantity { get; private set; }
    public string state { get; private set; }
    /// <summary>
    /// sentCount is an int, so it goes through Convert.ToInt32 rather than being set raw.
    /// </summary>
    public int sentCount { get; private set; }
    public long regTime { get; private set; }
    public long modTime { get; private set; }
    public long sentTime { get; private set; }
    public long confirmedTime { get; private set; }
    public long expiredTime { get; private set; }
    public long expiryTime { get; private set; }
    public long validityTime { get; private set; }
    public string receiverAppId { get; private set; }
    public string receiverId { get; private set; }
    public string messageId { get; private set; }
}
