/*
 * Holds removed players fetched by bucket: the "players" array becomes a list of typed entries,
 * and nextBucket holds the bucket number, which is 0 after a clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class KGResponse_Player_GetRemovedPlayersWithBucket : KGResponseBase {
    public int nextBucket { get; private set; }
    
    private List<KGData_Player_RemovedPlayer> m_removedPlayerList = new List<KGData_Player_RemovedPlayer>();
    public List<KGData_Player_RemovedPlayer> removedPlayerList { get { return m_removedPlayerList; } }
    
    public override void Clear() {
        base.Clear();
        
        nextBucket = 0;
        removedPlayerList.Clear();
    }
    
    protected override void DeserializeList (string key, List<object> valueList) {
        // An empty or null key is rejected up front, as well as a null list.
        if( string.IsNullOrEmpty(key) || null == valueList ) {  return; }
        
        if( "players" == key ) {
            removedPlayerList.Clear();
            
            foreach( object valueObj in valueList ) {
                Dictionary<string, object> dic = valueObj as Dictionary<string, object>;
                // Each element is tried as an object, and null results from DeserializeData are
                // not added, so the list may be shorter than the array.
                KGData_Player_RemovedPlayer removedPlayer = JSonDeserializableObject<KGData_Player_RemovedPlayer>.DeserializeData(dic);
                if( null != removedPlayer ) {
                    removedPlayerList.Add(removedPlayer);
                }
            }
        }
    }
}
