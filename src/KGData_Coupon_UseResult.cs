/*
 * Reads a coupon-use reply whose "item" array is turned into claim item objects. Each element is
 * built with KGData_Message_ClaimItemsItem, and scalar keys go through the base reflection setter.
 */
using System.Collections.Generic;

public class KGData_Coupon_UseResult : JSonDeserializableObject<KGData_Coupon_UseResult>
{
    public KGData_Coupon_UseResult() { }
    private List<KGData_Message_ClaimItemsItem> m_items = new List<KGData_Message_ClaimItemsItem>();
    public List<KGData_Message_ClaimItemsItem> items { get { return m_items; } }

    protected override void DeserializeList(string key, List<object> valueList)
    {
        if (valueList == null) { return; }

        switch (key)
        {
            case "item":
                {
                    // Clearing first makes a second Deserialize call replace the list rather than
                    // append to it.
                    items.Clear();

                    foreach (object eachValue in valueList)
                    {
                        var data = eachValue as Dictionary<string, object>;
                        KGData_Message_ClaimItemsItem item = KGData_Message_ClaimItemsItem.DeserializeData(data);
                        // An element that is not a JSON object becomes null through the cast and
                        // is skipped.
                        if (item != null)
                        {
                            items.Add(item);
                        }
                    }
                }
                break;
        }
    }
}
