/*
 * Resolves stage templates to instance server end points. GetInstance registers an InstanceRequest
 * and runs a coroutine that either reserves a slot in a known instance of the same zone or starts
 * a new instance process. A new process is awaited through WaitForServerManager until it announces
 * it is ready, then recorded in the collection. Instances that stop are dropped through the
 * state-change handler.
 */
using System.Collections;
using System.Net;
using UnityEngine;

using uLobby;
using uZone;

[RequireComponent(typeof(WaitForServerManager))]
public class ServerFinder : RequestManagerBase
{
    //////////////////////////////////////////////////////////////////////////
    // Unity

    void Awake()
    {
        m_WaitForServerManager = GetComponent<WaitForServerManager>();
    }

    //////////////////////////////////////////////////////////////////////////
    // 멤버 함수

    public InstanceRequest GetInstance(StageBaseTemplateData stageTemplateData, bool bNew = false)
    {
        InstanceRequest request = new InstanceRequest(this, stageTemplateData);
        AddRequest(request);

        StartCoroutine(GetInstanceCoroutine(request, bNew));
        // The request is returned at once; callers wait on it to get the end point.
        return request;
    }

    //////////////////////////////////////////////////////////////////////////
    // 코루틴 함수

    private IEnumerator GetInstanceCoroutine(InstanceRequest request, bool bForceNew)
    {
        ServerInstance serverInstance = null;
        // bNew skips reuse and always starts a fresh instance.
        if (!bForceNew && m_InstanceCollection.TryGetInstance(request.ZONE_ID, out serverInstance))
        {
            request.MakeDone(serverInstance.INSTANCE_SERVER_END_POINT);
        }
        else
        {
            StageBaseTemplateData templateData = request.STAGE_TEMPLATE;

            string strCommand = string.Empty;
            StartInstanceRequest startRequest = InstanceManager.StartInstance(new InstanceOptions("LanlefenInstanceServer"));
            yield return startRequest.WaitUntilDone();

            InstanceProcess instance = startRequest.GetInstance();

            // Subscribed so the instance is dropped from the collection when it later stops.
            instance.onStateChanged += OnInstanceStateChanged;

            // The process id, as text, is the key that WaitForServerManager matches against
            // InstanceReady RPCs.
            WaitForServerRequest waitForServerRequest = m_WaitForServerManager.WaitForServerReady(instance.id.ToString());
            yield return waitForServerRequest.WaitUntilDone();

            LobbyPeer lobbyPeer = waitForServerRequest.GetLobbyPeer();
            IPEndPoint serverInstanceEndPoint = waitForServerRequest.GetInstanceServerEndPoint();
            request.MakeDone(serverInstanceEndPoint);

            // The end point goes to the request before the instance is recorded; the new entry has
            // capacity 5000 and no reserved slots.
            m_InstanceCollection.AddInstance(instance, request.ZONE_ID, 5000, lobbyPeer, serverInstanceEndPoint);
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 이벤트 핸들러

    void OnInstanceStateChanged(InstanceProcess instanceProcess, InstanceState originalState)
    {
        // Either stop state removes every collection entry for that process.
        if ((instanceProcess.state == InstanceState.Stopping)
            || (instanceProcess.state == InstanceState.Stopped))
        {
            m_InstanceCollection.RemoveInstance(instanceProcess);
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 멤버 변수

    private WaitForServerManager m_WaitForServerManager;

    private InstanceCollection m_InstanceCollection = new InstanceCollection();
}
