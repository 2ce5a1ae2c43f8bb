/*
 * Builds the virtual server's replies for world boss infinity end, emergence raid list refresh,
 * start and end, and stage fast clear, and holds the shared routine that scores a stage clear in
 * stars. Each handler takes a client message and either answers at once, filling the shared
 * DicBody through m_BodyMaker, invoking m_TcpPublicHandler and returning true, or hands a
 * completion method to a manager call and returns false, leaving the reply to that completion.
 * Completions check the result parsed from the remote message, then apply rewards, missions and
 * logs before replying under the original message type. DicBody is one dictionary reused by every
 * reply, so most paths clear it before filling it.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public partial class VirtualServerManager : MonoBehaviour
{
	/// <summary>
	/// Returns true whenever it has sent a reply itself; it returns false when recvBody is null (no
	/// reply at all) and when UpdateInfinityModeData accepts the request, in which case
	/// _WorldBossInfinityEndComplete is passed along to build the success reply later.
	/// </summary>
	private bool _WorldBossInfinityEnd(eTCP_MessageType messageType, JSONNode recvBody)
	{
		if (recvBody == null)
		{
			return false;
		}
		JSONObject endState = JSONDataStruct.GetDataObject<JSONObject>(recvBody, ePacket_BodyType_Client.WORLD_BOSS_END_STATE.ToString());
		JSONObject infinityScore = JSONDataStruct.GetDataObject<JSONObject>(recvBody, ePacket_BodyType_Client.WORLD_BOSS_INFINITY_SCORE.ToString());
		// A missing end state is reported as an invalid sub character, and no world boss data is
		// touched.
		if (endState == null)
		{
			DicBody.Clear();
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_SUBCHARACTER);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.WORLD_BOSS_INFINITY_END, DicBody);
			return true;
		}
		// In server mode, a pending ranking stop request rejects the end with the reset-time code
		// before any guild shrine points are granted.
		if (HavanaGlobal.SERVER_MODE && BaseManager<WorldBossRanking>.Instance.StopRequest)
		{
			DicBody.Clear();
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_WORLDBOSS_RESET_TIME);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.WORLD_BOSS_INFINITY_END, DicBody);
			return true;
		}
		// Guild shrine points are granted as a win before the infinity data is written, so they
		// are still sent on the UNKNOWN_DATA path below.
		_SendGuildShrinePointObtained(DATA_BASE, m_DataSet.m_BaseTemplateData, isWin: true);
		if (infinityScore != null && endState != null)
		{
			// The boss data is updated from the score and end state first; the infinity mode
			// update that follows works with the same grade and episode.
			DATA_BASE.WorldBoss_Instance_Manager.UpdateWorldBossData(m_DataSet.m_BaseTemplateData.GRADE_ID, m_DataSet.m_BaseTemplateData.EPISODE_ID, infinityScore, endState);
			// A false result means the update was refused, so the reply is sent here with the end
			// state and stage changes but an UNKNOWN_DATA code.
			if (!DATA_BASE.WorldBoss_Instance_Manager.UpdateInfinityModeData(DATA_BASE.PLAYER_ID, m_DataSet.m_BaseTemplateData.GRADE_ID, m_DataSet.m_BaseTemplateData.EPISODE_ID, _WorldBossInfinityEndComplete))
			{
				DicBody.Clear();
				m_BodyMaker.SetWorldBossEndState(DicBody);
				m_BodyMaker.SetChangeStage(DicBody);
				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_DATA);
				m_TcpPublicHandler.Invoke(eTCP_MessageType.WORLD_BOSS_INFINITY_END, DicBody);
				return true;
			}
		}
		// Also reached when the score object is absent: nothing further is sent from this handler
		// then.
		return false;
	}

	/// <summary>
	/// Continuation of _WorldBossInfinityEnd that builds the success reply once the infinity mode
	/// data has been updated.
	/// </summary>
	private void _WorldBossInfinityEndComplete()
	{
		DicBody.Clear();
		// The stored score node is turned into a bool through the JSON node's implicit conversion
		// and sent as the new-record flag.
		bool bFirstRanking = m_DataSet.GetPacketData(eTCP_MessageType.WORLD_BOSS_INFINITY_END, ePacket_BodyType_Client.WORLD_BOSS_INFINITY_SCORE) as JSONNode;
		// The reached wave, taken from TEMP_INTEGER_1, selects the wave experience reward for this
		// grade.
		int i_WaveValue = (int)(m_DataSet.GetPacketData(eTCP_MessageType.WORLD_BOSS_INFINITY_END, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);
		long exp = _SetWorldBossWaveEXPReward(m_DataSet.m_BaseTemplateData.GRADE_ID, i_WaveValue);
		bool bHotTime = false;
		JSONObject stageReward = null;
		// Counts one stage clear for the selected tree's missions before the mission changes are
		// written into the reply.
		DATA_BASE.Mission_Instance.ApplyStageClear(DATA_BASE.User_Instance.SelectTreeIndex, m_DataSet.m_BaseTemplateData.GRADE_ID, m_DataSet.m_BaseTemplateData.EPISODE_ID, m_DataSet.m_BaseTemplateData.STAGE_ID, (int)m_DataSet.m_BaseTemplateData.STAGE_TYPE, 1, DATA_BASE);
		// The pooled list is handed back when the using block ends, so the hot time effects are
		// read only inside it.
		using (ContainerObject<List<stHotTimeEffectInfo>> containerObject = RecycledObjectPool.GetContainer<List<stHotTimeEffectInfo>>())
		{
			List<stHotTimeEffectInfo> listHotTimeEffect = containerObject;
			bHotTime = BaseManager<HotTimeManager>.Instance.IsHotTimeStage(m_DataSet.m_BaseTemplateData, ref listHotTimeEffect);
			// Rewards go straight to the inventory, with the hot time effects found for this stage
			// applied.
			stageReward = _SetStageReward(m_DataSet.m_BaseTemplateData, eStageRewardSendType.E_STAGE_REWARD_SEND_TYPE_INVENTORY, listHotTimeEffect, 0);
		}
		WriteRoundLog_End(m_DataSet.m_BaseTemplateData, SydeRex_Log_WriteRoundLog.eResultTp.Success, exp);
		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GameLogManager.AddWBossEnd(DATA_BASE, m_DataSet.m_BaseTemplateData, stageReward, string.Empty);
		}
		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_BodyMaker.SetWorldBossEndState(DicBody);
		m_BodyMaker.SetChangeMission(DicBody);
		m_BodyMaker.SetStageReward(DicBody, stageReward);
		m_BodyMaker.SetWorldBossInstance(DicBody, m_DataSet.m_BaseTemplateData.GRADE_ID, m_DataSet.m_BaseTemplateData.EPISODE_ID);
		m_BodyMaker.SetWorldBossInfinityNewRecord(DicBody, bFirstRanking);
		m_BodyMaker.SetChangeItem(DicBody);
		m_BodyMaker.SetSelfUserInfo(DicBody, false);
		m_BodyMaker.SetChangeCharacter(DicBody);
		m_BodyMaker.SetHotTimeKey(DicBody);
		m_TcpPublicHandler.Invoke(eTCP_MessageType.WORLD_BOSS_INFINITY_END, DicBody);
		// Resets the packet sequence and records this message type as the last one processed
		// before the database is saved.
		m_CurrProcessPacketSequence = 0u;
		m_DataBase.CurrentProcessMessageType = eTCP_MessageType.WORLD_BOSS_INFINITY_END;
		m_DataBase.Save();
	}

	/// <summary>
	/// The emergence condition is checked locally first; on success the reply comes from
	/// _EmergenceRaidListRefreshComplete once the emergence manager answers.
	/// </summary>
	private bool _EmergenceRaidListRefresh(eTCP_MessageType messageType, JSONNode recvBody)
	{
		if (!DATA_BASE.EmergenceRaid_Instance.CheckCondition(DATA_BASE))
		{
			DicBody.Clear();
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_CONDITION_FAILED);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}
		BaseManager<Client_EmergenceManager>.Instance.Send_GetEmergenceInfo(DATA_BASE.PLAYER_ID, _EmergenceRaidListRefreshComplete);
		return false;
	}

	/// <summary>
	/// Team index and current sub character are read from the TEMP fields of the stored packet data
	/// and sent on; the reply is built in _EmergenceRaidEndComplete.
	/// </summary>
	private bool _EmergenceRaidEnd(eTCP_MessageType messageType, JSONNode recvBody)
	{
		string pTeamIndex = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
		int iCurrentSubCharacterID = (int)(m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_INTEGER_1) as JSONNode);
		BaseManager<Client_EmergenceManager>.Instance.Send_EmergenceEndPlay(DATA_BASE.PLAYER_ID, pTeamIndex, iCurrentSubCharacterID, _EmergenceRaidEndComplete);
		return false;
	}

	private void _EmergenceRaidRankingRefreshComplete()
	{
	}

	private bool _EmergenceRaidOpenCheck(eTCP_MessageType messageType, JSONNode recvBody)
	{
		return false;
	}

	private void _EmergenceRaidOpenCheckComplete()
	{
	}

	/// <summary>
	/// An empty or missing team index fails at once with INVALID_EMERGENCE_RAID; otherwise the
	/// start request carries the player's represent info and _EmergenceRaidStartComplete sends the
	/// reply.
	/// </summary>
	private bool _EmergenceRaidStart(eTCP_MessageType messageType, JSONNode recvBody)
	{
		string pTeamIndex = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.TEMP_STRING_1) as string;
		DicBody.Clear();
		if (string.IsNullOrEmpty(pTeamIndex))
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}
		BaseManager<Client_EmergenceManager>.Instance.Send_EmergenceStartPlay(DATA_BASE.PLAYER_ID, pTeamIndex, DATA_BASE.RepresentInfo_Instance, _EmergenceRaidStartComplete);
		return false;
	}

	/// <summary>
	/// Clears a stage instantly for an item cost and always answers synchronously, so it returns
	/// true on every path.
	/// </summary>
	private bool _GameFastClear(eTCP_MessageType messageType, JSONNode recvBody)
	{
		StageBaseTemplateData baseTemplateData = m_DataSet.m_BaseTemplateData;
		// The tree index passed to the open condition checks comes from the selected main
		// character of the chosen camp, and stays 0 when none is set or found.
		CampDataInfo camp = DATA_BASE.SwapDataInfo.GetCamp(m_DataSet.m_selectedCamp);
		string selectedMainCharacter = camp.GetSelectedMainCharacter();
		CharacterInstanceData characterInstanceData = null;
		if (!string.IsNullOrEmpty(selectedMainCharacter))
		{
			characterInstanceData = m_DataBase.Character_Instance.GetCharacterData(selectedMainCharacter);
		}
		int treeIndex = 0;
		if (characterInstanceData != null)
		{
			treeIndex = characterInstanceData.TreeIndex;
		}
		if (baseTemplateData == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_STAGE);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_FASTCLEAR, DicBody);
			return true;
		}
		StageInfoData stageInfo = m_DataBase.Stage_Info.GetStageInfo(baseTemplateData, m_DataBase.User_Instance.SelectTreeIndex);
		// Open conditions are checked only for a stage with no stage info yet; each entry is
		// parsed with Convert.ToInt32 and the first failing one ends the request.
		if (baseTemplateData.OPEN_CONDITION != null && stageInfo == null)
		{
			string openConditionData = string.Empty;
			for (int i = 0; i < baseTemplateData.OPEN_CONDITION.Count; i++)
			{
				openConditionData = baseTemplateData.OPEN_CONDITION[i];
				int iConditionID = Convert.ToInt32(openConditionData);
				if (!BaseManager<ConditionManager>.Instance.CheckCondition(iConditionID, DATA_BASE, treeIndex, m_CheatCondition))
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_OPEN_STAGE);
					m_BodyMaker.SetChangeCampData(DicBody);
					m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_FASTCLEAR, DicBody);
					return true;
				}
			}
		}
		// Fast clear needs a stage already cleared with at least three stars; a stage with no
		// stage info also fails here.
		int requiredStarCount = 3;
		if (stageInfo == null || stageInfo.STAR_COUNT < requiredStarCount)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_OPEN_STAGE);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_FASTCLEAR, DicBody);
			return true;
		}
		FastClearTemplateData fastClearTemplateData = BaseManager<StageTemplateManager>.Instance.GetFastClearTemplateData(m_DataSet.m_BaseTemplateData);
		if (fastClearTemplateData == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_STAGE);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_FASTCLEAR, DicBody);
			return true;
		}
		int costItemId = fastClearTemplateData.COST_ITEM_ID;
		int costItemCount = fastClearTemplateData.COST_ITEM_COUNT;
		// A template with a zero cost item id or zero cost count is treated as an unknown stage.
		if (costItemId == 0 || costItemCount == 0)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_STAGE);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_FASTCLEAR, DicBody);
			return true;
		}
		int itemCount = DATA_BASE.Item_Instance.GetItemCount(costItemId);
		// Having none of the cost item fails early; whether the owned count covers costItemCount
		// is left to _DecreaseItemCount, which answers with the same code when it returns false.
		if (itemCount <= 0)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_FASTCLEAR, DicBody);
			return true;
		}
		if (!_DecreaseItemCount(costItemId, costItemCount))
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_FASTCLEAR, DicBody);
			return true;
		}
		// The use count rises only after the cost item has been taken.
		stageInfo.FAST_CLEAR_USE_COUNT++;
		long exp;
		bool bHotTime;
		JSONObject stageReward;
		SydeRex_Log_WriteRoundLog.eResultTp eResultTp;
		using (ContainerObject<List<stHotTimeEffectInfo>> containerObject = RecycledObjectPool.GetContainer<List<stHotTimeEffectInfo>>())
		{
			List<stHotTimeEffectInfo> listHotTimeEffect = containerObject;
			bHotTime = BaseManager<HotTimeManager>.Instance.IsHotTimeStage(baseTemplateData, ref listHotTimeEffect);
			exp = _SetStageEXPReward(baseTemplateData, listHotTimeEffect);
			int playSubReason = SydeRex_Log_WriteCnRLog.GetA_PLAY_SubReason(baseTemplateData);
			// The reward send type comes from the stage info's template, and the hot time effects
			// of this stage are applied to it.
			stageReward = _SetStageReward(baseTemplateData, stageInfo.TEMPLATE.REWARD_SEND_TYPE, listHotTimeEffect);
		}
		eResultTp = SydeRex_Log_WriteRoundLog.eResultTp.Success;
		_SendGuildShrinePointObtained(DATA_BASE, baseTemplateData);
		// Missions are credited with a stage join, not a stage clear.
		DATA_BASE.Mission_Instance.ApplyStageJoin(DATA_BASE.User_Instance.SelectTreeIndex, baseTemplateData.GRADE_ID, baseTemplateData.EPISODE_ID, baseTemplateData.STAGE_ID, (int)baseTemplateData.STAGE_TYPE, 1, DATA_BASE);
		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_BodyMaker.SetChangeCampData(DicBody);
		m_BodyMaker.SetStageReward(DicBody, stageReward);
		m_BodyMaker.SetChangeItem(DicBody);
		m_BodyMaker.SetChangeCharacter(DicBody);
		m_BodyMaker.SetChangeMission(DicBody);
		m_BodyMaker.SetChangeStage(DicBody);
		m_TcpPublicHandler.Invoke(eTCP_MessageType.GAME_FASTCLEAR, DicBody);
		return true;
	}

	/// <summary>
	/// Handles a raid list update pushed from the emergence service: anything other than success is
	/// dropped without a reply.
	/// </summary>
	private void _EmergenceRegisterCallback(string requester, eFriendMessageType messageType, JSONObject dicMessage)
	{
		JSONArray dataObject = JSONDataStruct.GetDataObject<JSONArray>(dicMessage, "EMERGENCE_RAID_LIST");
		ePacketResult ePacketResult = _ParseEmergenceResult(dicMessage);
		if (ePacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			return;
		}
		// The raid is marked open and the database saved before the refreshed list is sent under
		// EMERGENCE_RAID_LIST_REFRESH.
		DATA_BASE.EmergenceRaid_Instance.OpenEmergenceRaid_Complete(true);
		DATA_BASE.Save();
		m_BodyMaker.SetPacketResult(DicBody, ePacketResult);
		m_BodyMaker.SetEmergenceRaidManyUpdate(DicBody, dataObject);
		m_BodyMaker.SetEmergenceInstance(DicBody);
		m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_LIST_REFRESH, DicBody);
	}

	/// <summary>
	/// Completion of the emergence start request: the reply checks, in order, the remote result,
	/// the parsed raid info, its stage template and the stage cost.
	/// </summary>
	private void _EmergenceRaidStartComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
	{
		DicBody.Clear();
		JSONObject dataObject = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, "EMERGENCE_RAID_INFO");
		ePacketResult ePacketResult = _ParseEmergenceResult(dicMessage);
		if (ePacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_START, DicBody);
			return;
		}
		// When parsing fails, the code parsed from the message is sent with the camp data and
		// nothing is charged.
		EmergenceRaidInfo pInstance = EmergenceRaidInfo.ParseToInstance(dataObject);
		if (pInstance == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_START, DicBody);
			return;
		}
		StageBaseTemplateData stageTemplate = pInstance.GetStageTemplate();
		if (stageTemplate == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_STAGE);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_START, DicBody);
			return;
		}
		// The stage cost is charged only when COST_COUNT is above zero; if charging fails,
		// SetResultByCostType picks the code from the stage type, and the sequence reset and save
		// run as on a completed message.
		if (stageTemplate.COST_COUNT > 0 && !_DecreaseItemCount(stageTemplate.COST_TYPE, stageTemplate.COST_COUNT, SydeRex_Log_WriteCnRLog.eSubReason.S_PLAY, SydeRex_Log_WriteCnRLog.GetS_PLAY_SubReason(stageTemplate)))
		{
			ePacketResult costResult = SetResultByCostType(stageTemplate.STAGE_TYPE);
			m_BodyMaker.SetPacketResult(DicBody, costResult);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_START, DicBody);
			m_CurrProcessPacketSequence = 0u;
			m_DataBase.CurrentProcessMessageType = eTCP_MessageType.EMERGENCE_RAID_START;
			m_DataBase.Save();
			return;
		}
		// Local time in ticks marks when the raid stage started.
		m_stageStartTicks = DateTime.Now.Ticks;
		if (DATA_BASE.AccountInfo != null && !string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
		{
			CharacterInstanceData firstCharacterData = null;
			CampDataInfo camp = DATA_BASE.SwapDataInfo.GetCamp(eCampIndexType.CAMP_INDEX_EMERGENCE_RAID);
			if (camp != null)
			{
				string selectedMainCharacter = camp.GetSelectedMainCharacter();
				firstCharacterData = DATA_BASE.Character_Instance.GetCharacterData(selectedMainCharacter);
			}
		}
		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GameLogManager.AddRaidStart(DATA_BASE, pInstance, stageTemplate.COST_COUNT);
		}
		// A raid start counts as a stage join for missions, in the selected tree.
		DATA_BASE.Mission_Instance.ApplyStageJoin(DATA_BASE.User_Instance.SelectTreeIndex, stageTemplate.GRADE_ID, stageTemplate.EPISODE_ID, stageTemplate.STAGE_ID, (int)stageTemplate.STAGE_TYPE, 1, DATA_BASE);
		m_BodyMaker.SetEmergenceRaidInfoUpdate(DicBody, pInstance.ToDictionary());
		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
		m_BodyMaker.SetWealthUpdate(DicBody);
		m_BodyMaker.SetChangeCampData(DicBody);
		m_BodyMaker.SetEmergenceRaidID(DicBody, pInstance.EmergenceID);
		m_BodyMaker.SetStageSelectInfo(DicBody, stageTemplate.GRADE_ID, stageTemplate.EPISODE_ID, stageTemplate.STAGE_ID);
		m_BodyMaker.SetChangeMission(DicBody);
		m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_START, DicBody);
	}

	/// <summary>
	/// Completion of the list refresh request: camp data is added only on failure, and the raid
	/// list only on success.
	/// </summary>
	private void _EmergenceRaidListRefreshComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
	{
		DicBody.Clear();
		JSONArray dataObject = JSONDataStruct.GetDataObject<JSONArray>(dicMessage, "EMERGENCE_RAID_LIST");
		ePacketResult ePacketResult = _ParseEmergenceResult(dicMessage);
		if (ePacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_LIST_REFRESH, DicBody);
		}
		else
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult);
			m_BodyMaker.SetEmergenceRaidManyUpdate(DicBody, dataObject);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_LIST_REFRESH, DicBody);
		}
	}

	private void _EmergenceRaidInfoCallback(string requester, eFriendMessageType messageType, JSONObject dicMessage)
	{
	}

	/// <summary>
	/// Completion of the raid end request; a null message sends no reply at all.
	/// </summary>
	private void _EmergenceRaidEndComplete(string requester, eFriendMessageType messageType, JSONObject dicMessage)
	{
		if (dicMessage == null)
		{
			return;
		}
		DicBody.Clear();
		ePacketResult ePacketResult = _ParseEmergenceResult(dicMessage);
		if (ePacketResult != ePacketResult.PACKET_RESULT_SUCCESSED)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_COMPLETE, DicBody);
			return;
		}
		// A success without raid info, or with info that fails to parse, still replies with the
		// success code and camp data but no rewards.
		JSONObject dataObject = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, "EMERGENCE_RAID_INFO");
		if (dataObject == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_COMPLETE, DicBody);
			return;
		}
		EmergenceRaidInfo emergenceRaidInfo = EmergenceRaidInfo.ParseToInstance(dataObject);
		if (emergenceRaidInfo == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult);
			m_BodyMaker.SetChangeCampData(DicBody);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_COMPLETE, DicBody);
			return;
		}
		bool bRaidFinished = false;
		// CLEAR and END both count as finished; that decides the guild shrine call below and
		// whether the post box is refreshed after the reply.
		if (emergenceRaidInfo.RAID_STATE == eEmergenceRaidState.EMERGENCE_RAID_STATE_CLEAR || emergenceRaidInfo.RAID_STATE == eEmergenceRaidState.EMERGENCE_RAID_STATE_END)
		{
			bRaidFinished = true;
		}
		StageBaseTemplateData stageTemplate = emergenceRaidInfo.GetStageTemplate();
		// An unknown stage template is reported as an invalid emergence raid.
		if (stageTemplate == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_EMERGENCE_RAID);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_COMPLETE, DicBody);
			return;
		}
		using (ContainerObject<List<stHotTimeEffectInfo>> containerObject = RecycledObjectPool.GetContainer<List<stHotTimeEffectInfo>>())
		{
			List<stHotTimeEffectInfo> listHotTimeEffect = containerObject;
			bool bIncludeHotTimeEffect = BaseManager<HotTimeManager>.Instance.IsHotTimeStage(stageTemplate, ref listHotTimeEffect);
			long exp = _SetStageEXPReward(stageTemplate, listHotTimeEffect);
			// Experience and stage rewards are granted on every successful end, whether the raid
			// is finished or not; the send type comes from the stage template.
			JSONObject stageReward = _SetStageReward(stageTemplate, stageTemplate.REWARD_SEND_TYPE, listHotTimeEffect);
			WriteRoundLog_End(stageTemplate, SydeRex_Log_WriteRoundLog.eResultTp.Success, exp);
			if (emergenceRaidInfo.RAID_STATE == eEmergenceRaidState.EMERGENCE_RAID_STATE_END || emergenceRaidInfo.RAID_STATE == eEmergenceRaidState.EMERGENCE_RAID_STATE_CLEAR)
			{
				// A finished raid grants shrine points with the default win flag; an unfinished
				// one passes isWin false.
				_SendGuildShrinePointObtained(DATA_BASE, stageTemplate);
			}
			else
			{
				_SendGuildShrinePointObtained(DATA_BASE, stageTemplate, isWin: false);
			}
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
			if (HavanaGlobal.SERVER_MODE)
			{
				ServerInterfaces.GameLogManager.AddRaidEnd(DATA_BASE, emergenceRaidInfo, exp, stageReward);
			}
			m_BodyMaker.SetEmergenceRaidInfoUpdate(DicBody, emergenceRaidInfo.ToDictionary());
			m_BodyMaker.SetStageReward(DicBody, stageReward);
			m_BodyMaker.SetEmergenceRaidResult(DicBody, emergenceRaidInfo);
			m_BodyMaker.SetChangeItem(DicBody);
			m_BodyMaker.SetChangeCharacter(DicBody);
			m_BodyMaker.SetSelfUserInfo(DicBody, false);
			m_BodyMaker.SetChangePostBox(DicBody);
			m_BodyMaker.SetChangeMission(DicBody);
			m_BodyMaker.SetHotTimeKey(DicBody);
		}
		m_TcpPublicHandler.Invoke(eTCP_MessageType.EMERGENCE_RAID_COMPLETE, DicBody);
		if (bRaidFinished)
		{
			// The post box is refreshed only after the reply is sent, and only for a finished
			// raid.
			StartCoroutine(_Refresh_PostBox(_Refresh_PostBoxComplete));
		}
		// The clear gift list may be absent; in server mode it is forwarded whole, possibly as
		// null.
		JSONArray clearGiftList = JSONDataStruct.GetDataObject<JSONArray>(dicMessage, "CLEAR_GIFT_LIST");
		if (HavanaGlobal.SERVER_MODE)
		{
			JSONObject send_MSG = JSONDataStruct.MakeDictionary();
			send_MSG.Add("CLEAR_GIFT_LIST", clearGiftList);
			ServerInterfaces.GameServerManager.SendEmergenceGiftMessage(send_MSG);
		}
		else
		{
			// The virtual mode has no lobby or game server: its player's gifts are posted here, as the game server posts them.
			for (int i = 0; clearGiftList != null && i < clearGiftList.Count; i++)
			{
				if (JSONDataStruct.GetDataString(clearGiftList[i], "PLAYER_ID") == DATA_BASE.PLAYER_ID)
				{
					Server_GameProcess.ProcessEmergenceGift(this, JSONDataStruct.GetDataString(clearGiftList[i], "POST_ID"));
				}
			}
		}
	}

	private void _SetEmergenceRaidPlayable()
	{
	}

	/// <summary>
	/// Scores a finished stage run in stars and credits the clear, star, episode and score
	/// missions; returns the star count, or 0 without touching anything when an argument is null or
	/// the elapsed time is not above zero.
	/// </summary>
	public int _SetStageClear(StageInfoData infoData, StageBaseTemplateData templateData, float fElapsedTime, int dieCount = 0)
	{
		if (infoData == null || templateData == null || 0f >= fElapsedTime)
		{
			return 0;
		}
		// The shared disposable condition data is cleared and loaded with this run's clear time
		// and die count so the rank conditions judge this run only; it is cleared again before
		// returning.
		BaseManager<ConditionManager>.Instance.DISPOSABLE_DATA.clear();
		BaseManager<ConditionManager>.Instance.DISPOSABLE_DATA.m_fStageClearTime = fElapsedTime;
		BaseManager<ConditionManager>.Instance.DISPOSABLE_DATA.m_nDieCount = dieCount;
		int starCount = 3;
		// Starts at three stars and removes one for each failing rank condition from the last
		// index down to index 1; entry 0 is never checked. With four entries where index 3 fails
		// and indexes 2 and 1 pass, the result is 2.
		for (int conditionIndex = templateData.RANK_CONDITION.Count - 1; conditionIndex > 0; conditionIndex--)
		{
			if (!BaseManager<ConditionManager>.Instance.CheckCondition(templateData.RANK_CONDITION[conditionIndex], DATA_BASE))
			{
				starCount--;
			}
		}
		// With more than four entries more than three stars can be lost, so the count is floored
		// at 0: five entries with four failures give -1, stored as 0.
		if (starCount < 0)
		{
			starCount = 0;
		}
		// This run's star count replaces the stored one, and the clear time is overwritten the
		// same way.
		infoData.STAR_COUNT = starCount;
		infoData.CLEAR_TIME = fElapsedTime;
		infoData.CLEAR_COUNT++;
		DATA_BASE.Mission_Instance.ApplyStageClear(DATA_BASE.User_Instance.SelectTreeIndex, infoData.GRADE, infoData.EPISODE, infoData.STAGE, (int)templateData.STAGE_TYPE, 1, DATA_BASE);
		// The total clear stars for the episode are counted after this stage's count is stored, so
		// the star mission sees the new value.
		int clearStarCount = DATA_BASE.Stage_Info.CountClearStar(infoData.GRADE, infoData.EPISODE, infoData.OWNER_TREE_INDEX);
		DATA_BASE.Mission_Instance.ApplyStageStarCount(DATA_BASE.User_Instance.SelectTreeIndex, infoData.GRADE, infoData.EPISODE, infoData.STAGE, (int)templateData.STAGE_TYPE, clearStarCount, DATA_BASE);
		DATA_BASE.Mission_Instance.ApplyStageEpisodeClear(DATA_BASE.User_Instance.SelectTreeIndex, infoData.GRADE, infoData.EPISODE, (int)templateData.STAGE_TYPE, 1, DATA_BASE);
		// The stage score mission is credited only for a three-star clear.
		if (infoData.STAR_COUNT >= 3)
		{
			DATA_BASE.Mission_Instance.ApplyStageScore(DATA_BASE.User_Instance.SelectTreeIndex, infoData.GRADE, infoData.EPISODE, infoData.STAGE, (int)templateData.STAGE_TYPE, 1, DATA_BASE);
		}
		BaseManager<ConditionManager>.Instance.DISPOSABLE_DATA.clear();
		return starCount;
	}
}
