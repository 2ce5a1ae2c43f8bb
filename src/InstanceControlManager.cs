/*
 * Controls uZone instance processes in one of two roles chosen by the static Type, which must be
 * set before Init runs. Init does nothing unless the ZONE configuration entry has USE set to true.
 * In the CLIENT role it connects to the master at the configured address; on success it starts, on
 * the first available node, the instance counts configured for each game mode, one mode after
 * another. In the INSTANCE role it registers for uZone lifecycle events when launched by uZone and
 * otherwise quits. A stopping signal quits after a one-second wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using uZone;
using UnityEngine;


public class InstanceControlManager : BaseManager<InstanceControlManager>
{
	public enum eInstanceControlType
	{
		CLIENT = 0, 
		INSTANCE
	}	
	public static eInstanceControlType Type { get; set; }	
	public delegate void MasterConnectEventHandler(ConnectRequest request);
		
	private int					m_masterPort;
    private string				m_masterIP = string.Empty;

    private bool				m_useuZone;

	private MasterConnectEventHandler OnMasterConnectedEvent;
	private MasterConnectEventHandler OnMasterConnectFailedEvent;

	public override void Init()
	{
		Dictionary<string, JSONNode> infoDic = ServerInfoManager.GetSpecificInfoDic(eGameMode.E_GAME_MODE_ZONE);
		if (infoDic == null || infoDic.Count == 0 || !infoDic.ContainsKey("ZONE"))
			return;

		JSONNode node = infoDic["ZONE"];
		if (null == node || !node["USE"].AsBool)
			return;

		// 서버에서만 인스턴스 제어 관리
		m_useuZone = true;		

		switch (Type)
		{
			case eInstanceControlType.CLIENT:			
				// A missing address or a non-positive port leaves the client unconnected.
				m_masterIP		= ServerInfoManager.GetInitIPAddress(eGameMode.E_GAME_MODE_ZONE); 
				m_masterPort	= ServerInfoManager.GetInitPort(eGameMode.E_GAME_MODE_ZONE); 
				if (string.IsNullOrEmpty(m_masterIP) || 0 >= m_masterPort)
					return;

				StartCoroutine(InitializeClient());
				break;
			case eInstanceControlType.INSTANCE:
				StartCoroutine(InitializeInstance());					
				break;
		}		
	}

	private void OnApplicationQuit()
	{
		// Disconnects from the master only in the CLIENT role, and only when uZone was enabled by
		// Init.
		if (eInstanceControlType.CLIENT == Type && m_useuZone)
		{
			InstanceManager.Disconnect();
		}
	}

	/// <summary>
	/// Assignment replaces any previously registered pair; passing null disables a callback.
	/// </summary>
	public void RegisterMasterConnectCallback(MasterConnectEventHandler masterConnectedEvent, MasterConnectEventHandler masterConnectFailedEvent)
	{
		OnMasterConnectedEvent = masterConnectedEvent;
		OnMasterConnectFailedEvent = masterConnectFailedEvent;
	}

	private void OnConnected(ConnectRequest request)
	{
		// A CLIENT starts its configured instances; other roles pass the request to the registered
		// success callback.
		if (eInstanceControlType.CLIENT == Type)
		{			
			StartCoroutine(StartFirstInstances());
		}
		else
		{
			if (OnMasterConnectedEvent != null)
				OnMasterConnectedEvent(request);
		}
	}

	private void OnConnectFailed(ConnectRequest request)
	{
		if (OnMasterConnectFailedEvent != null)
			OnMasterConnectFailedEvent(request);
	}

	private void OnNodeConnected(Node node)
	{
		
	}

	private void OnNodeDisconnected(Node node)
	{
		
	}

	private IEnumerator InitializeClient()
	{
		yield return null;

		InstanceManager.GlobalEvents events = new InstanceManager.GlobalEvents();
		events.onNodeConnected = new InstanceManager.OnNodeConnectedHandler(OnNodeConnected);
		events.onNodeDisconnected = new InstanceManager.OnNodeDisconnectedHandler(OnNodeDisconnected);
		// Node events are registered through Initialize before Connect is issued in a later frame.
		InstanceManager.Initialize(events);

		yield return null;

		InstanceManager.Connect(m_masterIP, m_masterPort, OnConnected, OnConnectFailed);
	}

	private IEnumerator StartFirstInstances()
	{		
		foreach (KeyValuePair<eGameMode, int> item in LoadInitInstanceControl())
		{			
			// Every mode uses the first node in the list. With no node at all the server schedules
			// its own quit and starts nothing.
			Node node = InstanceManager.nodes.FirstOrDefault();
			if (null == node)
			{
				StartCoroutine(AsynchronousQuit());
				break;
			}

			// Waiting on the returned coroutine lets one mode's starts finish before the next mode
			// begins. An invalid entry returns null, which only waits one frame.
			yield return StartInstance(node, item.Key, item.Value);
		}
	}

	/// <summary>
	/// Yields (mode, COUNT) pairs lazily, one for each config key that parses as an eGameMode name.
	/// Keys that fail to parse are skipped through the caught exception, and a COUNT of 0 is
	/// skipped. A negative COUNT passes here but is then rejected by StartInstance.
	/// </summary>
	private IEnumerable<KeyValuePair<eGameMode, int>> LoadInitInstanceControl()
	{	
		Dictionary<string, JSONNode> infoDic = ServerInfoManager.GetSpecificInfoDic(eGameMode.E_GAME_MODE_ZONE);
		if (infoDic == null || infoDic.Count == 0)
			yield break;
			
		foreach (KeyValuePair<string, JSONNode> item in infoDic)
		{
			if (string.IsNullOrEmpty(item.Key)) 
				continue;	
				
			eGameMode mode = eGameMode.E_GAME_MODE_NONE;
			try 
			{
				mode = (eGameMode)Enum.Parse(typeof(eGameMode), item.Key);
			}
			catch (Exception)
			{
				continue;
			}

			int nodeCount = item.Value["COUNT"].AsInt;
			if (0 == nodeCount) 
				continue;

			yield return new KeyValuePair<eGameMode, int>(mode, nodeCount);						
		}		
	}

	/// <summary>
	/// Stops the node's instances one at a time, waiting for each stop to finish before starting
	/// the next.
	/// </summary>
	private IEnumerator ClearNode(Node node)
	{
		if (null == node || 0 == node.instances.Count()) 
			yield break;

		for (int i = 0; i < node.instances.Count(); ++i)
		{
			InstanceProcess instance = node.instances.ElementAt(i);
			yield return StartCoroutine(StopInstance(instance));
		}
	}

	public Coroutine StartInstance(Node node, eGameMode mode, int count = 1)
	{
		// NONE and END are exclusive bounds, so only modes strictly between them are accepted.
		if (null == node || eGameMode.E_GAME_MODE_NONE >= mode || eGameMode.E_GAME_MODE_END <= mode || 0 >= count)
			return null;
		
		return StartCoroutine(_StartInstance(node, mode, count));		
	}

	private IEnumerator _StartInstance(Node node, eGameMode mode, int count)
	{
		// The node is checked again inside the coroutine; a node that is not Connected starts
		// nothing.
		if (null == node || NodeState.Connected != node.state) 
			yield break;

		if (eGameMode.E_GAME_MODE_NONE >= mode || eGameMode.E_GAME_MODE_END <= mode || 0 >= count)
			yield break;

		// 인스턴스 생성
		string instanceType = string.Empty;
		switch (mode)
		{
			case eGameMode.E_GAME_MODE_LOBBY:
				instanceType = "Lobby";
				break;
			case eGameMode.E_GAME_MODE_GAME:
				instanceType = "Game";
				break;
			case eGameMode.E_GAME_MODE_RANK:
				instanceType = "Rank";
				break;
			// Modes that are in range but are not Lobby, Game or Rank end the coroutine without
			// sending a request.
			default:
				yield break;
		}			
		InstanceOptions instanceOptions = new InstanceOptions(instanceType);		
		// One start request is sent for each instance in the count.
		for (int i = 0; i < count; ++i)
		{
		StartInstanceRequest request = node.StartInstance(instanceOptions); 
		// Requests run one after another, and the first failure abandons the rest. For example,
		// with count 3 and a failed second request, the third is never sent.
		yield return request.WaitUntilDone();
		if (false == request.isSuccessful)
		{			
			yield break;
		}
		}
	}

    public IEnumerator StopInstance(InstanceProcess instanceProcess)
    {
        // Null processes and processes whose state compares greater than Stopped are skipped. The
        // failure branch below ends the coroutine just as success does.
        if (null == instanceProcess || InstanceProcess.State.Stopped < instanceProcess.state)
            yield break;

        StopInstanceRequest request = instanceProcess.Stop();
        yield return request.WaitUntilDone();
        if (false == request.isSuccessful)
		{
			yield break;
		}
    }

    /// <summary>
    /// Issues all stop requests without waiting and returns them so the caller can wait on them.
    /// The skip rule is the same as in StopInstance.
    /// </summary>
    public StopInstanceRequest[] StopAllInstances()
    {
		List<StopInstanceRequest> requests = new List<StopInstanceRequest>();
		
		foreach (Node node in InstanceManager.nodes)
		{
			foreach (InstanceProcess proc in node.instances)
			{
				if (null == proc || InstanceProcess.State.Stopped < proc.state)
                	continue;

				requests.Add(proc.Stop());
			}
		}
        return requests.ToArray();       
	}

	private IEnumerator InitializeInstance()
	{	
		// uZone으로 실행된 경우에만 인스턴스를 초기화 한다
		if (uZone.Instance.wasStartedByuZone)
		{
			uZone.Instance.GlobalEvents globalEvents = new uZone.Instance.GlobalEvents();
			globalEvents.onInitialized = OnInitialized;
			globalEvents.onStoppingSignal = OnStoppingSignal;
			uZone.Instance.Initialize(globalEvents);
		}
		else
		{			
			// A process that was not launched by uZone quits immediately.
			Quit();
		}

		yield return null;
	}

	private void Quit()
	{			
		Application.Quit();
	}

	private void OnInitialized(InstanceID assignedId)
	{
		
	}
		
	private void OnStoppingSignal()
	{
		StartCoroutine(AsynchronousQuit());
	}	

	private IEnumerator AsynchronousQuit()
	{		
		// WaitForSeconds counts scaled game time.
		yield return new WaitForSeconds(1f);
		Quit();			
	}
}
