/*
 * Exercises server-side data handling outside a real server. Start configures the log file
 * singleton, switches server mode on, waits for the JSON text assets to load and then initialises
 * the server info manager. The two button handlers each feed a hard-coded response into a
 * GameDBBucket through GameDatabaseManager.SetBucketResult, read back the string stored under 0,
 * and parse it into an ArenaHistoryInstance or into RepresentInstance objects.
 */
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.UI;
using ConsoleWindow;
using SimpleJSON;

public class TestA : JSonDeserializableObject<TestA>
{
    public int A { get; private set; }
}


public class Server_TestStarter : CacheObject
{
    private Server_LobbyProcess server_LobbyProcess;

    System.Collections.IEnumerator Start()
    {
        Singleton<Server_LogFile>.Instance.ForceWrite = true;
        Singleton<Server_LogFile>.Instance.Initialize("test", "yyyyMMdd_HH_mm", ".log", true);
        HavanaGlobal.SERVER_MODE = true;
        StateManager.GameMode = eGameMode.E_GAME_MODE_NONE;
        // Start is suspended here until LoadTextAssets completes, so the manager initialisation
        // below runs only after the assets are loaded.
        yield return StartCoroutine(JSONDataStruct.LoadTextAssets());

        ServerBaseManager<ServerInfoManager>.Instance.Init();

        GameDatabaseManager GameDatabaseManager = BaseManager<GameDatabaseManager>.Instance;


    }



    public void TestButtonClicked2()
    {
        // A complete response: Result holds one arena history record with SELF_DATA and ENEMY_DATA
        // sections, next to ErrorCode, BucketID and MessageType.
        string historyData =
            "{\"Result\":{\"UUID\":\"8ad7dbf3-b861-4576-ab15-90ab5480e6da\",\"BATTLE_END_TIME\":636336594614600966,\"SELF_DATA\":{\"ARENA_INFO\":{\"UUID\":\"f1c315b3-c482-42e5-8047-4bb93c98cd08\",\"NICKNAME\":\"BOT1b38a\",\"GUILD_NAME\":\"\",\"TOTAL_BATTLE_COUNT\":1,\"WIN_COUNT\":0,\"LOSE_COUNT\":1,\"RANKING\":20,\"RANKING_RATE\":95.1234,\"CURRENT_SEASON_PLAY\":false,\"PREV_SEASON_ARENA_SCORE\":0,\"PREV_SEASON_RANKING\":-1,\"PREV_SEASON_RANKING_RATE\":100,\"SEASON_REWARD_EXISTS\":false,\"LADDER_POINT\":1200.21423,\"ARENA_SCORE\":900,\"WINNING_STREAK_COUNT\":0,\"LOSING_STREAK_COUNT\":2,\"LAST_MODIFIED_TIME\":636336594614560966},\"TEAM_SIMPLE_INFO\":{\"UUID\":\"afb2dbcd-42f3-4fa8-9597-fc28c5779439\",\"LIST_TEAM_SIMPLE_INFO\":[{\"TREE_INDEX\":101,\"LEVEL\":17,\"RANK\":1,\"AWAKENINGRANK\":0,\"COMBAT_POWER\":3181},{\"TREE_INDEX\":91011002,\"LEVEL\":1,\"RANK\":1,\"AWAKENINGRANK\":0,\"COMBAT_POWER\":3758}]},\"BATTLE_RESULT\":\"FAILED\"},\"ENEMY_DATA\":{\"ARENA_INFO\":{\"UUID\":\"b66cb48c-8191-4193-9800-2e47503df720\",\"NICKNAME\":\"���Ŀ�\",\"GUILD_NAME\":\"\",\"TOTAL_BATTLE_COUNT\":16,\"WIN_COUNT\":1,\"LOSE_COUNT\":1,\"RANKING\":1,\"RANKING_RATE\":0,\"CURRENT_SEASON_PLAY\":false,\"PREV_SEASON_ARENA_SCORE\":1205.36768,\"PREV_SEASON_RANKING\":11,\"PREV_SEASON_RANKING_RATE\":58.82353,\"SEASON_REWARD_EXISTS\":false,\"LADDER_POINT\":1222.2854,\"ARENA_SCORE\":1100,\"WINNING_STREAK_COUNT\":1,\"LOSING_STREAK_COUNT\":0,\"LAST_MODIFIED_TIME\":636336594614560966},\"TEAM_SIMPLE_INFO\":{\"UUID\":\"5c6fa368-2630-4561-ae19-eed28a50ec54\",\"LIST_TEAM_SIMPLE_INFO\":[{\"TREE_INDEX\":201,\"LEVEL\":25,\"RANK\":1,\"AWAKENINGRANK\":0,\"COMBAT_POWER\":3165},{\"TREE_INDEX\":20160,\"LEVEL\":25,\"RANK\":4,\"AWAKENINGRANK\":0,\"COMBAT_POWER\":6537},{\"TREE_INDEX\":40100,\"LEVEL\":25,\"RANK\":3,\"AWAKENINGRANK\":0,\"COMBAT_POWER\":6004},{\"TREE_INDEX\":40030,\"LEVEL\":25,\"RANK\":2,\"AWAKENINGRANK\":0,\"COMBAT_POWER\":4880}]},\"BATTLE_RESULT\":\"SUCCESS\"},\"CHANGED_ARENA_SCORE\":-18,\"HISTORY_TYPE\":\"DEFENCE\"},\"ErrorCode\":1,\"BucketID\":5,\"MessageType\":\"ArenaHistory\"}";
        // The as cast yields null if the text does not parse to a JSON object.
        JSONObject historyJsonObject = JSON.Parse(historyData) as JSONObject;

        GameDBBucket historyBucket = new GameDBBucket("ArenaHistory");

        BaseManager<GameDatabaseManager>.Instance.SetBucketResult(historyBucket, historyJsonObject);

        string history = string.Empty;
        // The string stored under 0 is treated as the serialized history and passed to
        // ArenaHistoryInstance.ParseToInstance.
        historyBucket.TryGetValue(0, out history);

        ArenaHistoryInstance arenaHistoryInstance = ArenaHistoryInstance.ParseToInstance(history);
    }

    public void TestButtonClicked()
    {
        // Result maps each key to a string that itself holds escaped JSON, so parsing happens on
        // two levels: once for the whole response and again for each value.
        string representData =
            "{\"Result\":{\"���ֿ��̶��\":\"{  \\\"UUID\\\": \\\"4a4739d1-46e2-4379-913b-c9c0727b4b0d\\\",  \\\"PLAYER_ID\\\": \\\"361921931176\\\",  \\\"NICKNAME\\\": \\\"���ֿ��̶��\\\",  \\\"EMBLEM_ICON_INDEX\\\": 1,  \\\"EMBLEM_OUTLINE_INDEX\\\": 0,  \\\"REPRESENT_LEVEL\\\": 6,  \\\"LAST_LOGIN_TICKS\\\": 636334997038224961,  \\\"GUILD_NAME\\\": \\\"\\\",  \\\"MAIN_CHAR_LEVEL\\\": {    \\\"1\\\": 6  }}\",\"2234\":\"{  \\\"UUID\\\": \\\"c73eee70-5b91-428c-93d4-b11867448f11\\\",  \\\"PLAYER_ID\\\": \\\"441921962176\\\",  \\\"NICKNAME\\\": \\\"2234\\\",  \\\"EMBLEM_ICON_INDEX\\\": 1,  \\\"EMBLEM_OUTLINE_INDEX\\\": 0,  \\\"REPRESENT_LEVEL\\\": 1,  \\\"LAST_LOGIN_TICKS\\\": 636335869472618514,  \\\"GUILD_NAME\\\": \\\"\\\",  \\\"MAIN_CHAR_LEVEL\\\": {    \\\"1\\\": 1  }}\"},\"ErrorCode\":1,\"BucketID\":1,\"MessageType\":\"RepresentInfo\"}";
        JSONObject testJsonObject = JSON.Parse(representData) as JSONObject;

        GameDBBucket testBucket = new GameDBBucket("RepresentInfo");

        BaseManager<GameDatabaseManager>.Instance.SetBucketResult(testBucket, testJsonObject);

        string represents = string.Empty;
        testBucket.TryGetValue(0, out represents);

        // Stops when the stored text is not a JSON object or has no members.
        JSONObject loadedRepresent = JSON.Parse(represents) as JSONObject;
        if (null == loadedRepresent || loadedRepresent.Count == 0)
        {
            return;
        }

        foreach (var represent in loadedRepresent)
        {
            // Skips members with an empty key or a null value.
            if (string.IsNullOrEmpty(represent.Key) || null == represent.Value)
            {
                continue;
            }

            // Each value is cast to string and parsed as its own JSON object before
            // RepresentInstance.ParseToInstance builds the instance.
            JSONObject representObject = JSON.Parse((string)represent.Value) as JSONObject;

            RepresentInstance representInstance = RepresentInstance.ParseToInstance(representObject);
        }
    }
}
