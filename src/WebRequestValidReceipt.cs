/*
 * Posts a purchase receipt to the receipt server and parses the verdict into
 * WebResponseValidReceipt.
 */
using UnityEngine;
using UnityEngine.Networking;

using SimpleJSON;

public class WebRequestValidReceipt : WebReqeustBase
{
    public WebRequestValidReceipt() : base()
    {
        this.RequestMethod = UnityWebRequest.kHttpVerbPOST;
        this.m_serverType = WEB_SERVER_TYPE.WEB_TYPE_RECEIPT_SERVER;


        this.m_response = new WebResponseValidReceipt();
    }

    protected override string GetAPIName()
    {
        // An empty path makes the request go to the receipt server base URL itself.
        return string.Empty;
    }

    public bool SetBodyData(JSONObject receipt)
    {
        if (null == receipt)
        {
            return false;
        }

        // The JSON object is sent in its string form under bundle, so the server receives a string
        // value, not a nested object.
        AddBody("bundle", receipt.ToString());
        return true;
    }

    public bool SetBodyData(string receipt)
    {
        // Both overloads reject null or empty input without touching the body.
        if (string.IsNullOrEmpty(receipt))
        {
            return false;
        }

        AddBody("bundle", receipt);
        return true;
    }
}
