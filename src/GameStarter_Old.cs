/*
 * Boots a game-mode server. It sets server mode and waits for the text-asset game data to finish
 * loading. Then it sets the game mode and reads each manager's Instance in a fixed order, so every
 * one of them is reached only after the data is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

using uLink;
using uZone;

public class GameStarter_Old : CacheObject
{
    // Use this for initialization
    IEnumerator Start()
    {
        HavanaGlobal.SERVER_MODE = true;

        // 게임 데이터 파싱
        yield return StartCoroutine(JSONDataStruct.LoadTextAssets());

        // 로그 데이터 베이스
        ErrorReporter errorInstance = ErrorReporter.Instance;

        StateManager.GameMode = eGameMode.E_GAME_MODE_GAME;
        StateManager stageManager = StateManager.Instance;

        // Server Manager
        RealServerManager realServerManager = RealServerManager.Instance;
        ServerUserManager serverUserManager = ServerUserManager.Instance;

        // Riak .
        GameDatabaseManager riakDatabase = GameDatabaseManager.Instance;
    }
}
