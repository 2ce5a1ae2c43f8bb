/*
 * Holds one page of messages: each object in the "messages" array becomes a typed message entry,
 * and nextPageKey, maxCount and totalCount carry the paging data.
 */
using UnityEngine;
using System.Collections.Generic;

public class KGResponse_Message_GetList : KGResponseBase {
    public long nextPageKey { get; private set; }
    
    private List<KGData_Message_GetListMessagePack> m_messages = new List<KGData_Message_GetListMessagePack>();
    public List<KGData_Message_GetListMessagePack> messages { get { return m_messages; } }
    
    public int maxCount { get; private set; }
    public int totalCount { get; private set; }

    public override void Clear() {
        base.Clear();
        
        // The cleared value of nextPageKey is -1, while both counts reset to 0.
        nextPageKey = -1;
        messages.Clear();
        maxCount = 0;
        totalCount = 0;
    }
    
    protected override void DeserializeList(string key, List<object> valueList) {
        if( null == valueList ) { return; }
        
        if( "messages" == key ) {
            // The list is rebuilt from empty, so two parses never merge pages; a null list or any
            // other key leaves it unchanged.
            messages.Clear();
            
            foreach( object valueObj in valueList ) {
                Dictionary<string, object> dic = valueObj as Dictionary<string, object>;
                KGData_Message_GetListMessagePack messageData = JSonDeserializableObject<KGData_Message_GetListMessagePack>.DeserializeData(dic);
                if( null != messageData ) {
                    messages.Add(messageData);
                }
            }
        }
    }
}
