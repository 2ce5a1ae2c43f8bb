/*
 * On start it reads GameRoomManager.Instance once and then ends at once.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

using uLink;
using uLobby;
using uZone;

public class MatchStarter : CacheObject
{
    // Use this for initialization
    IEnumerator Start()
    {
        GameRoomManager gameRoomMananger = GameRoomManager.Instance;
        yield break;
    }
}
