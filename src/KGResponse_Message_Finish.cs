/*
 * Holds the response for finishing messages; the "results" array becomes a list of typed entries,
 * rebuilt from empty on each parse.
 */
using UnityEngine;
using System.Collections.Generic;

public class KGResponse_Message_Finish : KGResponseBase {
    private List<KGData_Message_FinishResult> m_results = new List<KGData_Message_FinishResult>();
    public List<KGData_Message_FinishResult> results { get { return m_results; } }
    
    public override void Clear() {
        base.Clear();
        
        results.Clear();
    }
    
    protected override void DeserializeList(string key, List<object> valueList) {
        if( null == valueList ) { return; }
        
        // Other list keys and a null list are ignored, leaving earlier results in place.
        if( "results" == key ) {
            results.Clear();
            
            foreach( object valueObj in valueList ) {
                Dictionary<string, object> dic = valueObj as Dictionary<string, object>;
                KGData_Message_FinishResult report = JSonDeserializableObject<KGData_Message_FinishResult>.DeserializeData(dic);
                // Only non-null results are kept, so the list can be shorter than the JSON array.
                if( null != report ) {
                    results.Add(report);
                }
            }
        }
    }
}
