/*
 * Keeps a manager's pending requests. Requests are added when created, looked up by predicate
 * while they wait for an event, and removed when they complete through RequestBase.MakeDoneBase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uLink;

public class RequestManagerBase : uLink.MonoBehaviour
{
    //////////////////////////////////////////////////////////////////////////
    // 멤버 함수

    public void AddRequest(RequestBase request)
    {
        m_listPendingRequest.Add(request);
    }
    // 리퀘스트를 추가함.

    protected RequestBase FindRequest(Predicate<RequestBase> match)
    {
        // Returns the first match in insertion order, or null.
        return m_listPendingRequest.Find(match);
    }
    // 리퀘스트를 찾음.

    public void RemoveRequest(RequestBase request)
    {
        m_listPendingRequest.Remove(request);
    }
    // RemoveRequest.

    //////////////////////////////////////////////////////////////////////////
    // 멤버 변수

    private List<RequestBase> m_listPendingRequest = new List<RequestBase>();
}
