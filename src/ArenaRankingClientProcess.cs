/*
 * Applies a server ranking reply to an ArenaInstanceManager. Process walks each key of the message
 * object, parses the key as an eRankingMessageBody name, and hands its value to the matching
 * private handler, which parses the JSON and writes into the manager. Entries are handled in the
 * object's iteration order. Anything before a failing Result entry has already been applied when
 * Process returns false. Apart from Result, a handler's return value does not change the outcome,
 * and a reply with no Result key still returns true.
 */
using System;
using SimpleJSON;

public static class ArenaRankingClientProcess
{
    // MessageType을 토대로 루틴 파싱.
    public static bool Process(eRankingMessageType messageType, JSONObject dicMessage, ArenaInstanceManager arenaInstanceManager)
    {
        // A missing message counts as failure before any entry is looked at.
        if (null == dicMessage)
        {
            return false;
        }

        // Returned once every entry has been walked; only a failing Result entry leaves the loop
        // early with false.
        bool bCompleteProcessResult = true;

        foreach (var messageContent in dicMessage)
        {
            if (string.IsNullOrEmpty(messageContent.Key))
            {
                continue;
            }

            eRankingMessageBody msgBody = eRankingMessageBody.None;
            try
            {
                // Enum.Parse matches member names case-sensitively and also accepts numeric text.
                // An unknown name throws and the catch below skips the entry, and an explicit None
                // is skipped the same way.
                msgBody = (eRankingMessageBody)Enum.Parse(typeof(eRankingMessageBody), messageContent.Key);
                if (eRankingMessageBody.None == msgBody)
                {
                    continue;
                }
            }
            catch (Exception)
            {
                continue;
            }

            // Parsed body types without a case here fall through the switch and are ignored.
            switch (msgBody)
            {
                case eRankingMessageBody.Result:
                    {
                        eRankingMessageResult result;
                        // A false result also covers a null manager or an empty value, in which
                        // case result stays None.
                        if (_Result(messageType, messageContent.Value, arenaInstanceManager, out result) == false)
                        {
                            // 결과 Error 의 경우 Success 외의 경우는 모두 포함한다.
                            if (result != eRankingMessageResult.Success)
                            {
                                string strError = messageType.ToString() + "'s Result : " + messageContent.Value.ToString();
                                if (arenaInstanceManager != null)
                                {
                                    strError += ", ArenaUUID : " + arenaInstanceManager.ArenaUUID;
                                }
                            }

                            // Stops at once, so keys later in the object are not processed.
                            return false;
                        }
                    }
                    break;

                case eRankingMessageBody.ArenaInstance:
                    {
                        // The handler's return value is not checked, so its failure does not stop
                        // the loop; the same holds for every case below.
                        _ArenaInstance(messageType, messageContent.Value, arenaInstanceManager);                        
                    }
                    break;

                case eRankingMessageBody.ArenaEnemyList:
                    {
                        _ArenaEnemyList(messageType, messageContent.Value, arenaInstanceManager);                        
                    }
                    break;

                case eRankingMessageBody.ArenaEnemyListInitTime:
                    {
                        _ArenaEnemyListInitTime(messageType, messageContent.Value, arenaInstanceManager);
                    }
                    break;

                case eRankingMessageBody.ArenaTeamSimpleInfo:
                    {
                        _ArenaTeamSimpleInfo(messageType, messageContent.Value, arenaInstanceManager);                        
                    }
                    break;

                case eRankingMessageBody.ArenaTeamDetailInfo:
                    {
                        _ArenaTeamDetailInfo(messageType, messageContent.Value, arenaInstanceManager);                        
                    }
                    break;

                case eRankingMessageBody.ArenaHistoryList:
                    {
                        _ArenaHistoryList(messageType, messageContent.Value, arenaInstanceManager);
                    }
                    break;
            }
        }

        return bCompleteProcessResult;
    }

    /// <summary>
    /// Reads the node through SimpleJSON's string conversion and parses it as an
    /// eRankingMessageResult name; only Success yields true. An unrecognised name makes Enum.Parse
    /// throw, and Process has no catch around this call.
    /// </summary>
    private static bool _Result(eRankingMessageType messageType, JSONNode dataObj, ArenaInstanceManager arenaInstanceManager, out eRankingMessageResult result)
    {
        result = eRankingMessageResult.None;
        if (null == dataObj || arenaInstanceManager == null)
        {
            return false;
        }

        string strDataResult = dataObj;
        if (string.IsNullOrEmpty(strDataResult))
        {
            return false;
        }

        result = (eRankingMessageResult)Enum.Parse(typeof(eRankingMessageResult), strDataResult);
        if (result != eRankingMessageResult.Success)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Parses the value as a full arena instance and copies it into the manager's ArenaData; a
    /// parse that yields null or an instance reporting IsEmpty leaves ArenaData untouched.
    /// CHANGE_DATA is only set here, never cleared, and only when ArenaData reports IsModifier
    /// after the copy.
    /// </summary>
    private static bool _ArenaInstance(eRankingMessageType messageType, JSONNode dataObj, ArenaInstanceManager arenaInstanceManager)
    {
        if (null == dataObj || arenaInstanceManager == null)
        {
           return false;
        }

        JSONObject dicElemnt = dataObj as JSONObject;
        if (null == dicElemnt)
        {
            return false;
        }
            
        ArenaInstance tempArenaInstance = ArenaInstance.ParseToInstance(dicElemnt);
        if (tempArenaInstance == null || tempArenaInstance.IsEmpty)
        {
            return false;
        }

        tempArenaInstance.CopyTo(arenaInstanceManager.ArenaData, true);
        if (arenaInstanceManager.ArenaData.IsModifier())
        {
            arenaInstanceManager.CHANGE_DATA = true;
        }

        return true;
    }

    private static bool _ArenaEnemyList(eRankingMessageType messageType, JSONNode dataObj, ArenaInstanceManager arenaInstanceManager)
    {
        if (null == dataObj || arenaInstanceManager == null)
        {
            return false;
        }

        JSONObject dicElemnt = dataObj as JSONObject;
        if (null == dicElemnt)
        {
            return false;
        }

        // When Clear is true the stored enemies are dropped before the new list is added;
        // otherwise each parsed team goes to AddArenaEnemyInfo on top of what is stored.
        bool bClear = JSONDataStruct.GetDataBool(dicElemnt, "Clear");

        JSONArray arrEnemyData = JSONDataStruct.GetDataObject<JSONArray>(dicElemnt, "EnemyList");
        // A missing or empty EnemyList returns before the clear step, so a reply with Clear true
        // but no enemies keeps the old entries.
        if (null == arrEnemyData || 0 == arrEnemyData.Count)
        {
            return false;
        }

        if (bClear)
        {
            arenaInstanceManager.ClearEnemyInfoDic();
        }

        for (int index = 0; index < arrEnemyData.Count; ++index)
        {
            // Array elements that are not objects are skipped; each object is parsed in its simple
            // form.
            JSONObject enemyData = arrEnemyData[index] as JSONObject;
            if (null == enemyData)
            {
                continue;
            }

            ArenaTeamInstance tempArenaTeam = ArenaTeamInstance.ParseToInstanceSimple(enemyData);
            arenaInstanceManager.AddArenaEnemyInfo(tempArenaTeam);
        }

        return true;
    }

    private static bool _ArenaEnemyListInitTime(eRankingMessageType messageType, JSONNode dataObj, ArenaInstanceManager arenaInstanceManager)
    {
        if (null == dataObj || arenaInstanceManager == null)
        {
            return false;
        }

        long nInitTime = dataObj.AsLong;
        arenaInstanceManager.EnemyListInitTime = nInitTime;

        return true;
    }

    private static bool _ArenaTeamSimpleInfo(eRankingMessageType messageType, JSONNode dataObj, ArenaInstanceManager arenaInstanceManager)
    {
        if (null == dataObj || arenaInstanceManager == null)
        {
            return false;
        }

        JSONObject dicElemnt = dataObj as JSONObject;
        // The assignment happens before the null test, so a failed parse replaces any earlier
        // ReceivedTeamSimpleInfo with null.
        if ((arenaInstanceManager.ReceivedTeamSimpleInfo = ArenaTeamInstance.ParseToInstanceSimple(dicElemnt)) == null)
        {
            return false;
        }

        return false;
    }

    private static bool _ArenaTeamDetailInfo(eRankingMessageType messageType, JSONNode dataObj, ArenaInstanceManager arenaInstanceManager)
    {
        if (null == dataObj || arenaInstanceManager == null)
        {
            return false;
        }

        JSONObject dicElemnt = dataObj as JSONObject;
        ArenaTeamInstance tempArenaTeam = ArenaTeamInstance.ParseToInstance(dicElemnt);
        if (tempArenaTeam == null)
        {
            return false;
        }

        // The detailed team becomes the battle target, and SetBattleTarget's answer is passed back
        // to Process.
        return arenaInstanceManager.SetBattleTarget(tempArenaTeam);
    }

    private static bool _ArenaHistoryList(eRankingMessageType messageType, JSONNode dataObj, ArenaInstanceManager arenaInstanceManager)
    {
        if (null == dataObj || arenaInstanceManager == null)
        {
            return false;
        }

        // History is cleared before parsing, so if the third of five entries fails to parse, the
        // list keeps only the first two and the method returns false.
        arenaInstanceManager.ClearHistoryInfoList();

        JSONArray arrHistoryDatas = dataObj as JSONArray;
        for (int index = 0; index < arrHistoryDatas.Count; ++index)
        {
            JSONObject historyData = arrHistoryDatas[index] as JSONObject;
            ArenaHistoryInstance newHistoryInstance = ArenaHistoryInstance.ParseToInstance(historyData);
            if (newHistoryInstance == null)
            {
                return false;
            }

            arenaInstanceManager.AddArenaHistoryInstance(newHistoryInstance);
        }

        return true;
    }
}
