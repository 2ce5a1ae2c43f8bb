/*
 * Log-write response whose Clear also resets logId to an empty string.
 */
using UnityEngine;

public class KGResponse_Log_WriteBase : KGResponseBase {
    public string logId { get; private set; }
    
    public override void Clear() {
        base.Clear();
        
        logId = string.Empty;
    }
}
