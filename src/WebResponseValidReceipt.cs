/*
 * Reads the receipt server's reply and exposes whether the receipt passed as receiptValid.
 */
using UnityEngine;
using SimpleJSON;

public class WebResponseValidReceipt : WebResponseBase
{
    public bool receiptValid = false;

    public WebResponseValidReceipt() : base()
    {

    }

    public override bool GetResults()
    {
        // Reset first, so an unparseable body or a missing RESULT key leaves the receipt marked
        // invalid.
        receiptValid = false;
        var obj = JSON.Parse(Contents) as JSONObject;
        if (obj == null)
        {
            return false;
        }

        if (!obj.ContainsKey("RESULT"))
        {
            return false;
        }

        receiptValid = JSONDataStruct.GetDataBool(obj, "RESULT");
        return true;
    }
}
