    /*
     * Keeps per-key world boss ranking lists in memory and builds outgoing ranking-server
     * requests. The Send* methods pack their arguments in order into a JSON array body and pass it
     * to RankingServerMessage. The Recv* methods handle server replies: a season-init message
     * clears a key's list and sets StopRequest, and a refresh message rebuilds the list for the
     * payload's KEY from RANK_LIST and sorts it. GetHighRankerList hands out the stored lists
     * themselves, so later refreshes and clears show through them. WorldBossRankingClientProcess
     * scans a reply's top-level keys and returns false as soon as a Result fails.
     */
    #region namespace

    using System;
    using System.Collections.Generic;
    using SimpleJSON;
    using UnityEngine;

    #endregion namespace

    public class WorldBossRanking : BaseManager<WorldBossRanking>
    {
        #region Private field

        /// <summary>
        /// Keyed by world boss key string. Once created, a list stays in the map and is only
        /// cleared or refilled, never replaced or removed.
        /// </summary>
        private Dictionary<string, List<WorldBossInstance>> m_dicWorldBossRankingList =
            new Dictionary<string, List<WorldBossInstance>>();

        #endregion Private field

        #region Public property

        /// <summary>
        /// Set only by RecvWorldBossSeasonInit, from the server's WorldBossInitProcess flag.
        /// </summary>
        public bool StopRequest { get; private set; }

        #endregion Public property

        #region Public method

        /// <summary>
        /// SERVER_MODE is read once here. Outside server mode, RankingServerMessageProcess is
        /// pointed at the VirtualWorldBossRankingManager singleton, so the flag must already hold
        /// its final value when this Init runs.
        /// </summary>
        public override void Init()
        {
            if (!HavanaGlobal.SERVER_MODE)
            {
                RankingServerMessageProcess.WorldBossRankingManager = BaseManager<VirtualWorldBossRankingManager>.Instance;
            }
        }

        /// <summary>
        /// Creates and registers an empty list only for a key not yet present. An existing key
        /// returns null rather than the stored list, as does an empty key, so callers cannot use
        /// this as get-or-create.
        /// </summary>
        public List<WorldBossInstance> AddNewWorldBossRankingList(string worldBossKey)
        {
            if (string.IsNullOrEmpty(worldBossKey))
            {
                return null;
            }

            bool result = false;
            List<WorldBossInstance> list = null;
            result = m_dicWorldBossRankingList.TryGetValue(worldBossKey, out list);

            // 기존에 있으면 추가하지 않음
            if (result)
            {
                return null;
            }

            list = new List<WorldBossInstance>();
            m_dicWorldBossRankingList.Add(worldBossKey, list);

            return list;
        }

        /// <summary>
        /// Copies the given items into the stored list, creating it if needed, instead of keeping
        /// the caller's list. References already handed out see the new contents, and later changes
        /// to the argument do not carry over.
        /// </summary>
        public bool AddWorldBossRankingList(string worldBossKey, List<WorldBossInstance> list)
        {
            if (string.IsNullOrEmpty(worldBossKey) || null == list)
            {
                return false;
            }

            bool result = false;
            List<WorldBossInstance> rankList = null;
            result = m_dicWorldBossRankingList.TryGetValue(worldBossKey, out rankList);

            if (!result)
            {
                rankList = new List<WorldBossInstance>();
                m_dicWorldBossRankingList.Add(worldBossKey, rankList);
            }

            rankList.Clear();
            rankList.AddRange(list);

            return true;
        }

        /// <summary>
        /// Appends to the end without sorting or checking for duplicates; lists are sorted only in
        /// RecvRefreshWorldBossRankingList.
        /// </summary>
        public bool AddWorldInstanceToRankList(string worldBossKey, WorldBossInstance worldBossInstance)
        {
            if (string.IsNullOrEmpty(worldBossKey) || null == worldBossInstance)
            {
                return false;
            }

            bool result = false;
            List<WorldBossInstance> rankList = null;
            result = m_dicWorldBossRankingList.TryGetValue(worldBossKey, out rankList);

            if (!result)
            {
                rankList = new List<WorldBossInstance>();
                m_dicWorldBossRankingList.Add(worldBossKey, rankList);
            }

            rankList.Add(worldBossInstance);

            return true;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, or null for an empty or unknown key.
        /// </summary>
        public List<WorldBossInstance> GetHighRankerList(string worldBossKey)
        {
            if (string.IsNullOrEmpty(worldBossKey))
            {
                return null;
            }

            bool result = false;
            List<WorldBossInstance> list = null;
            result = m_dicWorldBossRankingList.TryGetValue(worldBossKey, out list);

            if (!result)
            {
                return null;
            }

            return list;
        }

        /// <summary>
        /// Empties the list but keeps its entry, so GetHighRankerList afterwards returns an empty
        /// list instead of null.
        /// </summary>
        public void ClearHighRankerList(string worldBossKey)
        {
            if (string.IsNullOrEmpty(worldBossKey))
            {
                return;
            }

            List<WorldBossInstance> nameList = null;
            bool result = m_dicWorldBossRankingList.TryGetValue(worldBossKey, out nameList);

            if (!result)
            {
                return;
            }

            nameList.Clear();
        }

        /// <summary>
        /// ToArray gives a snapshot that later refreshes do not change; returns null for an empty
        /// or unknown key.
        /// </summary>
        public WorldBossInstance[] GetHighRankerArray(string worldBossKey)
        {
            if (string.IsNullOrEmpty(worldBossKey))
            {
                return null;
            }

            bool result = false;
            List<WorldBossInstance> nameList = null;
            result = m_dicWorldBossRankingList.TryGetValue(worldBossKey, out nameList);

            if (!result)
            {
                return null;
            }

            return nameList.ToArray();
        }

        /// <summary>
        /// MiniJSON serializes args into a JSON array in argument order; with no args the body is
        /// the empty string. The requester and callback go to RankingServerMessage unchanged, and
        /// its bool result is returned.
        /// </summary>
        public bool SendRankingMessage(string requester, eRankingMessageType messageType, Action callbackMethod, params object[] args)
        {
            string dataBodyString = string.Empty;

            if (null != args && 0 < args.Length)
            {
                dataBodyString = MiniJSON.Json.Serialize(args);
            }

            return RankingServerMessage.Instance.SendRankingMessage(requester, messageType, dataBodyString, callbackMethod);
        }

        /// <summary>
        /// An empty userUUID returns false without sending. Otherwise the UUID is both the
        /// requester and the first body element, followed by nickname, grade, episode and guild
        /// name.
        /// </summary>
        public bool SendGetInstance(string userUUID, string nickName, int seasonGrade, int episodeID, string guildName, Action callbackMethod = null)
        {
            if (string.IsNullOrEmpty(userUUID))
            {
                return false;
            }

            return SendRankingMessage(userUUID, eRankingMessageType.WorldBossGetInstanceByUserUUID, callbackMethod, userUUID, nickName, seasonGrade, episodeID, guildName);
        }

        /// <summary>
        /// Body order is instance UUID, user UUID, nickname, guild, top clear wave, top damage
        /// ratio, grade, episode and remaining boss HP.
        /// </summary>
        public bool SendUpdateInstance(string userUUID, WorldBossInstance worldBossInstance, Action callbackMethod = null)
        {
            if (string.IsNullOrEmpty(userUUID) || null == worldBossInstance)
            {
                return false;
            }

            return SendRankingMessage(userUUID, eRankingMessageType.WorldBossUpdateInstance, callbackMethod, worldBossInstance.UUID,
                                                                                                worldBossInstance.User_UUID,
                                                                                                worldBossInstance.UserNickName,
                                                                                                worldBossInstance.GuildName,
                                                                                                worldBossInstance.TopClearWave,
                                                                                                worldBossInstance.TopDamageRatio,
                                                                                                worldBossInstance.SeasonGrade,
                                                                                                worldBossInstance.WorldBossEpisode,
                                                                                                worldBossInstance.RemainBossHP);
        }

        /// <summary>
        /// Only the instance UUID goes into the body.
        /// </summary>
        public bool SendSeasonReward(string userUUID, WorldBossInstance worldBossInstance, Action callbackMethod = null)
        {
            if (string.IsNullOrEmpty(userUUID) || null == worldBossInstance)
            {
                return false;
            }

            return SendRankingMessage(userUUID, eRankingMessageType.WorldBossSeasonReward, callbackMethod, worldBossInstance.UUID);
        }

        /// <summary>
        /// The body is grade then episode, in that order.
        /// </summary>
        public bool SendGetRanking(string userUUID, int nSeasonGrade, int nBossEpisode, Action callbackMethod = null)
        {
            if (string.IsNullOrEmpty(userUUID))
            {
                return false;
            }

            return SendRankingMessage(userUUID, eRankingMessageType.worldBossGetRanking, callbackMethod, nSeasonGrade, nBossEpisode);
        }

        public void RecvWorldBossSeasonInfo(JSONObject dicMessage)
        {
            if (null == dicMessage)
            {
                return;
            }

            int nWorldBossCurrentStageGrade = JSONDataStruct.GetDataInt(dicMessage, eRankingMessageBody.WorldBossCurrentStageGrade.ToString());
            int nWorldBossPreviousStageGrade = JSONDataStruct.GetDataInt(dicMessage, eRankingMessageBody.WorldBossPreviousStageGrade.ToString());
            long nWorldBossSeasonRemainingTime = JSONDataStruct.GetDataLong(dicMessage, eRankingMessageBody.WorldBossSeasonRemainingTimeTicks.ToString());

            int worldBossSeasonIndex = JSONDataStruct.GetDataInt(dicMessage, eRankingMessageBody.WorldBossSeasonIndex.ToString());
        }

        /// <summary>
        /// StopRequest is overwritten from the message on every call. The list for the payload's
        /// KEY is then cleared, which does nothing when KEY is missing or unknown.
        /// </summary>
        public void RecvWorldBossSeasonInit(JSONObject dicMessage)
        {
            if (null == dicMessage)
            {
                return;
            }

            StopRequest = JSONDataStruct.GetDataBool(dicMessage, eRankingMessageBody.WorldBossInitProcess.ToString());
           
            string worldBossKey = JSONDataStruct.GetDataString(dicMessage, "KEY");
            ClearHighRankerList(worldBossKey);
        }

        /// <summary>
        /// Expects the reply's WorldBossInstanceList field to be an object holding KEY and
        /// RANK_LIST. The list for KEY is fetched or created and emptied first, so a missing
        /// RANK_LIST leaves it empty rather than stale.
        /// </summary>
        public void RecvRefreshWorldBossRankingList(JSONObject dicMessage)
        {
            if (null == dicMessage)
            {
                return;
            }

            JSONObject receivedRankList = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, eRankingMessageBody.WorldBossInstanceList.ToString());
            if (null == receivedRankList)
            {
                return;
            }

            string worldBossKey = JSONDataStruct.GetDataString(receivedRankList, "KEY");

            if (string.IsNullOrEmpty(worldBossKey))
            {
                return;
            }

            List<WorldBossInstance> list = GetHighRankerList(worldBossKey);
            if (null == list)
            {
                list = AddNewWorldBossRankingList(worldBossKey);
            }

            list.Clear();  // 새로 갱신해줌.

            JSONArray serializedRankList = JSONDataStruct.GetDataObject<JSONArray>(receivedRankList, "RANK_LIST");
            if (null == serializedRankList || string.IsNullOrEmpty(worldBossKey))
            {
                return;
            }

            // Entries that are not objects, fail to parse or parse as empty are skipped. Server
            // mode also refreshes the represent info for each kept nickname.
            for (int i = 0; i < serializedRankList.Count; ++i)
            {
                JSONObject receivedJSON = serializedRankList[i] as JSONObject;
                if (null == receivedJSON)
                {
                    continue;
                }

                var receivedData = WorldBossInstance.ParseToInstance(receivedJSON);
                if (receivedData != null && receivedData.IsEmpty == false)
                {
                    list.Add(receivedData);
                    if (HavanaGlobal.SERVER_MODE)
                    {
                        ServerInterfaces.RepresentInfoManager.RefreshRepresentInfo(receivedData.UserNickName);
                    }
                }
            }

            // Sorting after all adds puts the list in WorldBossInstance.CompareRanking order,
            // whatever order the server sent.
            list.Sort(WorldBossInstance.CompareRanking);
        }

        #endregion Public method
    }

    #region Extensions 'WorldBossRankingClientProcess'

    /// <summary>
    /// Dispatches a ranking reply by its top-level keys. Keys that are not eRankingMessageBody
    /// names, or that parse to None, are ignored.
    /// </summary>
    public static class WorldBossRankingClientProcess
    {
        #region Public static method

        /// <summary>
        /// Keys are visited in the object's order, and a failing Result returns false at once: keys
        /// after it are not processed, while keys before it already were. Returns true for an empty
        /// object and whenever no Result fails; the two payload handlers' return values do not
        /// affect it.
        /// </summary>
        public static bool Process(eRankingMessageType messageType, JSONObject dicMessage)
        {
            if (null == dicMessage)
            {
                return false;
            }

            foreach (var keyPair in dicMessage)
            {
                if (string.IsNullOrEmpty(keyPair.Key))
                {
                    continue;
                }

                eRankingMessageBody eMessageBody = eRankingMessageBody.None;
                try
                {
                    eMessageBody = (eRankingMessageBody)Enum.Parse(typeof(eRankingMessageBody), keyPair.Key);
                    if (eMessageBody == eRankingMessageBody.None)
                    {
                        // Key로 사용되는 문자열이 아님.
                        continue;
                    }
                }
                catch (Exception)
                {
                    continue;
                }

                switch (eMessageBody)
                {
                    case eRankingMessageBody.Result:
                        eRankingMessageResult result;
                        if (false == _Result(messageType, keyPair.Value, out result))
                        {
                            return false;
                        }

                        break;

                    case eRankingMessageBody.WorldBossInstance:
                        _WorldBossInstance(messageType, keyPair.Value);
                        break;

                    case eRankingMessageBody.WorldBossInstanceList:
                        _WorldBossInstanceList(messageType, keyPair.Value);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Converts the Result string to eRankingMessageResult; a null node or empty string fails.
        /// A non-success result passes only for WorldBossGetInstance and WorldBossUpdateInstance.
        /// It fails for every other type, including WorldBossGetInstanceByUserUUID, which
        /// SendGetInstance uses.
        /// </summary>
        private static bool _Result(eRankingMessageType messageType, JSONNode dataObj, out eRankingMessageResult result)
        {
            result = eRankingMessageResult.None;
            if (null == dataObj)
            {
                return false;
            }

            string strResult = (string)dataObj;
            if (string.IsNullOrEmpty(strResult))
            {
                return false;
            }

            result = (eRankingMessageResult)Enum.Parse(typeof(eRankingMessageResult), strResult);
            if (eRankingMessageResult.Success != result)
            {
                if (messageType == eRankingMessageType.WorldBossGetInstance ||
                    messageType == eRankingMessageType.WorldBossUpdateInstance)
                {
                    // Instance 요청에 대한 실패는 아직 월드보스 참여를 안했다는 결과이므로 넘어감.
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the payload is not a JSON object or WorldBossInstance.ParseToInstance
        /// yields null, and true otherwise.
        /// </summary>
        private static bool _WorldBossInstance(eRankingMessageType messageType, JSONNode dataObj)
        {
            if (null == dataObj)
            {
                return false;
            }

            JSONObject serializedInstance = dataObj as JSONObject;
            if (null == serializedInstance)
            {
                return false;
            }

            var deserializedInstance = WorldBossInstance.ParseToInstance(serializedInstance);
            if (null == deserializedInstance)
            {
                return false;
            }

            return true;
        }

        private static bool _WorldBossInstanceList(eRankingMessageType messageType, JSONNode dataObj)
        {
            return true;
        }

        #endregion Public static method
    }

    #endregion Extensions 'WorldBossRankingClientProcess'
