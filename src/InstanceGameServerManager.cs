/*
 * Starts one game-server instance for a stage named on the command line, and quits when no stage
 * is found. Otherwise it loads that stage's spawn prefab from an asset bundle when a spawn id is
 * set, starts the uLink server, connects to the lobby as a server and initializes uZone.
 * RegisterInstance then waits for all three connections before reporting the instance id and
 * listen port to the lobby.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



using SimpleJSON;

[RequireComponent(typeof(uLink.NetworkView))]
public class InstanceGameServerManager : uLink.MonoBehaviour
{
	public int							m_nLobbyPort;
	/// <summary>
	/// uLink picks its listen port from this range, and RegisterInstance reads the chosen port
	/// back.
	/// </summary>
	public int 							m_GameServerPortMin = 8500;
	public int 							m_GameServerPortMax = 9999;
	
	public string						m_LobbyIP = string.Empty;
	public int							m_nTargetFrameRate = 60;
	public float						m_fShutDownDelay = 5f;
	public string						m_strStageNumber = string.Empty;

	public StageBaseTemplateData		m_StageTemplate = null;
	public AutoInstanceServerShutDown	m_AutoShutDown = null;
	
	// Use this for initialization
	private IEnumerator                                 Start ()
	{
		string[] 			arrArgs = System.Environment.GetCommandLineArgs();
		
		for( int i = 0 ; i < arrArgs.Length ; ++i )
		{
			// Expects an argument such as StageInfo=1#2#3, read as group 1, stage 2, sub-stage 3;
			// fewer than three parts or non-numeric parts throw. A later matching argument
			// overrides an earlier one.
			if( arrArgs[ i ].Contains("StageInfo") )
			{
				string[] 			strs = arrArgs[ i ].Split('=');
				
				if( strs.Length == 2 )
				{
					string[]			strsStageInfo = strs[ 1 ].Split('#');
					int					nGroup = Convert.ToInt32( strsStageInfo[ 0 ] );
					int					nStage = Convert.ToInt32( strsStageInfo[ 1 ] );
					int					nSubStage = Convert.ToInt32( strsStageInfo[ 2 ] );
					
					m_StageTemplate = BaseManager<StageTemplateManager>.Instance.GetStage( nGroup , nStage , nSubStage );
					
					m_strStageNumber = strs[1];
				}
			}
		}
		
		if( m_StageTemplate == null )
		{
            Application.Quit();
            yield break;
		}
		
		BaseManager<TriggerManager>.Instance.SERVER_MODE = true;
		
        string strBundleName = m_StageTemplate.SPAWN_BUNDLE_ID;
		string strSpawnID = m_StageTemplate.SPAWN_ID;
		
		AssetBundleLoadAssetOperation operation = null;
		
		// With no spawn id, nothing is loaded or unloaded.
		if(!string.IsNullOrEmpty(strSpawnID))
		{
            
            operation = AssetBundleManager.LoadAssetAsync( strBundleName, strSpawnID , typeof(GameObject));
			
			if (operation != null)
			{
						
				while (!operation.IsDone())
				{
					yield return new WaitForEndOfFrame();
				}
				
				GameObject go = (GameObject)GameObject.Instantiate(operation.GetAsset<GameObject>());

			}
            
            AssetBundleManager.UnloadAssetBundle(strBundleName);
        }
		
		Application.targetFrameRate = m_nTargetFrameRate;
		Application.runInBackground = true;

		uLink.Network.InitializeServer( 32, m_GameServerPortMin, m_GameServerPortMax );
		
		uLobby.Lobby.AddListener( this );
		uLobby.Lobby.ConnectAsServer( m_LobbyIP, m_nLobbyPort );
		
		uZone.Instance.GlobalEvents					uZoneEvents = new uZone.Instance.GlobalEvents();
		uZoneEvents.onStoppingSignal += new uZone.Instance.OnStoppingSignalHandler(uZone_OnStopSignal);
		uZoneEvents.onFailedToInitialize += uZone_OnFailedToInitialize;
		uZone.Instance.Initialize( uZoneEvents );
		
		m_AutoShutDown = new AutoInstanceServerShutDown( m_fShutDownDelay );
		
		// Started as its own coroutine so Start can finish while the connections settle.
		StartCoroutine( RegisterInstance() );
	}
	
	private IEnumerator						RegisterInstance()
	{
		// Polls every quarter second, with no time limit.
		while( (uLink.Network.status != uLink.NetworkStatus.Connected) ||
            (! (uLobby.Lobby.isConnected && uZone.Instance.isConnected) ) )
		{
			yield return new WaitForSeconds( 0.25f );
		}
		
		string			instanceID = uZone.Instance.peerID.ToString();
		int				nGameServerPort = uLink.Network.listenPort;
		
		uLobby.Lobby.RPC( "InstanceReady", uLobby.LobbyPeer.lobby, instanceID, nGameServerPort );
	}
	
	private void uLink_OnPlayerApproval( uLink.NetworkPlayerApproval approval )
	{
		// Every connecting player is approved and receives the raw stage text as approval data.
		approval.Approve( new object[]{ m_strStageNumber } );
	}

	private void uLink_OnPlayerConnected( uLink.NetworkPlayer player )
	{
		if( uLink.NetworkView.FindByOwner( player ).Length == 0 )
		{
		}
	}

	private void uLink_OnPlayerDisconnected( uLink.NetworkPlayer player )
	{
		// Removes the leaving player's network objects and buffered RPCs.
		uLink.Network.DestroyPlayerObjects( player );
		uLink.Network.RemoveRPCs( player );
	}
	
	private void					uZone_OnStopSignal()
	{
		Application.Quit();
	}

	private void					uZone_OnFailedToInitialize( uZone.ConnectionError error )
	{
	}
}
