/*
 * Loads a player's friends from the community database in two paged passes and later writes
 * changes back through one shared command buffer. The first pass builds a FriendInstanceManager
 * for each stored entry, and the second attaches each FriendInstanceData record to the manager
 * whose nickname matches its owner. After loading, managers that pass TimeCheck are queued with
 * _AddModifierManager, the nickname list may be cut down to a random sample, and READY is set.
 * _Save only appends commands to the shared buffer, so nothing reaches the database until _Flush
 * sends the buffer as one bulk request.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
// 실시간 친구관리 매니저
public class RealFriendManager : VirtualFriendManager
{
    #region BASEMANAGER
    /// <summary>
    /// Holds the commands queued by every _Save call until _Flush sends and clears them.
    /// </summary>
    StringBuilder m_stringBuilder = new StringBuilder();
    /// <summary>
    /// The pass order matters: managers must exist before the second pass, because a data record
    /// whose owner has no manager is dropped.
    /// </summary>
    protected override IEnumerator _LoadFriendData()
    {
        long lPageCount = 100L;
        long lPageOffset = 0L;

        // 친구 리스트 정보를 먼저 읽는다.
        while (true)
        {
            // Each page asks for 100 entries, at offset 0, then 100, then 200. The loop is left
            // only when a bucket reports a non-Success error code. A null bucket ends the whole
            // coroutine, so READY stays false.
            GameDBBucket friendInfobucket = BaseManager<GameDatabaseManager>.Instance.GetFriendInfoAll(lPageOffset, lPageCount);
            if (friendInfobucket == null)
                yield break;

            // The bucket is handed to the coroutine runner before its error code and values are
            // read.
            yield return friendInfobucket;
            eDBErrorCode errorCode;
            friendInfobucket.TryGetError(out errorCode);
            if (errorCode != eDBErrorCode.Success)
                break;


            int nCount = friendInfobucket.GetValueCount();
            for (int i = 0; i < nCount; ++i)
            {
                string sData = string.Empty;
                // An entry that cannot be read is skipped, and the rest of the page is still
                // processed.
                if (!friendInfobucket.TryGetValue(i, out sData))
                    continue;

                JSONObject jsonObj = BaseInstanceManager.ParseManagerData(sData) as JSONObject;

                FriendInstanceManager friendInstanceManager = new FriendInstanceManager();
                friendInstanceManager.Parse(jsonObj);
                AddGameFriendManager(friendInstanceManager, false);
                // 데이터셋팅후에는
                // 모든 암호화 저장데이터는 false로 변경해준다.
                friendInstanceManager.CHANGE_DATA = false;
            }
            // offset 을 pageCount 만큼 올려준다
            lPageOffset += lPageCount;
            // json데이터 초기화
            friendInfobucket.ClearValue();
        }

        // The second pass starts again from offset 0 with the same page size.
        lPageCount = 100L;
        lPageOffset = 0L;
        // 친구 최신 데이터를 갱신한다.
        while (true)
        {
            GameDBBucket friendDatabucket = BaseManager<GameDatabaseManager>.Instance.GetFriendAll(lPageOffset, lPageCount);
            if (friendDatabucket == null)
                yield break;
            yield return friendDatabucket;
            eDBErrorCode errorCode;
            friendDatabucket.TryGetError(out errorCode);
            if (errorCode != eDBErrorCode.Success)
                break;

            int nCount = friendDatabucket.GetValueCount();
            for (int i = 0; i < nCount; ++i)
            {
                string sData = string.Empty;

                // The return value is ignored here; an unreadable entry is filtered out by the
                // null check on the parsed record.
                friendDatabucket.TryGetValue(i, out sData);
                FriendInstanceData friendData = FriendInstanceData.ParseToInstance(sData);
                if (friendData == null)
                    continue;

                // The record's owner nickname picks the manager, so records for unknown owners are
                // never kept.
                FriendInstanceManager getFriendManager = GetGameFriendManager(friendData.OWNER_NICK_NAME);
                if (getFriendManager == null)
                {
                    continue;
                }
                getFriendManager.AddFriendData(friendData);
                // 데이터셋팅후에는
                // 모든 암호화 저장데이터는 false로 변경해준다.
                friendData.FreshData = false;

            }
            // offset 을 pageCount 만큼 올려준다
            lPageOffset += lPageCount;
            // json데이터 초기화
            friendDatabucket.ClearValue();
        }
        // This runs only after both passes have ended on an error break.
        foreach (KeyValuePair<string, FriendInstanceManager> kvp in m_dicGameFriendManager)
        {
            FriendInstanceManager friendManager = kvp.Value;
            if (friendManager.TimeCheck() == true)
                _AddModifierManager(friendManager);
        }

        // 랜덤하게 최대 100명 리스트만
        if (m_listNickName.Count > 500)
        {
            // Runs only when more than 500 nicknames are loaded. It draws random indexes and, on a
            // repeated name, lowers the counter so that the draw is redone. For 600 names, 100
            // distinct names remain, in random order.
            const int FRIEND_MAX_LOAD_COUNT = 100;
            List<string> randomFriendList = new List<string>();
            for (int randomCount = FRIEND_MAX_LOAD_COUNT, count = 0; count < randomCount; ++count)
            {
                int index = Random.Range(0, m_listNickName.Count);
                string nickname = m_listNickName[index];
                if (randomFriendList.Contains(nickname))
                {
                    --count;
                    continue;
                }

                randomFriendList.Add(m_listNickName[index]);
            }

            // The list is refilled in place, so any holder of the same list object sees the
            // sample.
            m_listNickName.Clear();
            m_listNickName.AddRange(randomFriendList);
        }
        READY = true;
    }

    /// <summary>
    /// Queues a write for every fresh record and clears its flag, so each change is written once.
    /// It then queues the pending key deletions and marks them delivered. Finally it either deletes
    /// the manager record or rewrites it if it changed.
    /// </summary>
    protected override void _Save(FriendInstanceManager saveManager)
    {
        // 기본 자료형 설정
        foreach (KeyValuePair<string, FriendInstanceData> kvp in saveManager.DIC_FRIEND_INSTANCE_DATA)
        {
            FriendInstanceData friendData = kvp.Value;
            // Null records and records without FreshData are not written.
            if (friendData == null || false == friendData.FreshData)
                continue;
            BaseManager<GameDatabaseManager>.Instance.SetData(GameDatabaseManager.CommunityDBIndex,
                                                              eCommunityBucketType.GameFriend,
                                                              friendData.OWNER_NICK_NAME,
                                                              friendData, eRedisStoreType.String,
                                                              m_stringBuilder);

            friendData.FreshData = false;
        }
        // The delete keys are copied before CompleteDBDelivery runs.
        string[] sDeleteKeyArray = saveManager.DBDeleteDataToArray().ToArray();
        for (int i = 0; i < sDeleteKeyArray.Length; ++i)
        {
            BaseManager<GameDatabaseManager>.Instance.DeleteData(GameDatabaseManager.CommunityDBIndex,
                                                                 eCommunityBucketType.GameFriend,
                                                                 saveManager.OWNER_NICK_NAME,
                                                                 sDeleteKeyArray[i], eRedisStoreType.String,
                                                                 m_stringBuilder);

        }
        saveManager.CompleteDBDelivery();

        // 매니저 데이터 저장
        if (saveManager.DELETE_MANAGER)
        {
            // A manager marked for deletion is removed even if CHANGE_DATA is also set, because
            // this branch is checked first.
            BaseManager<GameDatabaseManager>.Instance.DeleteData(GameDatabaseManager.CommunityDBIndex,
                                                                 eInstanceManagerType.GAME_FRIEND,
                                                                 string.Empty,
                                                                 saveManager.OWNER_NICK_NAME, eRedisStoreType.String,
                                                                 m_stringBuilder);

        }
        else if (saveManager.CHANGE_DATA)
        {
            // The whole manager is serialized and stored again as a single string value.
            JSONObject saveJson = saveManager.ToOriginalDictionary();
            BaseManager<GameDatabaseManager>.Instance.SetManager(GameDatabaseManager.CommunityDBIndex,
                                                                 saveManager.OWNER_NICK_NAME,
                                                                 eInstanceManagerType.GAME_FRIEND,
                                                                 saveJson, eRedisStoreType.String,
                                                                 m_stringBuilder);


            saveManager.CHANGE_DATA = false;
        }
    }
    protected override void _Flush()
    {
        // The buffer is read and reset in one step, so queued commands are not sent twice. An
        // empty buffer sends no request.
        string sendString = m_stringBuilder.ToString(); m_stringBuilder.Length = 0;
        if (false == string.IsNullOrEmpty(sendString))
            BaseManager<GameDatabaseManager>.Instance.SendBulkData(sendString, GameDatabaseManager.CommunityDBIndex);

    }

    #endregion //BASEMANAGER
}
