/*
 * Handles guild, admin-cheat and login requests for a server that runs in-process, and relays the
 * guild work to a guild server when HavanaGlobal.SERVER_MODE is set. Each handler clears the
 * shared DicBody and checks the message type or local state. It then either forwards the raw JSON
 * node through GuildMessageManager, or fills DicBody with m_BodyMaker and answers through
 * m_TcpPublicHandler. Login runs in stages: _LoginLobby loads an account or reports a new one, and
 * _AccountCreate adopts the client's account. _LoginGame starts an asynchronous database load
 * whose callback, _LoginComplete, builds the full state reply, saves, and replays any packet that
 * arrived during loading. _ReConnectLogin builds the same reply from data already in memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

public partial class VirtualServerManager : MonoBehaviour
{
	/// <summary>
	/// Forwards a guild disband request unchanged. It returns false only when called for another
	/// message type; outside SERVER_MODE it sends nothing but still returns true, and no reply is
	/// built here.
	/// </summary>
	public bool _GuildDisperse(eTCP_MessageType messageType, JSONNode node)
	{
		if (messageType != eTCP_MessageType.GUILD_DISPERSE)
			return false;

		DicBody.Clear();

		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_DISPERSE, node.ToString());
		}

		return true;
	}

	/// <summary>
	/// Checks locally that the player holds enough of the donation item before forwarding the
	/// request. The donation index comes from the TEMP_INTEGER_1 field. An index that is not in
	/// GuildSettings.DonateDictionary skips the item check and goes straight on. In SERVER_MODE the
	/// node goes to the guild server; otherwise GuildManager applies the donation in-process.
	/// </summary>
	public bool _GuildDonate(eTCP_MessageType messageType, JSONNode node)
	{
		if (messageType != eTCP_MessageType.GUILD_DONATE)
			return false;

		DicBody.Clear();

		int donateIndex = JSONDataStruct.GetDataInt(node, ePacket_BodyType_Client.TEMP_INTEGER_1.ToString("F"));
		if (GuildSettings.DonateDictionary.ContainsKey(donateIndex))
		{
			GuildDonateTemplate donateData = GuildSettings.DonateDictionary[donateIndex];
			ItemInstanceInfo item = DATA_BASE.Item_Instance.GetItem(donateData.DonateItemTemplateID);
			// A null item means the player owns none. A stack of 3 against a DonateItemAmount of 5
			// also lands here, answers NOT_ENOUGH_ITEM and returns false.
			if (item == null || item.Count < donateData.DonateItemAmount)
			{
				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM);
				m_TcpPublicHandler.Invoke(messageType, DicBody);
				return false;
			}
		}

		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_DONATE, node.ToString());
		}
		else
		{
			//GuildMessageManager의 TYPE_GUILD_DONATE 참조
			BaseManager<GuildManager>.Instance.GuildDonate(DATA_BASE.USER_UUID, donateIndex, out ePacketResult donateResult);
		}

		return true;
	}

	/// <summary>
	/// Sends a cheat experience gain to the guild server, using the serialised DicBody as the
	/// message body. Nothing is sent outside SERVER_MODE, no reply goes to the client, and DicBody
	/// keeps the "EXP" entry afterwards.
	/// </summary>
	public void _GuildExpIncrease(int expAmount)
	{
		DicBody.Clear();

		DicBody.Add("EXP", expAmount);

		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_CHEAT_EXP_INCREASE, DicBody.ToString());
		}
	}

	/// <summary>
	/// Uses the same relay pattern as _GuildDisperse, with the recommended-guild list message type.
	/// </summary>
	public bool _GuildRecommendListUpdate(eTCP_MessageType messageType, JSONNode node)
	{
		if (messageType != eTCP_MessageType.GUILD_UPDATE_RECOMMEND_LIST)
			return false;

		DicBody.Clear();

		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_RECOMMEND_LIST, node.ToString());
		}

		return true;
	}

	public bool _GuildSearchByGuildName(eTCP_MessageType messageType, JSONNode node)
	{
		if (messageType != eTCP_MessageType.GUILD_SEARCH_GUILDNAME)
			return false;

		DicBody.Clear();

		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_SEARCH_GUILD_BY_NAME, node.ToString());
		}

		return true;
	}

	/// <summary>
	/// Unlike the other relays, this one answers INVALID_PACKET to the client on a wrong message
	/// type or a missing account, then returns false.
	/// </summary>
	public bool _GuildApply(eTCP_MessageType messageType, JSONNode node)
	{
		if (messageType != eTCP_MessageType.GUILD_APPLY)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return false;
		}

		// DATA_BASE and its AccountInfo are both read below, so both must exist before the node is
		// enriched.
		if (DATA_BASE == null || DATA_BASE.AccountInfo == null)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return false;
		}

		DicBody.Clear();

		// Adds "D_I" (the account's DatabaseIndex) and "R_I" (the represent info as a dictionary)
		// to the caller's node in place, so they travel inside the JSON that is serialised for the
		// guild server.
		node.Add("D_I", DATA_BASE.AccountInfo.DatabaseIndex);
		node.Add("R_I", DATA_BASE.RepresentInfo_Instance.ToDictionary());

		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_APPLY, node.ToString());
		}

		return true;
	}

	public bool _GuildApplyCancle(eTCP_MessageType messageType, JSONNode node)
	{
		if (messageType != eTCP_MessageType.GUILD_APPLY_CANCEL)
			return false;

		DicBody.Clear();

		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_APPLY_CANCEL, node.ToString());
		}

		return true;
	}

	public bool _GuildSkillLevelUp(eTCP_MessageType messageType, JSONNode node)
	{
		if (messageType != eTCP_MessageType.GUILD_SKILL_LEVEL_UP)
			return false;

		DicBody.Clear();

		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_SKILL_LEVEL_UP, node.ToString());
		}

		return true;
	}

	/// <summary>
	/// A skill reset requires at least GuildSettings.SkillResetReq_ItemAmount of the
	/// SkillResetReq_TemplateID item. For example, holding 49 when 50 are required answers
	/// NOT_ENOUGH_CASH and returns false without forwarding. The item is not deducted here.
	/// </summary>
	public bool _GuildSkillReset(eTCP_MessageType messageType, JSONNode node)
	{
		if (messageType != eTCP_MessageType.GUILD_SKILL_RESET)
			return false;

		DicBody.Clear();

		// 캐쉬 부족하면 리턴
		if (DATA_BASE.Item_Instance.GetItemCount(GuildSettings.SkillResetReq_TemplateID) < GuildSettings.SkillResetReq_ItemAmount)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NOT_ENOUGH_CASH);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return false;
		}

		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_SKILL_RESET, node.ToString());
		}
		return true;
	}

	public bool _GuildShrineClaimReward(eTCP_MessageType messageType, JSONNode node)
	{
		if (messageType != eTCP_MessageType.GUILD_SHRINE_CLAIM_REWARD)
			return false;

		DicBody.Clear();

		if (HavanaGlobal.SERVER_MODE)
        {
			ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_CLAIM_REWARD, node.ToString());
		}

		return true;
	}

	/// <summary>
	/// Forwards the notice confirmation for whatever message type it is given, and always returns
	/// true.
	/// </summary>
	private bool _GuildNoticeConfirmed(eTCP_MessageType messageType, JSONNode node)
	{
		DicBody.Clear();

		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GuildMessageManager.SendMessageToGuildServer(DATA_BASE.USER_UUID, DATA_BASE.PLAYER_ID, DATA_BASE.RepresentInfo_Instance.GuildName, eGuildMessageType.TYPE_GUILD_NOTICE_CONFIRM, node.ToString());
		}

		return true;
	}

	public void WriteRoundLog_End(StageBaseTemplateData templateData, SydeRex_Log_WriteRoundLog.eResultTp resultTp, long resultAmt = 0)
	{
		if (DATA_BASE.AccountInfo != null && !string.IsNullOrEmpty(DATA_BASE.AccountInfo.AccessToken))
		{
			string difficulty = string.Empty;
			CharacterInstanceData leader = null;
			leader = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);
		}
	}

	/// <summary>
	/// Reports guild shrine points for a finished stage, only in SERVER_MODE and only when a stage
	/// template is given. The point template is looked up by stage type, grade and episode, in the
	/// win table or the lose table as isWin selects. When no template matches, nothing is sent.
	/// </summary>
	void _SendGuildShrinePointObtained(VirtualDatabase vDataBase, StageBaseTemplateData stageTemplate, bool isWin = true)
	{
		if (!HavanaGlobal.SERVER_MODE)
			return;

		if (stageTemplate == null)
			return;

		GuildShrinePointTemplate pointTemplate = null;

		if (isWin)
		{
			pointTemplate = GuildSettings.GetWinShrinePointTemplate((int)stageTemplate.STAGE_TYPE, stageTemplate.GRADE_ID, stageTemplate.EPISODE_ID);
		}
		else
		{
			pointTemplate = GuildSettings.GetLoseShrinePointTemplate((int)stageTemplate.STAGE_TYPE, stageTemplate.GRADE_ID, stageTemplate.EPISODE_ID);
		}

		if (pointTemplate != null)
		{
			BaseManager<GuildManager>.Instance.SendShrinePointInfo(vDataBase, pointTemplate.Point);
		}
	}

	/// <summary>
	/// Maps a stage type to the result code for a resource shortage. Arena PvP, goblin and
	/// world-boss stages get their own ticket errors; every other type gets the generic
	/// NOT_ENOUGH_COST.
	/// </summary>
	private ePacketResult SetResultByCostType(eStageTemplateTypeData stageType)
	{
		ePacketResult eResult = ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST;
		switch (stageType)
		{
			case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:
				eResult = ePacketResult.PACKET_RESULT_NOT_ENOUGH_ARENA_TICKET;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
				eResult = ePacketResult.PACKET_RESULT_NOT_ENOUGH_GOLD_GOBLIN_TICKET;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
				eResult = ePacketResult.PACKET_RESULT_NOT_ENOUGH_WORLDBOSS_TICKET;
				break;
			default:
				eResult = ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST;
				break;
		}

		return eResult;
	}

	/// <summary>
	/// Runs an admin cheat code. The return value tells the caller whether the reply was already
	/// sent here. It is true after any reply, including the INVALID_PACKET rejection when
	/// CheatCondition.UseCheatCode is off. It is false after a successful ARENASCORE or
	/// ARENAREWARD, whose reply is left to the caller.
	/// </summary>
	private bool _AdminCheatCode(eTCP_MessageType messageType, object recvBody)
	{
		DicBody.Clear();

		if (!CheatCondition.UseCheatCode)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		JSONArray recvData = m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ADMIN_CHEATCODE) as JSONArray;
		if (null != recvData && 0 < recvData.Count)
		{
			// Element 0 is the cheat key and the rest become the arguments as string values. For
			// example, ["KEY","5","2"] gives the key "KEY" and arrArg {"5","2"}; a one-element
			// array leaves arrArg null.
			object[] arrArg = null;
			if (1 != recvData.Count)
			{
				arrArg = new object[recvData.Count - 1];
				for (int loopCount = 1; loopCount < recvData.Count; ++loopCount)
				{
					arrArg[loopCount - 1] = recvData[loopCount].Value;
				}
			}

			string strCheatKey = (string)recvData[0];

			if (!m_CheatCondition.ProcessCheatCode(strCheatKey, arrArg))
			{
				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_CHEATCODE_FAILED);
			}
			else
			{
				// 아레나 처리는 밖에서 직접 처리
				switch (strCheatKey.ToUpper())
				{
					case "ARENASCORE":
					case "ARENAREWARD":
						return false;
				}

				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
				m_CheatCondition.SetChangeCheat(m_BodyMaker, DicBody);
			}
		}

		m_TcpPublicHandler.Invoke(messageType, DicBody);
		return true;
	}

	/// <summary>
	/// Sends the ADMIN_CHEATCODE reply for an arena cheat: DicBody is filled with the arena
	/// instance, and failure is reported when that adds nothing. Afterwards the processed sequence
	/// is reset to 0 and ADMIN_CHEATCODE is recorded as the current message type before saving, the
	/// same closing steps the login completions use.
	/// </summary>
	public void _AdminCheat_ArenaComplete()
	{
		DicBody.Clear();
		m_BodyMaker.SetArenaInstance(DicBody);

		if (DicBody.Count == 0)
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_CHEATCODE_FAILED);
		else
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

		m_TcpPublicHandler.Invoke(eTCP_MessageType.ADMIN_CHEATCODE, DicBody);
		m_CurrProcessPacketSequence = 0;
		m_DataBase.CurrentProcessMessageType = eTCP_MessageType.ADMIN_CHEATCODE;
		DATA_BASE.Save();
	}

	/// <summary>
	/// In SERVER_MODE this command answers FUTURE_RELEASED. Otherwise it reports success with
	/// changed item and mission data; this method itself creates no item.
	/// </summary>
	private bool _AdminMakeItem(eTCP_MessageType messageType, object recvBody)
	{
		DicBody.Clear();

		if (HavanaGlobal.SERVER_MODE)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FUTURE_RELEASED);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
			return true;
		}

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

		m_BodyMaker.SetChangeItem(DicBody, true);
		m_BodyMaker.SetChangeMission(DicBody, true);
		m_TcpPublicHandler.Invoke(messageType, DicBody);
		return true;
	}

	/// <summary>
	/// Adds experience to the leader character, the one at SelectTreeIndex. SERVER_MODE answers
	/// FUTURE_RELEASED. If there is no leader, the experience is dropped but the reply still
	/// reports success.
	/// </summary>
	private bool _AdminAddExp(eTCP_MessageType messageType, object recvBody)
	{
		DicBody.Clear();

		if (HavanaGlobal.SERVER_MODE)
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_FUTURE_RELEASED);
			m_TcpPublicHandler.Invoke(messageType, DicBody);

			return true;
		}

		// The cast requires the packet field to be present and to hold an integer.
		int expAmount = (int)m_DataSet.GetPacketData(messageType, ePacket_BodyType_Client.ADMIN_ADD_EXP);

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

		CharacterInstanceData leaderCharacter = DATA_BASE.Character_Instance.GetCharacterData(DATA_BASE.User_Instance.SelectTreeIndex);
		// lastLevel is taken before AddExp so that ApplyCharacterLevelUp can apply every level
		// gained since then. AddExp returning true signals a level-up.
		int lastLevel = leaderCharacter != null ? leaderCharacter.LEVEL : 0;
		if (leaderCharacter != null && leaderCharacter.AddExp(expAmount, DATA_BASE.User_Instance.GetAccountLevel()))
		{
			DATA_BASE.ApplyCharacterLevelUp(leaderCharacter, lastLevel); 
			DATA_BASE.ApplyChangesByAcountLevel(); 
		}

		m_BodyMaker.SetChangeCharacter(DicBody, true);
		m_BodyMaker.SetChangeItem(DicBody, true);
		m_BodyMaker.SetSelfUserInfo(DicBody, false);
		m_TcpPublicHandler.Invoke(messageType, DicBody);

		return true;
	}

	/// <summary>
	/// First login stage. It answers NEW_ACCOUNT when LoadAccount finds no saved account for the
	/// player ID. Otherwise it answers success together with the account info and the game server
	/// info for the game mode.
	/// </summary>
	private bool _LoginLobby(eTCP_MessageType messageType, JSONNode recvBody)
	{
		DicBody.Clear();

		AccountInfoData clientInfo = m_DataSet.AccountInfo;
		if (string.IsNullOrEmpty(clientInfo.PlayerId))
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
		}
		else
		{
			if (string.IsNullOrEmpty(clientInfo.PlayerId))
			{
				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_LOGIN_ID);
			}
			else
			{
				// A login starts as at a new start (Init): from clean records, not the last player's (a new account's
				// creation saves them under his ID; the game login adds his own saved ones), with no checks until then.
				m_DataBase.InitData();
				m_bLogin = false;
				if (!m_DataBase.LoadAccount(clientInfo.PlayerId))
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_NEW_ACCOUNT);
				else
				{
					m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
					m_BodyMaker.SetAccountInfo(DicBody, DATA_BASE.AccountInfo);
					m_BodyMaker.SetGameServerInfo(DicBody, eGameMode.E_GAME_MODE_GAME, "127.0.0.1", 1);
				}
			}

			m_TcpPublicHandler.Invoke(messageType, DicBody);
		}

		return true;
	}

	/// <summary>
	/// Adopts the client-sent account info as the current account and copies its player ID into the
	/// user record. Nothing is saved in this method.
	/// </summary>
	private bool _AccountCreate(eTCP_MessageType messageType, object recvBody)
	{
		DicBody.Clear();

		AccountInfoData clientInfo = m_DataSet.AccountInfo;
		if (string.IsNullOrEmpty(clientInfo.PlayerId))
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_INVALID_PACKET);
			m_TcpPublicHandler.Invoke(messageType, DicBody);
		}
		else
		{
			if (string.IsNullOrEmpty(clientInfo.PlayerId))
			{
				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_LOGIN_ID);
			}
			else
			{
				DATA_BASE.AccountInfo = clientInfo;
				DATA_BASE.User_Instance.PLAYER_ID = clientInfo.PlayerId;

				m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
				m_BodyMaker.SetAccountInfo(DicBody, clientInfo);
				m_BodyMaker.SetGameServerInfo(DicBody, eGameMode.E_GAME_MODE_GAME, "127.0.0.1", 1);
			}

			m_TcpPublicHandler.Invoke(messageType, DicBody);
		}

		return true;
	}

	/// <summary>
	/// Starts the game login and always returns false, because the reply comes later. A missing
	/// player ID answers UNKNOWN_LOGIN_ID at once. Otherwise, after SERVER_MODE registers the
	/// player's database index, the m_DataBase.Load coroutine runs and calls _LoginComplete when it
	/// finishes.
	/// </summary>
	private bool _LoginGame(eTCP_MessageType messageType, object objectValue)
	{
		DicBody.Clear();

		AccountInfoData clientInfo = m_DataSet.AccountInfo;
		if (string.IsNullOrEmpty(clientInfo.PlayerId))
		{
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_UNKNOWN_LOGIN_ID);
			m_TcpPublicHandler.Invoke(messageType, DicBody);

			return false;
		}

		if (HavanaGlobal.SERVER_MODE)
		{
			ServerInterfaces.GameDatabaseManager.AddPlayerDBIndex(clientInfo, clientInfo.DatabaseIndex);

		}


		StartCoroutine(m_DataBase.Load(clientInfo.PlayerId, clientInfo.NickName, _LoginComplete));


		return false;
	}

	/// <summary>
	/// Grants the rewards of timed game events. Every instance of every GameEventType that passes
	/// CheckGiveReward, and whose template has m_autoGiveReward set, gets mail created from its
	/// login-reward post template, and then its GET_REWARD is set. Events without a template or a
	/// post template are skipped and left unmarked.
	/// </summary>
	public void ProcessTimeEvent()
	{
		foreach (GameEventType eventType in Enum.GetValues(typeof(GameEventType)))
		{
			List<GameEventInstance> gameEventList = DATA_BASE.GameEvent_Instance_Manager.GetGameEventList(eventType);
			if (gameEventList == null)
				continue;

			foreach (GameEventInstance gameEvent in gameEventList)
			{
				if (gameEvent.CheckGiveReward() == false)
					continue;

				GameEventTemplate temp = GameEventTemplate.GetTemplate(gameEvent.GAME_EVENT_ID);
				if (temp == null)
					continue;

				if (temp.m_autoGiveReward == false)
					continue;

				ePostReasonType postReasonType = ePostReasonType.GameEventTime;
				// The post template is looked up by the template's m_postTemplateKey together with
				// its m_index written as text.
				PostTemplateData postTemplate = BaseManager<PostTemplateManager>.Instance.GetLoginRewardPostTemplate(temp.m_postTemplateKey, temp.m_index.ToString());
				if (postTemplate == null)
					continue;

				PostBoxInstanceData[] postBox = DATA_BASE.PostBox_Instance.CreatePostBox(postTemplate, DATA_BASE, postReasonType);
				gameEvent.GET_REWARD = true;

				// Only SERVER_MODE writes a mail log, one per non-null post box entry created.
				if (HavanaGlobal.SERVER_MODE && postBox != null)
				{
					for (int i = 0; i < postBox.Length; i++)
					{
						PostBoxInstanceData pb = postBox[i];
						if (pb == null)
							continue;

						ServerInterfaces.GameLogManager.AddMailLog(DATA_BASE, eMailLogType.PostCreate, pb.TITLE, pb.ITEM_TID,
							pb.ITEM_COUNT, string.Empty, string.Empty);
					}
				}
			}
		}

	}

	/// <summary>
	/// Refreshes attendance rewards and writes them into DicBody. The order matters: the modified
	/// flags and expired types are cleared only after SetLoginRewardData has written them, so
	/// clearing earlier would send empty updates. Each updated attendance is then passed to
	/// _AttendanceCheck.
	/// </summary>
	public void UpdateAttendances(bool onlySendUpdatedData)
	{
		DATA_BASE.Login_Instance_Manager.UpdateAttendances();

		// The pooled lists go back to RecycledObjectPool when the using blocks dispose their
		// containers.
		using (ContainerObject<List<LogInReward_Instance>> containerAttendanceList = RecycledObjectPool.GetContainer<List<LogInReward_Instance>>())
		using (ContainerObject<List<LogInReward_Instance>> containerAttendances = RecycledObjectPool.GetContainer<List<LogInReward_Instance>>())
		{
			List<LogInReward_Instance> listAttendanceList = (List<LogInReward_Instance>)containerAttendanceList;
			List<LogInReward_Instance> listAttendances = (List<LogInReward_Instance>)containerAttendances;

			if (onlySendUpdatedData == false)  // 얘가 모든 출석보상데이터를 클라에게 보내준다. 
				DATA_BASE.Login_Instance_Manager.GetNotModified(ref listAttendanceList);

			DATA_BASE.Login_Instance_Manager.GetUpdatedData(ref listAttendances);

			m_BodyMaker.SetLoginRewardData(DicBody, listAttendanceList, listAttendances, DATA_BASE.Login_Instance_Manager.ExpiredTypes);
			DATA_BASE.Login_Instance_Manager.CompleteModifier();
			DATA_BASE.Login_Instance_Manager.CompleteExpireTypes();
			
			for(int i = 0 ; i < listAttendances.Count ; i ++)
				_AttendanceCheck(listAttendances[i]);
		}
	}


	/// <summary>
	/// Callback for the friend-list request. The work runs as a coroutine because the
	/// represent-info lookup must be waited on.
	/// </summary>
	void _LoginCompletePacketResult(string requester, eFriendMessageType messageType, JSONObject dicMessage)
	{
		StartCoroutine(_LoginCompletePacketResultCoroutine(requester, messageType, dicMessage));
	}

	/// <summary>
	/// Gathers the NICKNAME of each entry in the requester's UPDATE_DATA array, skipping
	/// non-objects and empty names. It fetches the represent info for all of them in one call,
	/// waits for it, and then sends the friend data as an ECHO message.
	/// </summary>
	IEnumerator _LoginCompletePacketResultCoroutine(string requester, eFriendMessageType messageType, JSONObject dicMessage)
	{
		// 친구들 정보에서 RepresentNickname을 구해서 RepresentInfo 정보를 구한다.
		JSONObject dicFriendInfo = JSONDataStruct.GetDataObject<JSONObject>(dicMessage, requester);
		JSONArray arrUpdateData = JSONDataStruct.GetDataObject<JSONArray>(dicFriendInfo, BaseInstanceManager.UPDATE_DATA);

		using (ContainerObject<List<string>> tempList1 = RecycledObjectPool.GetContainer<List<string>>())
		using (ContainerObject<List<RepresentInstance>> tempList2 = RecycledObjectPool.GetContainer<List<RepresentInstance>>())
		{
			List<string> listFriend = (List<string>)tempList1;
			List<RepresentInstance> listRepresent = (List<RepresentInstance>)tempList2;

			listFriend.Clear();
			listRepresent.Clear();

			if (arrUpdateData != null)
			{
				for (int i = 0; i < arrUpdateData.Count; ++i)
				{
					JSONObject dicData = arrUpdateData[i] as JSONObject;
					if (dicData == null)
						continue;

					string representNickname = JSONDataStruct.GetDataString(dicData, "NICKNAME");
					if (string.IsNullOrEmpty(representNickname))
						continue;

					FriendInstanceData data = FriendInstanceData.ParseToInstance(dicData);
					listFriend.Add(representNickname);
				}
			}

			// With no names, the lookup is skipped and the reply carries an empty represent list.
			if (listFriend.Count > 0)
			{
				Coroutine co = ServerInterfaces.RepresentInfoManager.GetRepresentInfoList(listFriend, listRepresent);
				yield return co;
			}

			// DicBody is cleared only after the wait, just before the reply is built.
			DicBody.Clear();
			m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);
			ServerBodyMaker.SetFriendData(DicBody, dicFriendInfo, listRepresent);
			m_TcpPublicHandler.Invoke(eTCP_MessageType.ECHO, DicBody);
		}

		yield break;
	}

	/// <summary>
	/// Rebuilds the full login reply for a reconnect from the database already in memory, without
	/// reloading it. Unlike _LoginComplete, it also requests the recommend list, writes no connect
	/// log and sends no chat-server info, and it sets m_bLogin before the emergence and guild
	/// steps.
	/// </summary>
	public void _ReConnectLogin()
	{
		DicBody.Clear();

		BaseManager<Client_FriendManager>.Instance.Send_GetUserFriend(DATA_BASE.NICK_NAME, false, _LoginCompletePacketResult);
		BaseManager<Client_FriendManager>.Instance.Send_RecommendList(DATA_BASE.NICK_NAME, _RefreshRecommendList);

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

		// These state updates run before the Set* calls, so the reply built below includes their
		// results.
		DATA_BASE.CheckTimeRelatedInstances();
		DATA_BASE.Mission_Instance.ApplyCustomDataAll(DATA_BASE);
		DATA_BASE.User_Instance.LastLoginTicks = DateTime.Now.Ticks;
		DATA_BASE.RepresentFresh = true;

		m_BodyMaker.SetSelfUserInfo(DicBody, true);
		UpdateAttendances(false);
		m_BodyMaker.SetInventorySlotChange(DicBody);
		m_BodyMaker.SetChangeItem(DicBody, false);
		m_BodyMaker.SetChangeCharacter(DicBody, false);
		m_BodyMaker.SetCharacterSkillAll(DicBody);
		m_BodyMaker.SetCharacterSkillTreeAll(DicBody);
		m_BodyMaker.SetSkillTreePointAll(DicBody);
		m_BodyMaker.SetStageAll(DicBody);
		m_BodyMaker.SetAllCorpsData(DicBody);
		m_BodyMaker.SetAllCampData(DicBody);

		m_BodyMaker.SetChangePostBox(DicBody, false);
		// AllCheck runs between the post box section and the mission section, so the mission
		// changes it produces are included in the reply.
		DATA_BASE.Mission_Instance.AllCheck(DATA_BASE);
		m_BodyMaker.SetChangeMission(DicBody, false);
		m_BodyMaker.SetAllShop(DicBody);
		m_BodyMaker.SetResendPacketData(DicBody, SendedPacket);
		m_BodyMaker.SetOperateData(DicBody);

		m_BodyMaker.SetChangeBooster(DicBody, false);
		m_BodyMaker.SetEmergenceInstance(DicBody);
		m_BodyMaker.SetGameEventInstance(DicBody);
		m_BodyMaker.SetBillingInstance(DicBody);
		m_TcpPublicHandler.Invoke(eTCP_MessageType.LOGIN_GAME, DicBody);

		m_bLogin = true;

		DATA_BASE.EmergenceRaid_Instance.UUID = DATA_BASE.USER_UUID;
		DATA_BASE.EmergenceRaid_Instance.UserUUID = DATA_BASE.User_Instance.UUID;
		BaseManager<Client_EmergenceManager>.Instance.Send_GetEmergenceInfo(DATA_BASE.PLAYER_ID, _EmergenceRaidListRefreshComplete);

		// 길드 소속이면 길드 온라인 상태 변경
		if (HavanaGlobal.SERVER_MODE && !string.IsNullOrEmpty(DATA_BASE.RepresentInfo_Instance.GuildName))
		{
			BaseManager<GuildManager>.Instance.LoginGuildMember(DATA_BASE);
		}
		// Once the reply has been sent, its dictionary is disposed and replaced with a new one.
		m_dicBody.Dispose();
		m_dicBody = JSONDataStruct.MakeDictionary();

		// Resetting the sequence and recording LOGIN_GAME as the current message type marks the
		// login as the last processed packet before the save.
		m_CurrProcessPacketSequence = 0;
		m_DataBase.CurrentProcessMessageType = eTCP_MessageType.LOGIN_GAME;
		DATA_BASE.Save();

		// A packet kept in AfterLoadingProcessPacket during loading is copied out, and the slot is
		// cleared before the packet is replayed through ReceivedMessage, so it is handled once.
		if (!AfterLoadingProcessPacket.IsEmpty)
		{
			uint sequenceNumber = AfterLoadingProcessPacket.SequenceNum;
			eTCP_MessageType messageType = AfterLoadingProcessPacket.MessageType;
			string messageData = AfterLoadingProcessPacket.MessageData;
			AfterLoadingProcessPacket.Clear();
			ReceivedMessage(sequenceNumber, messageType, messageData);
		}
	}

	/// <summary>
	/// Callback of the database load started by _LoginGame. In SERVER_MODE it first writes a
	/// connect log. It then builds the same full state reply as _ReConnectLogin, sets m_bLogin,
	/// saves, and replays any parked packet. In SERVER_MODE it finally sends the chat-server info
	/// to the client.
	/// </summary>
	public void _LoginComplete()  // 게임접속 DB에서 Load 해온것들 처리
	{
		DicBody.Clear();
		BaseManager<Client_FriendManager>.Instance.Send_GetUserFriend(DATA_BASE.NICK_NAME, false, _LoginCompletePacketResult);
		
		if (HavanaGlobal.SERVER_MODE)
		{
			// A player with no main characters is logged as NewAccount; anyone else is logged as
			// Login.
			if (DATA_BASE.Character_Instance.GetMainCharacterList(true).Count == 0)
				ServerInterfaces.GameLogManager.AddConnectLog(DATA_BASE, eConnectLogType.NewAccount, string.Empty);
			else
				ServerInterfaces.GameLogManager.AddConnectLog(DATA_BASE, eConnectLogType.Login, string.Empty);
		}

		m_BodyMaker.SetPacketResult(DicBody, ePacketResult.PACKET_RESULT_SUCCESSED);

		DATA_BASE.CheckTimeRelatedInstances();
		DATA_BASE.Mission_Instance.ApplyCustomDataAll(DATA_BASE);
		DATA_BASE.User_Instance.LastLoginTicks = DateTime.Now.Ticks;
		DATA_BASE.RepresentFresh = true;

		m_BodyMaker.SetSelfUserInfo(DicBody, true);
		UpdateAttendances(false);
		m_BodyMaker.SetInventorySlotChange(DicBody);
		m_BodyMaker.SetChangeItem(DicBody, false);
		m_BodyMaker.SetChangeCharacter(DicBody, false);
		m_BodyMaker.SetCharacterSkillAll(DicBody);
		m_BodyMaker.SetCharacterSkillTreeAll(DicBody);
		m_BodyMaker.SetSkillTreePointAll(DicBody);
		m_BodyMaker.SetStageAll(DicBody);
		m_BodyMaker.SetAllCorpsData(DicBody);
		m_BodyMaker.SetAllCampData(DicBody);

		m_BodyMaker.SetChangePostBox(DicBody, false);
		DATA_BASE.Mission_Instance.AllCheck(DATA_BASE);
		m_BodyMaker.SetChangeMission(DicBody, false);
		m_BodyMaker.SetAllShop(DicBody);
		m_BodyMaker.SetResendPacketData(DicBody, SendedPacket);
		m_BodyMaker.SetOperateData(DicBody);

		m_BodyMaker.SetChangeBooster(DicBody, false);
		m_BodyMaker.SetEmergenceInstance(DicBody);
		m_BodyMaker.SetGameEventInstance(DicBody);
		m_BodyMaker.SetBillingInstance(DicBody);
		m_TcpPublicHandler.Invoke(eTCP_MessageType.LOGIN_GAME, DicBody);

		DATA_BASE.EmergenceRaid_Instance.UUID = DATA_BASE.USER_UUID;
		DATA_BASE.EmergenceRaid_Instance.UserUUID = DATA_BASE.User_Instance.UUID;
		BaseManager<Client_EmergenceManager>.Instance.Send_GetEmergenceInfo(DATA_BASE.PLAYER_ID, _EmergenceRaidListRefreshComplete);

		// 길드 소속이면 길드 온라인 상태 변경
		if (HavanaGlobal.SERVER_MODE && !string.IsNullOrEmpty(DATA_BASE.RepresentInfo_Instance.GuildName))
		{
			BaseManager<GuildManager>.Instance.LoginGuildMember(DATA_BASE);
		}

		m_bLogin = true;

		m_dicBody.Dispose();
		m_dicBody = JSONDataStruct.MakeDictionary();

		m_CurrProcessPacketSequence = 0;
		m_DataBase.CurrentProcessMessageType = eTCP_MessageType.LOGIN_GAME;
		DATA_BASE.Save();

		if (!AfterLoadingProcessPacket.IsEmpty)
		{
			uint sequenceNumber = AfterLoadingProcessPacket.SequenceNum;
			eTCP_MessageType messageType = AfterLoadingProcessPacket.MessageType;
			string messageData = AfterLoadingProcessPacket.MessageData;
			AfterLoadingProcessPacket.Clear();
			ReceivedMessage(sequenceNumber, messageType, messageData);
		}

		if (HavanaGlobal.SERVER_MODE)
		{
			// 클라이언트로 채팅서버 정보 보내기

			ServerInterfaces.GameServerManager.SendChatServerInfoToClient(DATA_BASE.PLAYER_ID);
		}
	}
}
