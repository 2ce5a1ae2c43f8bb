/*
 * Base for parsed web API replies. ParseResult copies the API name, HTTP status code and body text
 * from a finished UnityWebRequest, then calls GetResults, which subclasses override to decode
 * Contents. Clear resets the copied state so a pooled request can reuse its response.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using MiniJSON;

public class WebResponseBase : JSonDeserializableObject<WebResponseBase>
{
    public const int SuccessStatus = 200;
    public enum ResponseStatus
    {
        None = 0,
        Success = 200,
        BadRequest = 400,
        Unauthenticated = 401,
    }

    public string APIName
    {
        get;
        protected set;
    }
    public int Status
    {
        get;
        protected set;
    }
    public string Contents
    {
        get;
        set;
    }
    public bool IsBatchResponse
    {
        get;
        set;
    }

    public bool IsSuccessed
    {
        get
        {
            // Only exactly 200 counts as success; 201 or 204, for example, give false.
            return SuccessStatus == Status;
        }
    }

    public string desc
    {
        get;
        protected set;
    }

    public WebResponseBase()
    {
        IsBatchResponse = true;
    }

    public virtual void Clear()
    {
        APIName = string.Empty;
        Status = 0;
        Contents = string.Empty;
        IsBatchResponse = true;
    }

    public virtual ResponseStatus GetStatus()
    {
        // Codes outside the enum map to None; 500, for example, returns None.
        if (!Enum.IsDefined(typeof(ResponseStatus), this.Status))
        {
            return ResponseStatus.None;
        }

        return (ResponseStatus)Status;
    }

    /// <summary>
    /// Reads the code from a STATUS header line. For example, HTTP/1.1 200 OK splits into three
    /// parts and yields 200; a missing header or fewer than three parts yields -1.
    /// </summary>
    public static int GetResponseStatus(Dictionary<string, string> responseHeaders)
    {
        int nStatus = -1;

        if (responseHeaders == null
            || !responseHeaders.ContainsKey("STATUS") )
        {
            return nStatus;
        }

        string[] splitStatus = responseHeaders["STATUS"].Split(' ');
        if (splitStatus.Length < 3)
        {
            
        }
        else
        {
            // A failed parse sets nStatus to 0, so a non-numeric code yields 0 rather than -1.
            if (!int.TryParse(splitStatus[1], out nStatus))
            {

            }
        }

        return nStatus;
    }

    public bool ParseResult(WebReqeustBase request, UnityWebRequest requestUWR)
    {
        if (request == null
            || requestUWR == null)
        {
            return false;
        }

        APIName = request.APIName;
        Status = (int)requestUWR.responseCode;
        Contents = requestUWR.downloadHandler.text;

        // The result of GetResults is not used; this returns true whenever both arguments are
        // non-null.
        GetResults();
        return true;
    }

    public virtual bool GetResults()
    {
        return true;
    }
}
