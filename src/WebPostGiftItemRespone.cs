/*
 * Turns the gift API reply body into a list of WebGiftItem objects.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using SimpleJSON;
using UnityEngine.Networking;

public class WebPostGiftItemRespone : WebResponseBase
{
    public WebPostGiftItemRespone() : base()
    {
    
    }

    public List<WebGiftItem> giftList = new List<WebGiftItem>();
    
    public override bool GetResults()
    {
        // Cleared first so a failed parse leaves an empty list instead of gifts from an earlier
        // call.
        giftList.Clear();
        var objList = JSON.Parse(Contents) as JSONArray;
        if(objList == null)
        {
            return false;
        }

        // Elements that are not JSON objects are skipped, so the list can be shorter than the
        // array.
        foreach (var item in objList)
        {
            var post = item as JSONObject;
            if(post == null)
            {
                continue;
            }

            WebGiftItem gift = new WebGiftItem();
            gift.Parse(post);

            giftList.Add(gift);
        }

        return true;
    }
}
