/*
 * Answers arena and world-boss requests locally, in place of a remote server. Each handler checks
 * the client request stored in m_DataSet, asks the arena or world-boss instance manager to do the
 * work, and passes it a completion callback. Immediate failures are answered inside the handler
 * through the shared DicBody. Success replies are built in the callbacks, often in coroutines that
 * wait for m_BodyMaker to fill list sections before m_TcpPublicHandler is invoked. Completion
 * paths end by resetting the packet sequence, recording the message type and saving the database.
 * A battle end is accepted only after a successful start has set m_bArenaStart.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SimpleJSON;
using Debug = UnityEngine.Debug;


//==================================================================================================
/// <summary>
/// 가상 서버 매니저
/// PC에서 모바일 게임을 수행하기 위해 클라이언트 로직으로 서버 로직을 대체함
/// </summary>
public partial class VirtualServerManager : MonoBehaviour
{
    //==============================================================================================
    // 아레나. 전투 상대 목록 변경 로직
    //==============================================================================================
    void _CreateArenaDataComplete()
    {
        // DicBody is a field shared by many handlers, so it is cleared first to keep keys from an
        // earlier reply out of this one.
        DicBody.Clear();
        // An empty arena record ends the request here with ARENA_CREATE_FAILED. ChangeEnemyList is
        // started only when the record holds data.
        if (DATA_BASE.Arena_Instance_Manager.ArenaData.IsEmpty)
        {
            // 새로 생성되지 않음.
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_CREATE_FAILED);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.ARENA_ENEMY_LIST_CHANGE, DicBody);

            // Unlike the handlers' early replies, both failure paths here finish the request
            // fully, just as the success coroutine does: the sequence is reset, the message type
            // recorded and the database saved.
            m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
            m_DataBase.CurrentProcessMessageType = eTCP_MessageType.ARENA_ENEMY_LIST_CHANGE;
            m_DataBase.Save();
            return;
        }
        else
        {
            // 적 목록을 바꿈
            System.Action ChangeEnemyComplete = _ArenaChangeEnemyListComplete;
            // A false return means the change could not be started and is answered with a system
            // error. On true nothing is sent here, and the reply comes from
            // _ArenaChangeEnemyListComplete.
            if (DATA_BASE.Arena_Instance_Manager.ChangeEnemyList(ChangeEnemyComplete) == false)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_SYSTEM_ERROR);
                m_TcpPublicHandler.Invoke(eTCP_MessageType.ARENA_ENEMY_LIST_CHANGE, DicBody);

                m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
                m_DataBase.CurrentProcessMessageType = eTCP_MessageType.ARENA_ENEMY_LIST_CHANGE;
                m_DataBase.Save();
                return;
            }
        }
    }

    /// <summary>
    /// Builds the success reply for an enemy-list change. The body is a local object, not DicBody,
    /// so another handler clearing the shared field while this coroutine waits at its yield cannot
    /// empty it.
    /// </summary>
    IEnumerator _ArenaChangeEnemyListCompleteCoroutine()
    {
        JSONObject body = JSONDataStruct.MakeDictionary();
        m_BodyMaker.SetPacketResult(body, ePacketResult.PACKET_RESULT_SUCCESSED);

        // The client's use-cost flag decides whether the reset item is charged at all. When it is
        // false the list changes without any item step.
        bool bUseCost = (bool)(m_DataSet.GetPacketData(eTCP_MessageType.ARENA_ENEMY_LIST_CHANGE, ePacket_BodyType_Client.ARENA_ENEMY_LIST_USE_COST) as JSONBool);
        if (bUseCost == true) // 비용을 소모함 (골드, SP 무료 체크)
        {
            // 비용 처리 진행
            if (BaseManager<ArenaTemplateManager>.Instance.ArenaSettingData.ENEMY_LIST_RESET_ITEM_COUNT > 0)
            {
                _DecreaseItemCount(BaseManager<ArenaTemplateManager>.Instance.ArenaSettingData.ENEMY_LIST_RESET_ITEM,
                    BaseManager<ArenaTemplateManager>.Instance.ArenaSettingData.ENEMY_LIST_RESET_ITEM_COUNT,
                    SydeRex_Log_WriteCnRLog.eSubReason.S_CONTENTS,
                    SydeRex_Log_WriteCnRLog.GetS_CONTENTS_SubReason(BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate()));
                // The item-change flag is set only inside the charge branch, so a free change does
                // not mark items as changed.
                m_BodyMaker.SetChangeItem(body, true);
            }
        }

        m_BodyMaker.SetArenaInstance(body);
        m_BodyMaker.SetArenaEnemyListChangeRemainingTime(body);
        // A new arena player's defence towers and defence camp, made with his arena data (_ArenaChangeEnemyList).
        m_BodyMaker.SetChangeCharacter(body);
        m_BodyMaker.SetChangeCampData(body);

        // 시즌 변경 보상
        if (m_DataBase.Arena_Instance_Manager.UpdateSeasonReward())
        {
            m_BodyMaker.SetChangePostBox(body, true);
        }

        // Waiting here puts the enemy summary list into the body before it is sent. Invoking the
        // handler first would send the reply without it.
        yield return m_BodyMaker.SetArenaEnemySimpleInfoList(body, true);
        m_TcpPublicHandler.Invoke(eTCP_MessageType.ARENA_ENEMY_LIST_CHANGE, body);

        m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
        m_DataBase.CurrentProcessMessageType = eTCP_MessageType.ARENA_ENEMY_LIST_CHANGE;
        m_DataBase.Save();
    }

    /// <summary>
    /// Adapts the coroutine to the System.Action the arena manager takes. StartCoroutine runs the
    /// coroutine up to its first yield at once, and the rest resumes after the awaited body step
    /// ends.
    /// </summary>
    void _ArenaChangeEnemyListComplete()
    {
        StartCoroutine(_ArenaChangeEnemyListCompleteCoroutine());
    }

    //==============================================================================================
    // 아레나. 전투 상대 목록 갱신 (일반 갱신)
    //==============================================================================================
    bool _ArenaRefreshEnemyList(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // While the arena ranking reports StopRequest, this request is answered with
        // ARENA_RESET_TIME and the arena manager is not called.
        if (BaseManager<ArenaRanking>.Instance.StopRequest == true)
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_RESET_TIME);
            // Early replies in this handler return true and, unlike the completion coroutine,
            // neither reset the sequence nor save.
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // When CancelResultReceiveTimeLimit(true) returns true, the arena round is closed in the
        // round log as GiveUp before the refresh goes on. The same step opens the single-enemy
        // refresh, history, ranking and battle-start handlers.
        if(DATA_BASE.Arena_Instance_Manager.CancelResultReceiveTimeLimit(true) == true)
        {
            WriteRoundLog_End(BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate()
                , SydeRex_Log_WriteRoundLog.eResultTp.GiveUp);
        }

        // 갱신 처리 시작
        System.Action RefreshComplete = this._ArenaRefreshEnemyListComplete;
        // On a false return the system-error reply is sent under ARENA_ENEMY_LIST_REFRESH.
        // Otherwise _ArenaRefreshEnemyListComplete builds the success reply.
        if (DATA_BASE.Arena_Instance_Manager.RefreshEnemyList(false, RefreshComplete) == false)
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_SYSTEM_ERROR);
            m_TcpPublicHandler.Invoke(eTCP_MessageType.ARENA_ENEMY_LIST_REFRESH, DicBody);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Success reply for a full refresh. The arena instance and the remaining change time are
    /// written at once, then the coroutine waits for the enemy summary list before sending.
    /// </summary>
    IEnumerator _ArenaRefreshEnemyListCompleteCoroutine()
    {
        JSONObject body = JSONDataStruct.MakeDictionary();
        m_BodyMaker.SetPacketResult(body, ePacketResult.PACKET_RESULT_SUCCESSED);

        m_BodyMaker.SetArenaInstance(body);
        m_BodyMaker.SetArenaEnemyListChangeRemainingTime(body);
        yield return m_BodyMaker.SetArenaEnemySimpleInfoList(body, true);

        m_TcpPublicHandler.Invoke(eTCP_MessageType.ARENA_ENEMY_LIST_REFRESH, body);

        m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
        m_DataBase.CurrentProcessMessageType = eTCP_MessageType.ARENA_ENEMY_LIST_REFRESH;
        DATA_BASE.Save();
    }

    void _ArenaRefreshEnemyListComplete()
    {
        StartCoroutine(_ArenaRefreshEnemyListCompleteCoroutine());
    }

    //==============================================================================================
    // 아레나. 전투 상대 목록 갱신 (일부 상대 갱신)
    //==============================================================================================
    bool _ArenaRefreshEnemy(eTCP_MessageType messageType, JSONNode recvBody)
    {
        if (BaseManager<ArenaRanking>.Instance.StopRequest == true)
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_RESET_TIME);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        if (DATA_BASE.Arena_Instance_Manager.CancelResultReceiveTimeLimit(true) == true)
        {
            WriteRoundLog_End(BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate()
                , SydeRex_Log_WriteRoundLog.eResultTp.GiveUp);
        }

        // 갱신할 아레나 UUID 확인
        string refreshEnemyUUID = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        if (string.IsNullOrEmpty(refreshEnemyUUID) == true)
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_ARENA_UUID);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // 갱신 처리 시작
        System.Action RefreshComplete = this._ArenaRefreshEnemyComplete;
        // Only this one UUID is handed to the manager. A false return is a system error, and
        // success is answered by _ArenaRefreshEnemyComplete.
        if (DATA_BASE.Arena_Instance_Manager.GetEnemySimpleInfo(refreshEnemyUUID, RefreshComplete) == false)
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_SYSTEM_ERROR);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the arena info section is added, after SetArenaInfo finishes. Unlike the full refresh,
    /// no instance or remaining-time section is written.
    /// </summary>
    IEnumerator _Arena_RefreshEnemyCompleteCoroutine()
    {
        JSONObject body = JSONDataStruct.MakeDictionary();
        m_BodyMaker.SetPacketResult(body, ePacketResult.PACKET_RESULT_SUCCESSED);

        yield return m_BodyMaker.SetArenaInfo(body);
        m_TcpPublicHandler.Invoke(eTCP_MessageType.ARENA_ENEMY_REFRESH, body);

        m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
        m_DataBase.CurrentProcessMessageType = eTCP_MessageType.ARENA_ENEMY_REFRESH;
        DATA_BASE.Save();
    }

    void _ArenaRefreshEnemyComplete()
    {
        StartCoroutine(_Arena_RefreshEnemyCompleteCoroutine());
    }

    //==============================================================================================
    // 아레나 전투 기록 업데이트
    //==============================================================================================
    bool _ArenaHistoryUpdate(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // Same guard order as the refresh handlers: reset time first, then the GiveUp log for a
        // cancelled result, then the manager call with a completion callback.
        if (BaseManager<ArenaRanking>.Instance.StopRequest == true)
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_RESET_TIME);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        if (DATA_BASE.Arena_Instance_Manager.CancelResultReceiveTimeLimit(true) == true)
        {
            WriteRoundLog_End(BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate()
                , SydeRex_Log_WriteRoundLog.eResultTp.GiveUp);
        }

        // 갱신 처리 시작
        System.Action RefreshComplete = this._ArenaHistoryUpdateComplete;
        if (DATA_BASE.Arena_Instance_Manager.RefreshHistoryList(RefreshComplete) == false)
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_SYSTEM_ERROR);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        return false;
    }

    void _ArenaHistoryUpdateComplete()
    {
        StartCoroutine(_ArenaHistoryUpdateCompleteCoroutine());
    }

    /// <summary>
    /// History reply: the instance is written at once, then the coroutine waits for the history
    /// list before sending.
    /// </summary>
    IEnumerator _ArenaHistoryUpdateCompleteCoroutine()
    {
        JSONObject body = JSONDataStruct.MakeDictionary();
        m_BodyMaker.SetPacketResult(body, ePacketResult.PACKET_RESULT_SUCCESSED);

        m_BodyMaker.SetArenaInstance(body);

        yield return m_BodyMaker.SetArenaHistoryList(body);
        m_TcpPublicHandler.Invoke(eTCP_MessageType.ARENA_HISTORY_UPDATE, body);

        m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
        m_DataBase.CurrentProcessMessageType = eTCP_MessageType.ARENA_HISTORY_UPDATE;
        DATA_BASE.Save();
    }


    //==============================================================================================
    // 아레나 순위 책 업데이트
    //==============================================================================================
    bool _ArenaRankingUpdate(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // All work, including the reset-time guard, runs in the coroutine. This handler returns
        // false in every case, whatever the coroutine later sends.
        StartCoroutine(_ArenaRankingUpdateCoroutine(messageType));
        return false;
    }

    IEnumerator _ArenaRankingUpdateCoroutine(eTCP_MessageType messageType)
    {
        // The body is local rather than DicBody because the coroutine yields before sending.
        JSONObject body = JSONDataStruct.MakeDictionary();

        if (BaseManager<ArenaRanking>.Instance.StopRequest)
        {
            m_BodyMaker.SetPacketResult(body, ePacketResult.PACKET_RESULT_ARENA_RESET_TIME);
            m_TcpPublicHandler.Invoke(messageType, body);
            yield break;
        }

        if (DATA_BASE.Arena_Instance_Manager.CancelResultReceiveTimeLimit(true) == true)
        {
            WriteRoundLog_End(BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate()
                , SydeRex_Log_WriteRoundLog.eResultTp.GiveUp);
        }

        m_BodyMaker.SetPacketResult(body, ePacketResult.PACKET_RESULT_SUCCESSED);

        yield return m_BodyMaker.SetArenaRankingList(body);
        // The reset-time reply above goes out under the incoming messageType, while this success
        // reply uses ARENA_RANKING_UPDATE. The saved message type is again the incoming one.
        m_TcpPublicHandler.Invoke(eTCP_MessageType.ARENA_RANKING_UPDATE, body);

        m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
        m_DataBase.CurrentProcessMessageType = messageType;
        m_DataBase.Save();
    }


    //==============================================================================================
    // 아레나 시작
    //==============================================================================================
    bool _ArenaBattleStart(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // Every reply from this handler and from _ArenaBattleStartComplete carries the camp data
        // section, so the client receives the camp state whatever the outcome.
        DicBody.Clear();

        if (BaseManager<ArenaRanking>.Instance.StopRequest == true)
        {
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_ARENA_RESET_TIME);
            m_BodyMaker.SetChangeCampData(DicBody);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        if (DATA_BASE.Arena_Instance_Manager.CancelResultReceiveTimeLimit(true) == true)
        {
            WriteRoundLog_End(BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate()
                , SydeRex_Log_WriteRoundLog.eResultTp.GiveUp);
        }

        // 전투 대상 UUID
        string strBattleTarget = (string)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ARENA_BATTLE_TARGET) as JSONNode);
        if (string.IsNullOrEmpty(strBattleTarget) == true)
        {
            // 잘못된 대상 UUID
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_BATTLE_TARGET);
            m_BodyMaker.SetChangeCampData(DicBody);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // The attack team is taken from the arena-attack camp slot and registered before the
        // attack type is checked. An invalid type can therefore still follow a successful SetTeam.
        CampDataInfo campData = DATA_BASE.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_ARENA_ATTACK_TEAM, true);
        if (DATA_BASE.Arena_Instance_Manager.SetTeam(eArenaTeamType.ATTACK, campData) == false)
        {
            // 공격 팀 등록에 오류가 발생함
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_ATTACK_TEAM);
            m_BodyMaker.SetChangeCampData(DicBody);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // 전투 대상 정보 가져오기
        string StrAttackType = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
        if (string.IsNullOrEmpty(StrAttackType) == false)
        {
            // 공격 방식 파싱
            eArenaBattleAttackType attackType = eArenaBattleAttackType.NONE;
            try
            {
                // Enum.Parse throws on text that names no member and also accepts numeric text.
                // For example, "NONE" parses but is rejected below, while an unknown name throws
                // and is caught. Both end at the INVALID_ATTACK_TYPE reply.
                attackType = (eArenaBattleAttackType)System.Enum.Parse(typeof(eArenaBattleAttackType), StrAttackType);

                if (attackType != eArenaBattleAttackType.NONE)
                {
                    // The attack type is stored before the detail fetch is started.
                    // _ArenaBattleStartComplete then charges the cost and sends the reply, which
                    // is why false is returned here.
                    DATA_BASE.Arena_Instance_Manager.SetBattleAttackType(attackType);
                    DATA_BASE.Arena_Instance_Manager.GetEnemyDetailInfo(
                        strBattleTarget,
                        _ArenaBattleStartComplete);

                    return false;
                }
            }
            catch (Exception)
            {
                
            }
        }

        // Reached for empty text, for NONE or for a parse failure. The battle target is cleared
        // before the error reply.
        DATA_BASE.Arena_Instance_Manager.ClearBattleTarget();

        // 공격 타입 설정 오류
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_ATTACK_TYPE);
        m_BodyMaker.SetChangeCampData(DicBody);
        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }

    /// <summary>
    /// Continues the battle start once the enemy detail fetch calls back. Each failure clears the
    /// battle target, replies with camp data and finishes the request fully, just like the success
    /// path.
    /// </summary>
    void _ArenaBattleStartComplete()
    {
        DicBody.Clear();
        eTCP_MessageType messageType = eTCP_MessageType.ARENA_BATTLE_START;

        // A BattleTarget still null after the fetch is answered with INVALID_BATTLE_TARGET.
        if (DATA_BASE.Arena_Instance_Manager.BattleTarget == null)
        {
            DATA_BASE.Arena_Instance_Manager.ClearBattleTarget();

            // 전투 대상을 가져오지 못함
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_BATTLE_TARGET);
            m_BodyMaker.SetChangeCampData(DicBody);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
            m_DataBase.CurrentProcessMessageType = messageType;
            m_DataBase.Save();
            return;
        }

        StageBaseTemplateData StageTemplate = BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate();
        if(StageTemplate == null)
        {
            DATA_BASE.Arena_Instance_Manager.ClearBattleTarget();

            // 아레나 스테이지 정보를 찾을 수 없음
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_ARENA_STAGE);
            m_BodyMaker.SetChangeCampData(DicBody);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
            m_DataBase.CurrentProcessMessageType = messageType;
            m_DataBase.Save();
            return;
        }

        // A COST_TYPE of 0 skips the whole cost check and charge.
        if (StageTemplate.COST_TYPE != 0)
        {
            int nCount = m_DataBase.Item_Instance.GetItemCount(StageTemplate.COST_TYPE);
            // For example, a COST_COUNT of 5 with 3 held fails with the result SetResultByCostType
            // picks from the stage type. With 5 held the check passes and _DecreaseItemCount is
            // called with 5.
            if (nCount < StageTemplate.COST_COUNT)
            {
                DATA_BASE.Arena_Instance_Manager.ClearBattleTarget();

                ePacketResult packetResult = SetResultByCostType(StageTemplate.STAGE_TYPE);
                // 비용 부족함.
                m_BodyMaker.SetPacketResult(DicBody, packetResult);
                m_BodyMaker.SetChangeCampData(DicBody);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
                m_DataBase.CurrentProcessMessageType = messageType;
                m_DataBase.Save();
                return;
            }

            // A COST_COUNT of zero or less passes the check for any held count and charges
            // nothing.
            if (StageTemplate.COST_COUNT > 0)
            {
                _DecreaseItemCount(StageTemplate.COST_TYPE, StageTemplate.COST_COUNT);
            }
        }

        // The start time is taken only after the cost step has succeeded.
        m_stageStartTicks = DateTime.Now.Ticks;

        if (DATA_BASE.AccountInfo != null && !string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
        {
        }

        // 로그 기록
        if (HavanaGlobal.SERVER_MODE)
        {
            // In server mode the start is also written to the game log, with an empty string as
            // the last argument.
            ServerInterfaces.GameLogManager.AddArenaStart(DATA_BASE, StageTemplate, string.Empty);
        }

        // 미션 완료 체크
        DATA_BASE.Mission_Instance.ApplyStageJoin(DATA_BASE.User_Instance.SelectTreeIndex, 400, 1, 1, (int)StageTemplate.STAGE_TYPE, 1, DATA_BASE);
        //======================================================

        DATA_BASE.Arena_Instance_Manager.m_bArenaStart = true;

        // With m_bArenaStart now true, _ArenaBattleEnd will accept a result. The reply carries the
        // camp, item and mission change flags plus the target's detail.
        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
        m_BodyMaker.SetChangeCampData(DicBody);
        m_BodyMaker.SetChangeItem(DicBody, true);
        m_BodyMaker.SetChangeMission(DicBody, true);
        m_BodyMaker.SetArenaEnemyDetail(DicBody, DATA_BASE.Arena_Instance_Manager.BattleTarget);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
        m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
        m_DataBase.CurrentProcessMessageType = messageType;
        m_DataBase.Save();
    }


    //==============================================================================================
    // 아레나 종료
    //==============================================================================================
    bool _ArenaBattleEnd(eTCP_MessageType messageType, JSONNode recvBody)
    {
        // An end request is refused with INVALID_ARENA_STAGE unless a start has succeeded and the
        // flag has not yet been cleared.
        if (DATA_BASE.Arena_Instance_Manager.m_bArenaStart == false)
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_ARENA_STAGE);

            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        // 전투 대상 UUID
        string strBattleTarget = (string)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ARENA_BATTLE_TARGET) as JSONNode);
        eArenaBattleResult battleResult = eArenaBattleResult.NONE;

        if (string.IsNullOrEmpty(strBattleTarget) == true)
        {
            // 잘못된 대상 UUID
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_BATTLE_TARGET);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }
        else
        {
            // The UUID must pass IsValidBattleTarget. A failing one is answered as an invalid
            // battle result, not as an invalid target.
            if (DATA_BASE.Arena_Instance_Manager.IsValidBattleTarget(strBattleTarget) == false)
            {
                // 전투 기록이 잘못됨
                DicBody.Clear();
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_BATTLE_RESULT);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }

            // Null or unknown text makes Enum.Parse throw, and the catch leaves battleResult at
            // NONE. A missing value and the text "NONE" therefore both end with
            // INVALID_BATTLE_RESULT.
            string strBattleResult = (string)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ARENA_BATTLE_RESULT) as JSONNode);
            try
            {
                battleResult = (eArenaBattleResult)System.Enum.Parse(typeof(eArenaBattleResult), strBattleResult);
            }
            catch (Exception)
            {

            }

            if (battleResult == eArenaBattleResult.NONE)
            {
                DicBody.Clear();
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_BATTLE_RESULT);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        System.Action JoinComplete = this._ArenaBattleEndComplete;
        // m_bArenaStart is cleared only after SetBattleResult accepts the result. A rejected or
        // invalid end leaves the flag set, so a later end request can still be taken.
        if (DATA_BASE.Arena_Instance_Manager.SetBattleResult(strBattleTarget, battleResult, JoinComplete) == false)
        {
            DicBody.Clear();
            m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_BATTLE_RESULT);
            m_TcpPublicHandler.Invoke(messageType, DicBody);
            return true;
        }

        DATA_BASE.Arena_Instance_Manager.m_bArenaStart = false;
        return false;
    }

    void _ArenaBattleEndComplete()
    {
        StartCoroutine(_ArenaBattleEndCompleteCoroutine());
    }

    /// <summary>
    /// Validates the recent history, awards crystals, writes logs and applies missions, then sends
    /// the reply in one local body.
    /// </summary>
    IEnumerator _ArenaBattleEndCompleteCoroutine()
    {
        JSONObject body = JSONDataStruct.MakeDictionary();

        eTCP_MessageType messageType = eTCP_MessageType.ARENA_BATTLE_COMPLETE;
        ArenaHistoryInstance history = DATA_BASE.Arena_Instance_Manager.RecentBattleHistory;
        // The recent history must exist and name the same enemy as BattleTarget, compared by
        // ArenaUUID. Otherwise the reply is INVALID_BATTLE_RESULT and no reward, log or mission
        // step runs.
        if (history == null || DATA_BASE.Arena_Instance_Manager.BattleTarget.ArenaUUID != history.EnemyData.ArenaUUID)
        {
            // 전투 기록이 잘못됨
            m_BodyMaker.SetPacketResult(body, ePacketResult.PACKET_RESULT_INVALID_BATTLE_RESULT);
            m_TcpPublicHandler.Invoke(messageType, body);

            m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
            m_DataBase.CurrentProcessMessageType = messageType;
            m_DataBase.Save();
            yield break;
        }

        //---------------------------------------
        // 공왕 획득 계산
        //---------------------------------------
        int nCrystalCount = 0;
        // AddArenaCrystal takes the player's result and returns a count through nCrystalCount,
        // which feeds the server-mode end log. A false return stops the request before any log or
        // mission step.
        if (DATA_BASE.Arena_Instance_Manager.AddArenaCrystal(history.SelfData.BattleResult, out nCrystalCount) == false)
        {
            // 공왕 획득 카운트가 잘못됨
            m_BodyMaker.SetPacketResult(body, ePacketResult.PACKET_RESULT_WRONG_ARENA_CRYSTAL_COUNT);
            m_TcpPublicHandler.Invoke(messageType, body);

            m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
            m_DataBase.CurrentProcessMessageType = messageType;
            m_DataBase.Save();
            yield break;
        }

        // Only SUCCESS maps to Success in the round log; FAILED and every other value are logged
        // as Failed.
        SydeRex_Log_WriteRoundLog.eResultTp resultTp = history.SelfData.BattleResult == eArenaBattleResult.SUCCESS
            ? SydeRex_Log_WriteRoundLog.eResultTp.Success : SydeRex_Log_WriteRoundLog.eResultTp.Failed;
        WriteRoundLog_End(BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate(), resultTp);

        // 로그 기록
        if (HavanaGlobal.SERVER_MODE)
        {
            ServerInterfaces.GameLogManager.AddArenaEnd(DATA_BASE, BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate(), nCrystalCount, string.Empty);
        }

        // 미션 완료 체크
        StageBaseTemplateData StageTemplate = BaseManager<StageTemplateManager>.Instance.GetArenaStageTemplate();
        // Guild shrine points and mission progress are applied only for SUCCESS or FAILED. Any
        // other result, or a missing stage template, skips both.
        if (StageTemplate != null)
        {
            if (history.SelfData.BattleResult == eArenaBattleResult.SUCCESS)
            {
                _SendGuildShrinePointObtained(DATA_BASE, StageTemplate, true);

                DATA_BASE.Mission_Instance.ApplyStageClear(DATA_BASE.User_Instance.SelectTreeIndex, StageTemplate.GRADE_ID, StageTemplate.EPISODE_ID, StageTemplate.STAGE_ID, (int)StageTemplate.STAGE_TYPE, 1, DATA_BASE);
            }
            else if (history.SelfData.BattleResult == eArenaBattleResult.FAILED)
            {
                _SendGuildShrinePointObtained(DATA_BASE, StageTemplate, false);

                DATA_BASE.Mission_Instance.ApplyStageFailed(DATA_BASE.User_Instance.SelectTreeIndex, StageTemplate.GRADE_ID, StageTemplate.EPISODE_ID, StageTemplate.STAGE_ID, (int)StageTemplate.STAGE_TYPE, 1, DATA_BASE);
            }
        }
        //======================================================

        DATA_BASE.Arena_Instance_Manager.BattleTarget.BattleResult = history.SelfData.BattleResult; // 승패 정보를 임시로 담는다
        // The player's result is written onto BattleTarget first, and only then is
        // ClearBattleTarget called.
        DATA_BASE.Arena_Instance_Manager.ClearBattleTarget();

        m_BodyMaker.SetPacketResult(body, ePacketResult.PACKET_RESULT_SUCCESSED);

        m_BodyMaker.SetArenaInstance(body);
        // The history list and then the enemy summaries are awaited in turn, so the reply goes out
        // only after both are in the body.
        yield return m_BodyMaker.SetArenaHistoryList(body);

        m_BodyMaker.SetChangeItem(body, true);
        m_BodyMaker.SetChangeMission(body, true);

        yield return m_BodyMaker.SetArenaEnemySimpleInfoList(body, true);
        m_TcpPublicHandler.Invoke(messageType, body);

        m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
        m_DataBase.CurrentProcessMessageType = messageType;
        m_DataBase.Save();
    }

    #region 보스전

    /// <summary>
    /// World boss info. The reset-time guard applies only in server mode. Season grade and episode
    /// come from TEMP_INTEGER_1 and TEMP_INTEGER_2 of the stored packet.
    /// </summary>
    bool _WorldBossInfo(eTCP_MessageType messageType, JSONNode recvBody)
    { 
        DicBody.Clear();

        if(HavanaGlobal.SERVER_MODE)
        {
            if (BaseManager<WorldBossRanking>.Instance.StopRequest == true)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME);
                m_BodyMaker.SetChangeCampData(DicBody);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        int nSeasonGrade = (int)(m_DataSet.GetPacketData(eTCP_MessageType.WORLD_BOSS_INFO, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);
        int nEpisodeID = (int)(m_DataSet.GetPacketData(eTCP_MessageType.WORLD_BOSS_INFO, ePacket_BodyType_Client.TEMP_INTEGER_2) as JSONNode);

        System.Action InfoUpdateComplete = this._WorldBossInfoComplete;

        // The failure lambda captures messageType, so _WorldBossPacketSendFail answers under the
        // type that arrived. Success is answered by _WorldBossInfoComplete.
        DATA_BASE.WorldBoss_Instance_Manager.GetWorldBossData(DATA_BASE.PLAYER_ID, DATA_BASE.VIEW_NICKNAME, nSeasonGrade, nEpisodeID, DATA_BASE.RepresentInfo_Instance.GuildName, InfoUpdateComplete, () => _WorldBossPacketSendFail(messageType));
        return false;
    }
    /// <summary>
    /// Takes the same guard and inputs as the info handler but calls GetWorldBossRanking, returning
    /// true after starting it. The reply comes from _WorldBossRankingUpdateComplete or from the
    /// failure lambda.
    /// </summary>
    bool _WorldBossRankingUpdate(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        if (HavanaGlobal.SERVER_MODE)
        {
            if (BaseManager<WorldBossRanking>.Instance.StopRequest == true)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME);
                m_BodyMaker.SetChangeCampData(DicBody);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        int nSeasonGrade = (int)(m_DataSet.GetPacketData(eTCP_MessageType.WORLD_BOSS_RANKING_UPDATE, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);
        int nEpisodeID = (int)(m_DataSet.GetPacketData(eTCP_MessageType.WORLD_BOSS_RANKING_UPDATE, ePacket_BodyType_Client.TEMP_INTEGER_2) as JSONNode);

        System.Action InfoUpdateComplete = this._WorldBossRankingUpdateComplete;

        DATA_BASE.WorldBoss_Instance_Manager.GetWorldBossRanking(DATA_BASE.PLAYER_ID, nSeasonGrade, nEpisodeID, InfoUpdateComplete, () => _WorldBossPacketSendFail(messageType));
        return true;
    }
    /// <summary>
    /// Sends only a SEND_FAIL result. It neither resets the sequence, records the message type nor
    /// saves.
    /// </summary>
    void _WorldBossPacketSendFail(eTCP_MessageType messageType)
    {
        DicBody.Clear();

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SEND_FAIL);

        m_TcpPublicHandler.Invoke(messageType, DicBody);
    }
    /// <summary>
    /// Re-reads grade and episode from the stored WORLD_BOSS_INFO packet rather than receiving them
    /// as arguments. The shared DicBody is filled and sent without any yield.
    /// </summary>
    void _WorldBossInfoComplete()
    {
        DicBody.Clear();

        int nSeasonGrade = (int)(m_DataSet.GetPacketData(eTCP_MessageType.WORLD_BOSS_INFO, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);
        int nEpisodeID = (int)(m_DataSet.GetPacketData(eTCP_MessageType.WORLD_BOSS_INFO, ePacket_BodyType_Client.TEMP_INTEGER_2) as JSONNode);

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        m_BodyMaker.SetWorldBossInstance(DicBody, nSeasonGrade, nEpisodeID);
        m_BodyMaker.SetWorldBossSeasonInfo(DicBody);
        m_BodyMaker.SetWorldBossEndState(DicBody);
        m_BodyMaker.SetChangeStage(DicBody);

        // A true UpdateSeasonReward sets both the ranking-reward flag and the post-box change
        // flag.
        if (m_DataBase.WorldBoss_Instance_Manager.UpdateSeasonReward(DATA_BASE.PLAYER_ID, nSeasonGrade, nEpisodeID) == true)
        {
            m_BodyMaker.SetExistWorldBossRankingReward(DicBody, true);
            m_BodyMaker.SetChangePostBox(DicBody, true);
        }

        m_TcpPublicHandler.Invoke(eTCP_MessageType.WORLD_BOSS_INFO, DicBody);
        m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
        m_DataBase.CurrentProcessMessageType = eTCP_MessageType.WORLD_BOSS_INFO;
        m_DataBase.Save();
    }

    /// <summary>
    /// The local named DicBody shadows the field, so this coroutine's body stays separate from the
    /// shared one across the yield.
    /// </summary>
    IEnumerator _WorlBossRankingUpdateCompleteCoroutine(int nSeasonGrade, int nEpisodeID)
    {
        JSONObject DicBody = JSONDataStruct.MakeDictionary();

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

        m_BodyMaker.SetWorldBossInstance(DicBody, nSeasonGrade, nEpisodeID);

        yield return m_BodyMaker.SetWorldBossRankingList(DicBody, nSeasonGrade, nEpisodeID);

        m_TcpPublicHandler.Invoke(eTCP_MessageType.WORLD_BOSS_RANKING_UPDATE, DicBody);

        m_CurrProcessPacketSequence = 0; // 클라이언트 순서 초기화
        m_DataBase.CurrentProcessMessageType = eTCP_MessageType.WORLD_BOSS_RANKING_UPDATE;
        m_DataBase.Save();
    }

    /// <summary>
    /// Reads grade and episode from the stored ranking packet when the callback fires and passes
    /// them into the coroutine as arguments.
    /// </summary>
    void _WorldBossRankingUpdateComplete()
    {
        int nSeasonGrade = (int)(m_DataSet.GetPacketData(eTCP_MessageType.WORLD_BOSS_RANKING_UPDATE, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);
        int nEpisodeID = (int)(m_DataSet.GetPacketData(eTCP_MessageType.WORLD_BOSS_RANKING_UPDATE, ePacket_BodyType_Client.TEMP_INTEGER_2) as JSONNode);

        StartCoroutine(_WorlBossRankingUpdateCompleteCoroutine(nSeasonGrade, nEpisodeID));
    }

    /// <summary>
    /// After the server-mode reset check, this handler always replies FUTURE_RELEASED without
    /// calling any manager, and both branches return true.
    /// </summary>
    bool _WorldBossFriendRankingUpdate(eTCP_MessageType messageType, JSONNode recvBody)
    {
        DicBody.Clear();

        if (HavanaGlobal.SERVER_MODE)
        {
            if (BaseManager<WorldBossRanking>.Instance.StopRequest == true)
            {
                m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME);
                m_BodyMaker.SetChangeCampData(DicBody);
                m_TcpPublicHandler.Invoke(messageType, DicBody);
                return true;
            }
        }

        m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FUTURE_RELEASED);
        m_TcpPublicHandler.Invoke(messageType, DicBody);
        return true;
    }
    #endregion
}
