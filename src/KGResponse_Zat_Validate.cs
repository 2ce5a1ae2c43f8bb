/*
 * Validation response holding lang, market and country strings, each reset to empty by Clear along
 * with the base fields.
 */
using UnityEngine;

public class KGResponse_Zat_Validate : KGResponseBase {
    public string lang { get; private set; }
    public string market { get; private set; }
    public string country { get; private set; }
    
    public override void Clear() {
        base.Clear();
        
        lang = string.Empty;
        market = string.Empty;
        country = string.Empty;
    }
}
