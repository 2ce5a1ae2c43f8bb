/// <summary>
/// Holds a purchase-validation response whose body values arrive one key at a time through
/// DeserializeValue. Each value is converted by a HavanaGlobal helper into a typed field, and
/// IsValidationSuccessed then requires HTTP 200 and a purchaseState of 0.
/// </summary>
public class KGResponse_GoogleReceiptValidation : KGResponseBase {
    public enum ValidationResponeStausCode
    {
        None = 0,
        Success = 200,
        BadRequest = 400,
        Unauthenticated = 401,
        NotAcceptable = 406,
        InvalidMessagebox = 461,
        InternalServerError = 500,
        ServiceUnavailable = 503,
    }
    
    public string kind { get; private set; }
    public long purchaseTime { get; private set; }
    public int purchaseState { get; private set; }
    public int consumptionState { get; private set; }
    public string developerPayload { get; private set; }
    public string orderId { get; private set; }

    public override void Clear() {
        base.Clear();
        
        kind = string.Empty;
        // A value of -1 marks the numeric fields as unset, so a cleared object fails validation
        // until purchaseState 0 is read.
        purchaseTime = -1;
        purchaseState = -1;
        consumptionState = -1;
        developerPayload = string.Empty;
    }
    
    public bool IsValidationSuccessed {
        get {
            if( 200 != this.Status ) {
                return false;
            }

            // Any other state, including the -1 set by Clear, counts as failure.
            if( 0 != purchaseState ) {
                return false;
            }

            return true;
        }
    }
    
    protected override void DeserializeValue (string key, object value) {
        // Unknown keys fall through and are ignored.
        switch (key) {
        case "kind":                 kind = HavanaGlobal.GetString(value);
            break;
        // Both key spellings fill purchaseTime; if a body carries both, whichever is processed
        // last wins.
        case "purchaseTime":
        case "purchaseTimeMillis":   purchaseTime = HavanaGlobal.GetLong(value);
            break;
        case "purchaseState":        purchaseState = HavanaGlobal.GetInteger(value);
            break;
        case "consumptionState":     consumptionState = HavanaGlobal.GetInteger(value);
            break;
        case "developerPayload":     developerPayload = HavanaGlobal.GetString(value);
            break;
        case "orderId":              orderId = HavanaGlobal.GetString(value);
            break;
        }
    }
}
