/*
 * Holds a receipt-validation response. The HTTP code comes from the base, a separate lowercase
 * status field holds the validation result, and the receipt fields are filled only from a JSON
 * object under the "receipt" key. IsValidationSuccessed combines the HTTP code with that field,
 * and Clear resets both that field and every receipt string.
 */
using System.Collections.Generic;

public class KGResponse_AppleReceiptValidation : KGResponseBase {
    /// <summary>
    /// Uses the same numbers as the matching base ResponseStatus codes, without the coupon aliases.
    /// </summary>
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

    /// <summary>
    /// Separate from the inherited Status: this field is the validation result, not the HTTP code.
    /// </summary>
    public int status { get; private set; }

    // 영수증
    public string original_purchase_date_pst { get; private set; }
    /// <summary>
    /// Every receipt field is kept as a string, even the millisecond timestamps and quantity,
    /// because each value is stored with ToString.
    /// </summary>
    public string purchase_date_ms { get; private set; }

    public string unique_identifier { get; private set; }

    public string original_transaction_id { get; private set; }

    public string bvrs { get; private set; }
    public string transaction_id { get; private set; }
    public string quantity { get; private set; }

    public string unique_vendor_identifier { get; private set; }

    public string item_id { get; private set; }
    public string product_id { get; private set; }

    public string purchase_date { get; private set; }
    public string original_purchase_date { get; private set; }
    public string purchase_date_pst { get; private set; }

    public string bid { get; private set; }

    public string original_purchase_date_ms { get; private set; }


    public override void Clear()
    {
        base.Clear();

        // A value of -1 makes a cleared object report failure, because IsValidationSuccessed needs
        // exactly 0 here.
        status = -1;
        _ClearReceipt();
    }

    public bool IsValidationSuccessed
    {
        get {
            // Both checks must pass: HTTP 200 and status 0. For example, HTTP 200 with status -1
            // gives false.
            if( 200 != this.Status ) {
                return false;
            }

            if( 0 != status ) {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Resets every receipt field to empty, so a later receipt never carries values over from an
    /// earlier one.
    /// </summary>
    void _ClearReceipt() {
        original_purchase_date_pst = string.Empty;
        purchase_date_ms = string.Empty;

        unique_identifier = string.Empty;

        original_transaction_id = string.Empty;

        bvrs = string.Empty;
        transaction_id = string.Empty;
        quantity = string.Empty;

        unique_vendor_identifier = string.Empty;

        item_id = string.Empty;
        product_id = string.Empty;

        purchase_date = string.Empty;
        original_purchase_date = string.Empty;
        purchase_date_pst = string.Empty;

        bid = string.Empty;

        original_purchase_date_ms = string.Empty;
    }
    
    /// <summary>
    /// Only a dictionary under "receipt" is read; other keys and a null dictionary leave the fields
    /// unchanged.
    /// </summary>
    protected override void DeserializeDictionary(string key, Dictionary<string, object> valueDic) {
        if( null == valueDic ) { return; }

        if( "receipt" == key ) {
            // Clearing first means any field missing from this receipt ends up empty rather than
            // keeping an older value.
            _ClearReceipt();

            foreach( var kv in valueDic) {
                // Keys not named below are ignored, and numeric JSON values become their string
                // form, so 1 becomes "1".
                switch(kv.Key) {
                case "original_purchase_date_pst":
                    original_purchase_date_pst = kv.Value.ToString();
                    break;
                case "purchase_date_ms":
                    purchase_date_ms = kv.Value.ToString();
                    break;
                case "unique_identifier":
                    unique_identifier = kv.Value.ToString();
                    break;
                case "original_transaction_id":
                    original_transaction_id = kv.Value.ToString();
                    break;
                case "bvrs":
                    bvrs = kv.Value.ToString();
                    break;
                case "transaction_id":
                    transaction_id = kv.Value.ToString();
                    break;
                case "quantity":
                    quantity = kv.Value.ToString();
                    break;
                case "unique_vendor_identifier":
                    unique_vendor_identifier = kv.Value.ToString();
                    break;
                case "item_id":
                    item_id = kv.Value.ToString();
                    break;
                case "product_id":
                    product_id = kv.Value.ToString();
                    break;
                case "purchase_date":
                    purchase_date = kv.Value.ToString();
                    break;
                case "original_purchase_date":
                    original_purchase_date = kv.Value.ToString();
                    break;
                case "purchase_date_pst":
                    purchase_date_pst = kv.Value.ToString();
                    break;
                case "bid":
                    bid = kv.Value.ToString();
                    break;
                case "original_purchase_date_ms":
                    original_purchase_date_ms = kv.Value.ToString();
                    break;
                }
            }
        }
    }

}
