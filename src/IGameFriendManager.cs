/*
 * Most calls start a coroutine that updates the passed GameFriendInstanceManager and return that
 * coroutine. WaitAndProcess takes a coroutine, a process function that receives an Action, and a
 * completion function, which lets a caller chain work after a coroutine.
 */
using UnityEngine;

/// <summary>
/// The friend lists as the game's handlers see them (ServerInterfaces.GameFriendManager).
/// </summary>
public interface IGameFriendManager
{
	void WaitAndProcess(Coroutine coroutine, System.Action<System.Action> processFunc, System.Action completeFunc);
	Coroutine GetFriendInfo(string targetNickName, GameFriendInstance gameFriendInstance);
	Coroutine UpdateRegistedFriend(string selfNickName, GameFriendInstanceManager gameFriendInstanceManager);
	Coroutine UpdateReceivedRequest(string selfNickName, GameFriendInstanceManager gameFriendInstanceManager);
	Coroutine UpdateSentRequest(string selfNickName, GameFriendInstanceManager gameFriendInstanceManager);
	Coroutine DeleteRegistedFriend(string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager);
	Coroutine AcceptRequestAll(string selfNickName, GameFriendInstanceManager gameFriendInstanceManager);
	Coroutine AcceptRequest(string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager);
	/// <summary>
	/// RefuseRequest, SendGift and ApplySendGift return void, so there is no coroutine to wait on
	/// for them.
	/// </summary>
	void RefuseRequest(string selfNickName, string targetNickName);
	Coroutine SendRequest(string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager);
	Coroutine CancelRequest(string selfNickName, string targetNickName, GameFriendInstanceManager gameFriendInstanceManager);
	/// <summary>
	/// The send time is passed as ticks rather than as a DateTime.
	/// </summary>
	void SendGift(string selfNickName, string targetNickName, long sendTimeTicks);
	void ApplySendGift();
}
