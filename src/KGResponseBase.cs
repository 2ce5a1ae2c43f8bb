/*
 * Holds one API response. ParseResult copies the request's name and batch flag, the HTTP code and
 * the body text, and for a single request it passes each parsed JSON object to Deserialize. Batch
 * bodies stay as text, and callers walk them through GetResults, which parses Contents again on
 * every enumeration. Status is the number that the status helpers and IsSuccessed read.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine.Networking;

public class KGResponseBase : JSonDeserializableObject<KGResponseBase>
{
    public const int SuccessStatus = 200;
    /// <summary>
    /// Two pairs share a number, 461 and 463, so a cast status cannot tell which of the two
    /// meanings applied; the calling API decides that.
    /// </summary>
    public enum ResponseStatus
    {
        None = 0,
        Success = SuccessStatus,
        BadRequest = 400,
        Unauthenticated = 401,
        InvalidCoupon = 403,
        NotAcceptable = 406,
        UsedCoupon = 460,
        InvalidMessageBox = 461,
        SoldOutCoupon = InvalidMessageBox,
        ExpiredCoupon = 462,
        RemovedPlayer = 463,
        UseCountLimitCoupon = RemovedPlayer,
        OtherPlayerCoupon = 464,
        InProcessedCoupon = 465,
        InternalServerError = 500,
        ServiceUnavailable = 503,
    }


    public string APIName { get; protected set; }
    public int Status { get; protected set; }
    public string Contents { get; protected set; }
    public bool IsBatchResponse { get; set; }
    
    public virtual ResponseStatus GetStatus()
    {
        if( false == System.Enum.IsDefined(typeof(ResponseStatus), this.Status) )
            return ResponseStatus.None;
        
        return (ResponseStatus)this.Status;
    }
    
    /// <summary>
    /// Reads the second space-separated token of the STATUS header, so "HTTP/1.1 200 OK" gives 200.
    /// A missing header, or fewer than three tokens, gives -1.
    /// </summary>
    public static int GetResponseStatus( Dictionary<string, string> responseHeaders )
    {
        int status = -1;

        if( null == responseHeaders || false == responseHeaders.ContainsKey("STATUS") )
            return status;
        
        string[] statusData = responseHeaders["STATUS"].Split(new char[]{' '});
        if( statusData.Length < 3 ) { return status; }
        
        // A failed parse still returns, but TryParse has already set status to 0, so the result is
        // 0 rather than -1.
        if( false == int.TryParse(statusData[1], out status) ) { return status; }
        
        return status;
    }

    public bool IsSuccessed
    {
        get
        {
            // Only exactly 200 counts; other 2xx codes do not.
            return KGResponseBase.SuccessStatus == this.Status;
        }
    }

    public string desc { get; protected set; }
    
    public virtual void Clear() {
        APIName = string.Empty;
        Status = 0;
        Contents = string.Empty;
        
        IsBatchResponse = false;
    }
    
    public bool ParseResult( SydeRexBase request, UnityWebRequest requestUWR )
    {
        if( null == request || null == requestUWR )
            return false;

        APIName = request.APIName;
        IsBatchResponse = request.IsBatchRequest;
        // Status comes from the transport's HTTP code, not from the STATUS header helper above.
        Status = (int)requestUWR.responseCode;
        
        Contents = requestUWR.downloadHandler.text;
        if( false == IsBatchResponse )
        {
            foreach( var resultDic in GetResults() )
            {
                this.Deserialize(resultDic);
            }
        }
        
        return true;
    }

    public IEnumerable<Dictionary<string, object>> GetResults() {
        Dictionary<string, object> resultDic = null;
        if( false == IsBatchResponse ) {
            resultDic = Json.Deserialize(Contents) as Dictionary<string, object>;
            // A body that is not a JSON object still yields once, with null.
            yield return resultDic;
        } else {
            List<object> resultDicList = Json.Deserialize(Contents) as List<object>;
            if( null == resultDicList ) {
                yield break;
            }

            foreach( object resultDicObj in resultDicList ) {
                resultDic = resultDicObj as Dictionary<string, object>;
                yield return resultDic;
            }
        }
    }
}
