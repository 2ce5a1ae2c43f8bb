/*
 * Handles buttons that pick the main character tree (1, 101 or 201). Each records the choice on
 * the local user, then asks the network manager to send it. The reply method tells the UI and
 * refreshes every lobby handler in the scene.
 */
using UnityEngine;

public class HeroView_EventHandler : MonoBehaviour
{
	public void	OnClickMain_1()
	{
		int selectTree = 1;
		// The index is stored before the request is sent because OnReceivedChangeMain reads it
		// back from the user data rather than from the reply.
		BaseManager< UserManager >.Instance.GetSelf().User_Instance.SelectTreeIndex = selectTree;
		// The reply is routed by the method name string, so renaming OnReceivedChangeMain breaks
		// the callback.
		BaseManager< NetworkManager >.Instance.SendMainCharacterChange( selectTree, this, "OnReceivedChangeMain" );
	}

	public void	OnClickMain_101()
	{
		int selectTree = 101;
		BaseManager< UserManager >.Instance.GetSelf().User_Instance.SelectTreeIndex = selectTree;
		BaseManager< NetworkManager >.Instance.SendMainCharacterChange( selectTree, this, "OnReceivedChangeMain" );
	}

	public void	OnClickMain_201()
	{
		int selectTree = 201;
		BaseManager< UserManager >.Instance.GetSelf().User_Instance.SelectTreeIndex = selectTree;
		BaseManager< NetworkManager >.Instance.SendMainCharacterChange( selectTree, this, "OnReceivedChangeMain" );
	}

	void	OnReceivedChangeMain( object recvData )
	{
		// The lobby event carries the stored tree index as its only argument. After that, every
		// UI_Lobby_EventHandler found in the scene is refreshed.
		BaseManager< StateManager >.Instance.NotifyUIEvent( eUIEvent.E_UI_LOBBY_CHANGE_MAIN_CHARACTER, new object[]{ BaseManager< UserManager >.Instance.GetSelf().User_Instance.SelectTreeIndex } );

		UI_Lobby_EventHandler[] handler = Object.FindObjectsOfType< UI_Lobby_EventHandler >();
		if( handler != null )
		{
			for( int i = 0; i < handler.Length; ++i )
				handler[i].Refresh();
		}
	}
}
