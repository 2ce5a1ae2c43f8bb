/*
 * Holds a removed-player record filled by reflection. It can export only its player id into a
 * SimpleJSON object.
 */
using SimpleJSON;


public class KGData_Player_RemovedPlayer : JSonDeserializableObject<KGData_Player_RemovedPlayer>
{
    public KGData_Player_RemovedPlayer() { }

    public long dayTimeSlot { get; private set; }
    public string playerId { get; private set; }
    public string appId { get; private set; }
    public long regTime { get; private set; }
    public long removedTime { get; private set; }
    public string beforeAppStatus { get; private set; }
    public string idpCode { get; private set; }
    public string idpId { get; private set; }
    public string removeReason { get; private set; }


    public JSONObject ToDictionary()
    {
        JSONObject dataDic = JSONDataStruct.MakeDictionary();
        // Only the player id is written, under "PLAYER_ID"; the other fields are not exported.
        dataDic["PLAYER_ID"] = playerId;

        return dataDic;
    }

    /// <summary>
    /// Lets callers set the id that the private setter otherwise keeps read-only from outside.
    /// </summary>
    public void SetPlayerID(string id)
    {
        this.playerId = id;
    }
}
