/*
 * Base for one-shot requests tracked by a RequestManagerBase owner. The constructor stores the
 * owner and a subclass finishes the request through MakeDoneBase. Callers yield on WaitUntilDone
 * or poll IS_DONE before reading results guarded by AssertDone.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class RequestBase
{
    //////////////////////////////////////////////////////////////////////////
    // 생성자 / 파괴자

    protected RequestBase(RequestManagerBase owner)
    {
        m_Owner = owner;
        IS_DONE = false;
    }

    //////////////////////////////////////////////////////////////////////////
    // 프로퍼티

    public bool IS_DONE { get; private set; }
    // 완료 여부

    //////////////////////////////////////////////////////////////////////////
    // 멤버 함수

    protected void MakeDoneBase()
    {
        IS_DONE = true;

        // Done is set before removal, so once removed a request always reads as done, and the
        // owner's FindRequest no longer sees it.
        m_Owner.RemoveRequest(this);
    }
    // 완료된 상태로 설정.

    public Coroutine WaitUntilDone()
    {
        // The wait runs as a coroutine on the owner, so it stops if the owner's GameObject is
        // deactivated or destroyed.
        return m_Owner.StartCoroutine(WaitUntilDoneCoroutine());
    }
    // 완료될 때까지 기다림.

    private IEnumerator WaitUntilDoneCoroutine()
    {
        while (IS_DONE == false)
        {
            yield return null;
        }
    }
    // WaitUntilDone의 비동기 처리.

    protected void AssertDone()
    {
        if (!IS_DONE)
        {
            // The exception message is the concrete type name.
            throw new Exception(GetType().Name);
        }
    }
    // assert done

    //////////////////////////////////////////////////////////////////////////
    // 오버라이드 함수

    public override string ToString()
    {
        string strMembersToString = MembersToString();
        // For example, an unfinished InstanceRequest prints "InstanceRequest [Done: False, ZoneID
        // : X]"; when the members text is empty, the comma part is left out.
        return StringUtils.Append(GetType().Name, " [Done: ", IS_DONE.ToString(), (strMembersToString != string.Empty) ? ", " + strMembersToString : string.Empty, "]");
    }

    protected virtual string MembersToString()
    {
        return string.Empty;
    }

    //////////////////////////////////////////////////////////////////////////
    // 멤버 변수

    RequestManagerBase m_Owner;
}
