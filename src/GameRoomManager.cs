/*
 * Tracks the server's game rooms and the players in them, and pairs up players queued for the same
 * stage. Each Update first runs matchmaking and then has every room broadcast its data. Players
 * enter a room directly through JoinGameRoom, which creates the room on demand, or through
 * CombineRoom, which moves a matched pair into one room. LeaveGameRoom and KillRoom remove them
 * again, and m_dicGameUser and m_dicPlayer are updated together so a connection resolves to its
 * user and the user to its room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameRoomManager : BaseManager<GameRoomManager>
{
	private Dictionary<uLink.NetworkPlayer , GameUser>		m_dicGameUser = new Dictionary<uLink.NetworkPlayer, GameUser>();
	private Dictionary<GameUser , GameRoom>					m_dicPlayer = new Dictionary<GameUser, GameRoom>();
	private Dictionary<string , GameRoom>					m_dicGameRoom = new Dictionary<string, GameRoom>();
	/// <summary>
	/// Per-stage search queue in arrival order; m_dicSearchUser is its reverse index, so
	/// CancelSearchRoom finds a player's list without scanning.
	/// </summary>
	private Dictionary<StageBaseTemplateData , List<GameUser> >	m_dicSearchRoom = new Dictionary<StageBaseTemplateData, List<GameUser> >();
	private Dictionary<GameUser , StageBaseTemplateData >	m_dicSearchUser = new Dictionary<GameUser, StageBaseTemplateData >();
	/// <summary>
	/// Scratch lists reused by UpdateSearchRoom: listCombineUser holds the pair being formed and is
	/// also CombineRoom's input, while the other two defer removals until iteration ends.
	/// </summary>
	private List<GameUser> 									listCombineUser = new List<GameUser>();
	private List<GameUser> 									listDeleteUser = new List<GameUser>();
	private List<StageBaseTemplateData> 					listDeleteRoom = new List<StageBaseTemplateData>();

	// ------------------ [Other Code] - start ---------------
	public override void					Init()
	{
	}
	
	private void							Update()
	{
		UpdateSearchRoom();

		// BroadCastData must not add or remove rooms here, since changing the dictionary during
		// enumeration makes MoveNext throw.
		Dictionary<string , GameRoom>.Enumerator enumerator = m_dicGameRoom.GetEnumerator();
		
		while( enumerator.MoveNext() )
		{
			GameRoom gameRoom = enumerator.Current.Value;
			
			gameRoom.BroadCastData();
		}
	}
	
	public GameRoom 						GetGameRoom( string strRoomID )
	{
		GameRoom retGameRoom = null;
		
		m_dicGameRoom.TryGetValue( strRoomID, out retGameRoom );
		
		return retGameRoom;
	}

	public void									SearchRoom( uLink.NetworkPlayer networkPlayer , StageBaseTemplateData stageTemplateData )
	{
		GameUser player = GetPlayer( networkPlayer );
		
		if( player == null )
			return;
		
		SearchRoom( player , stageTemplateData );
	}
	
	/// <summary>
	/// Creates the stage's list on first use. Queuing the same player again appends another list
	/// entry, and only its m_dicSearchUser entry is replaced.
	/// </summary>
	public void									SearchRoom( GameUser player , StageBaseTemplateData stageTemplateData )
	{
		List<GameUser>					listGameRoom = null;
		
		if( m_dicSearchRoom.ContainsKey( stageTemplateData ) == false )
		{
			listGameRoom = new List<GameUser>();
			m_dicSearchRoom.Add( stageTemplateData , listGameRoom );
		}else
		{
			listGameRoom = m_dicSearchRoom[ stageTemplateData ];
		}
		
		listGameRoom.Add( player );
		
		if( m_dicSearchUser.ContainsKey( player ) )
			m_dicSearchUser.Remove( player );
		
		m_dicSearchUser.Add( player , stageTemplateData );
	}
	
	public void									CancelSearchRoom( GameUser player )
	{
		if( m_dicSearchUser.ContainsKey( player ) == false )
			return;
			
		StageBaseTemplateData			stageBaseTemplateData = m_dicSearchUser[ player ];
		
		if( m_dicSearchRoom.ContainsKey( stageBaseTemplateData ) )
		{
			List<GameUser> 	searchList = m_dicSearchRoom[ stageBaseTemplateData ];
			
			searchList.Remove( player );
			
			// The emptied stage list is dropped, as UpdateSearchRoom also does.
			if( searchList.Count == 0 )
				m_dicSearchRoom.Remove( stageBaseTemplateData );
		}
		
		m_dicSearchUser.Remove( player );
	}
	
	/// <summary>
	/// Walks each stage's queue two users at a time, and each full pair is merged by CombineRoom
	/// and notified. Example: a queue [A, B, C] combines A and B, and C stays queued for a later
	/// frame.
	/// </summary>
	public void									UpdateSearchRoom()
	{
		Dictionary< StageBaseTemplateData , List<GameUser> >.Enumerator enumerator;
		
		enumerator = m_dicSearchRoom.GetEnumerator();
		
		while( enumerator.MoveNext() )
		{
			List<GameUser>		searchList = enumerator.Current.Value;
			StageBaseTemplateData	stageBaseTemplateData = enumerator.Current.Key;
			
			for( int i = 0 ; i < searchList.Count ; ++i )
			{
				GameUser		player = searchList[ i ];
				
				listCombineUser.Add( player );
				
				if( listCombineUser.Count == 2 )
				{
					// CombineRoom reads listCombineUser, so the list is cleared only after this
					// call.
					GameRoom		gameRoom = CombineRoom();
					
					gameRoom.SendRoomSearchAll();
					
					// Removal is deferred because removing at index i inside the loop would shift
					// the next user down and skip it.
					listDeleteUser.AddRange( listCombineUser );
					listCombineUser.Clear();
				}
			}
			
			for( int i = 0 ; i < listDeleteUser.Count ; ++i )
			{
				searchList.Remove( listDeleteUser[ i ] );
			}
			listDeleteUser.Clear();
			
			if( searchList.Count == 0 )
			{
				listDeleteRoom.Add( stageBaseTemplateData );
			}
			
			// Clears a leftover odd user so it is not paired with a user queued for another stage.
			listCombineUser.Clear();
		}
		
		// Stage keys are removed only after the enumeration ends, since removing them inside it
		// would make MoveNext throw.
		for( int i = 0 ; i < listDeleteRoom.Count ; ++i )
		{
			m_dicSearchRoom.Remove( listDeleteRoom[ i ] );
		}
		listDeleteRoom.Clear();
	}

	/// <summary>
	/// The target is the room of the first listed user who has one. Users already in it are
	/// skipped, users in another room leave it (killing it if it empties) and join, and roomless
	/// users join directly. Example: A in R1 and B in R2 gives R1, with B moved out of R2.
	/// </summary>
	public GameRoom								CombineRoom()
	{
		GameRoom			gameRoom = null;
	
		for( int index = 0 ; index < listCombineUser.Count ; ++index )
		{
			GameUser	player = listCombineUser[ index ];
			GameRoom	playerGameRoom = GetPlayerGameRoom( player );
			if( gameRoom == null )
				gameRoom = playerGameRoom;

			if(  gameRoom == playerGameRoom )
				continue;

			if( playerGameRoom != null )
				LeaveGameRoom( player );

			gameRoom.JoinUser( player );
			
			if( m_dicPlayer.ContainsKey( player ) )
				m_dicPlayer[ player ] = gameRoom;
			else
				m_dicPlayer.Add( player , gameRoom );
			
			if( m_dicGameUser.ContainsKey( player.NETWORK_PLAYER ) )
				m_dicGameUser[ player.NETWORK_PLAYER ] = player;
			else
				m_dicGameUser.Add( player.NETWORK_PLAYER , player );
		}

		if( gameRoom != null )
		{
			gameRoom.CheckHostUser( );
		}
		
		return gameRoom;
	}
	
	public void 							JoinGameRoom( string strRoomID , string strUserName , string strUserUUID , string strNewSpawnInfo , uLink.NetworkPlayer player , StageBaseTemplateData stageTemplateData )
	{
		GameUser		gameUser = new GameUser();
		
		gameUser.USER_NAME = strUserName;
		gameUser.USER_UUID = strUserUUID;
		gameUser.SPAWN_INFO = strNewSpawnInfo;
		gameUser.NETWORK_PLAYER = player;
		
		JoinGameRoom( strRoomID , gameUser , stageTemplateData );
	}
	
	public void								JoinGameRoom( string strRoomID , GameUser gameUser , StageBaseTemplateData stageTemplateData )
	{
		string				strNewRoomID = strRoomID;
		
		// A null or empty id gets a generated one, giving a new room unless that id is already
		// taken.
		if( String.IsNullOrEmpty( strNewRoomID ) )
			strNewRoomID = HavanaGlobal.GenerateID();
			
		GameRoom		gameRoom = GetGameRoom( strNewRoomID );
		
		if( gameRoom == null )
		{
			gameRoom = new GameRoom();
			
			gameRoom.GAME_ROOM_ID = strNewRoomID;
			gameRoom.STAGE_TEMPLATE_DATA = stageTemplateData;
			
			m_dicGameRoom.Add( strNewRoomID , gameRoom );
		}
			
		if( gameRoom != null )
		{
			gameRoom.JoinUser( gameUser );
			
			// Add throws if the user or its connection is already mapped, so a connection must
			// leave before joining again through this path.
			m_dicPlayer.Add( gameUser , gameRoom );
			m_dicGameUser.Add( gameUser.NETWORK_PLAYER , gameUser );
		}
	}
	
	public void 						LeaveGameRoom( uLink.NetworkPlayer networkPlayer )
	{
		GameUser		player = GetPlayer( networkPlayer );
		LeaveGameRoom( player );
	}

	/// <summary>
	/// Does nothing for a user in no room, including a null user from an unknown connection.
	/// </summary>
	public void 						LeaveGameRoom( GameUser player )
	{
		GameRoom		gameRoom = GetPlayerGameRoom( player );

		if( gameRoom != null )
		{
			CancelSearchRoom( player );
			gameRoom.LeaveUser( player );
			m_dicPlayer.Remove( player );
			m_dicGameUser.Remove( player.NETWORK_PLAYER );
			if( gameRoom.IsEmpty() )
			{
				KillRoom( gameRoom );
			}
		}
	}
	
	public GameUser						GetPlayer( uLink.NetworkPlayer networkPlayer )
	{
		GameUser	gameUser = null;
		
		m_dicGameUser.TryGetValue( networkPlayer , out gameUser );
		
		return gameUser;
	}
	
	public GameRoom 					GetPlayerGameRoom( uLink.NetworkPlayer networkPlayer )
	{
		GameUser	gameUser = null;
		
		m_dicGameUser.TryGetValue( networkPlayer , out gameUser );
		
		return GetPlayerGameRoom( gameUser );
	}
	
	public GameRoom						GetPlayerGameRoom( GameUser player )
	{
		if( player == null )
			return null;

		GameRoom		gameRoom = null;

		m_dicPlayer.TryGetValue( player , out gameRoom );
		
		return gameRoom;
	}
	
	/// <summary>
	/// Clears the lookups for every user still listed in the room, then tells the room to shut down
	/// and forgets its id.
	/// </summary>
	public void							KillRoom( GameRoom gameRoom )
	{
		if( gameRoom == null )
			return;
		
		for( int i = 0 ; i < gameRoom.LIST_JOIN_USER.Count ; ++i )
		{
			m_dicPlayer.Remove( gameRoom.LIST_JOIN_USER[ i ] );
			m_dicGameUser.Remove( gameRoom.LIST_JOIN_USER[ i ].NETWORK_PLAYER );
		}
			
		gameRoom.KillRoom();
		m_dicGameRoom.Remove( gameRoom.GAME_ROOM_ID );
	}
	// ------------------ [Other Code] - end ---------------
}
