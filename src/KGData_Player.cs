/*
 * Holds a player record read from JSON. Scalar fields are set by reflection, while the
 * "customProperty" object is flattened into a string-to-string map so that callers never see
 * nested MiniJSON types.
 */
using System.Collections.Generic;

public class KGData_Player : JSonDeserializableObject<KGData_Player>
{
    public KGData_Player() { }

    public string playerId { get; private set; }
    public string appId { get; private set; }
    public string idpCode { get; private set; }
    public string idpAlias { get; private set; }
    public long regTime { get; private set; }
    public long modTime { get; private set; }
    /// <summary>
    /// Created empty up front, so it is never null even when the reply has no customProperty.
    /// </summary>
    private Dictionary<string, string> m_customProperty = new Dictionary<string, string>();
    public Dictionary<string, string> customProperty { get { return m_customProperty; } }
    public string appStatus { get; private set; }
    public string os { get; private set; }
    public string country { get; private set; }
    public string lang { get; private set; }
    public string market { get; private set; }
    public bool deviceLogin { get; private set; }
    public string idpPerson { get; private set; }
    public string kakaoUuid { get; private set; }

    protected override void DeserializeDictionary(string key, Dictionary<string, object> valueDic)
    {
        if (valueDic == null) { return; }

        switch (key)
        {
            case "customProperty":
                {
                    // Existing entries are dropped, so the map reflects only the latest parsed
                    // object.
                    this.customProperty.Clear();
                    foreach (KeyValuePair<string, object> kv in valueDic)
                    {
                        if (kv.Value is List<object>
                            || kv.Value is Dictionary<string, object>)
                        {
                            // Nested values are re-serialized to JSON text. For example,
                            // {"tags":[1,2]} stores "[1,2]" under "tags".
                            this.customProperty[kv.Key] = MiniJSON.Json.Serialize(kv.Value);
                        }
                        else
                        {
                            // A JSON null value is kept as a null entry, since this override has
                            // no catch.
                            this.customProperty[kv.Key] = kv.Value == null ? null : kv.Value.ToString();
                        }
                    }
                }
                break;
        }
    }
}
