/*
 * Reads one message-list entry: sender, receiver and app ids, a nested message and its attached
 * items. The "message" object is handed to KGData_Message_GetListMessage.DeserializeData, and each
 * object in the "items" array to KGData_Message_GetListItem.DeserializeData. Scalar keys go
 * through the base reflection setter.
 */
using System.Collections.Generic;

public class KGData_Message_GetListMessagePack : JSonDeserializableObject<KGData_Message_GetListMessagePack>
{
    public KGData_Message_GetListMessagePack() { }

    public string appId { get; private set; }
    public string senderId { get; private set; }
    public string receiverId { get; private set; }
    /// <summary>
    /// Stays null when the reply has no "message" object.
    /// </summary>
    public KGData_Message_GetListMessage message { get; private set; }
    private List<KGData_Message_GetListItem> m_items = new List<KGData_Message_GetListItem>();
    public List<KGData_Message_GetListItem> items { get { return m_items; } }
    public bool existUnconfirmedItems { get; private set; }

    protected override void DeserializeList(string key, List<object> valueList)
    {
        if (valueList == null) { return; }

        switch (key)
        {
            case "items":
                {
                    // Cleared so that repeated parsing does not duplicate items.
                    items.Clear();

                    foreach (object eachValue in valueList)
                    {
                        var data = eachValue as Dictionary<string, object>;
                        // A non-object element is turned into null and skipped.
                        KGData_Message_GetListItem item = KGData_Message_GetListItem.DeserializeData(data);
                        if (item != null)
                        {
                            items.Add(item);
                        }
                    }
                }
                break;
        }
    }

    protected override void DeserializeDictionary(string key, Dictionary<string, object> valueDic)
    {
        if (valueDic == null) { return; }

        switch (key)
        {
            case "message":
                // valueDic was checked for null above, so DeserializeData always returns an object
                // here.
                message = KGData_Message_GetListMessage.DeserializeData(valueDic);
                break;
        }
    }
}
