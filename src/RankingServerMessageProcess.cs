/*
 * Routes ranking-server requests for arena, world boss and account withdrawal to one handler per
 * message type, and sends each reply back as JSON text. ReceivedRankingMessage picks the handler
 * from the message type. The handler checks the parsed JSON array, reads or changes the managers
 * held in the static properties, and writes its payload into a reply body. The dispatcher then
 * writes the handler's result name into that body and sends it through the given
 * RankingServerMessage. Reply bodies are reused per requester, and several arena handlers fill two
 * shared static JSON containers, so each body must be serialized before the next handler runs. The
 * managers must be assigned before any message arrives, because the handlers call them without
 * null checks.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// 랭킹서버 메시지별 처리 정의.
/// MP데이터의 수신은 별도 함수 없이 Received함수에서 바로 호출
/// </summary>
public static class RankingServerMessageProcess
{
	#region Arena
	/// <summary>
	/// Holds one reply body per requester. A body is created the first time a requester is seen and
	/// cleared on each later message, so keys from an earlier reply never carry over. Entries are
	/// added here but never removed, so the map holds one body per distinct requester.
	/// </summary>
	static JSONObject						s_dicMessageByRequester	= new JSONObject();

	/// <summary>
	/// This is the arena backend used by every arena handler and by the withdrawal handler. The
	/// dummy enemy-list path also requires it to be a VirtualArenaRankingManager and returns
	/// System_Error otherwise.
	/// </summary>
	public static IArenaRankingManager		ArenaRankingManager { get; set; }

	//================================================================================
	//	ARENA DATA
	//================================================================================
	static JSONObject						s_tempDic		= new JSONObject();
	/// <summary>
	/// These are scratch containers shared by the enemy-list and history handlers. Each use clears
	/// them first and then adds them into a body by reference. Their contents therefore stay
	/// correct only until the next clear, and ReceivedRankingMessage serializes the body right
	/// after the handler returns, which relies on messages being handled one at a time.
	/// </summary>
	static JSONArray						s_tempListDic	= new JSONArray();

	//================================================================================
	//	WORLD BOSS
	//================================================================================
	public static IWorldBossRankingManager	WorldBossRankingManager { get; set; }

	//================================================================================
	//	EMERGENCE RAID
	//================================================================================
	public static IEmergenceRaidRankingManager	EmergenceRaidRankingManager { get; set; }
	#endregion

	//================================================================================
	//	MESSAGE PROCESS
	//================================================================================
	public static void ReceivedRankingMessage(string requester, eRankingMessageType messageType,
											  JSONNode parsedMessage, RankingServerMessage rankingServerMessage)
	{
		// Without a requester there is no body slot, and without the sender the reply cannot go
		// out, so the message is dropped and no reply is sent.
		if(string.IsNullOrEmpty(requester) == true || null == rankingServerMessage)
			return;

		// The first message from a requester creates its reusable body, and later messages find it
		// already present.
		if(JSONDataStruct.ContainsKey(s_dicMessageByRequester, requester) == false)
			s_dicMessageByRequester.Add(requester, new JSONObject());

        // The cast succeeds because only JSONObject values are ever stored under requester keys.
        JSONObject body = s_dicMessageByRequester[requester] as JSONObject;
        body.Clear();

        // Result is set to an empty string before the handler runs, so the key exists from the
        // start. It is overwritten with the handler's result name after the switch.
        body[eRankingMessageBody.Result.ToString()]	= string.Empty;

		eRankingMessageResult	result	= eRankingMessageResult.None;

		// Every handler gets the same body and the raw parsed message and returns a result code.
		// Handlers add payload keys mostly on their success paths, so a failure reply usually
		// carries only the Result key.
		switch(messageType)
		{
		case eRankingMessageType.CheatArenaScore:	result	= _Cheat_ArenaScore(body, parsedMessage);			break;
		case eRankingMessageType.CheatArenaReward:	result	= _Cheat_ArenaReward(body, parsedMessage);			break;
		case eRankingMessageType.ArenaGetInstance:	result	= _ArenaGetInstance(body, parsedMessage);			break;
		case eRankingMessageType.ArenaChangeEnemyList:	result	= _ArenaChangeEnemyList(body, parsedMessage);		break;
		case eRankingMessageType.ArenaRefreshEnemyList:	result	= _ArenaRefreshEnemyList(body, parsedMessage);		break;
		case eRankingMessageType.ArenaTeamSimpleInfo:	result	= _ArenaTeamSimpleInfo(body, parsedMessage);		break;
		case eRankingMessageType.ArenaTeamDetailInfo:	result	= _ArenaTeamDetailInfo(body, parsedMessage);		break;
		case eRankingMessageType.ArenaHistoryList:	result	= _ArenaHistoryList(body, parsedMessage);			break;
		case eRankingMessageType.ArenaBattleResult:	result	= _ArenaBattleResult(body, parsedMessage);			break;
		case eRankingMessageType.ArenaSeasonReward:	result	= _ArenaSeasonReward(body, parsedMessage);			break;
		case eRankingMessageType.ArenaDefenceTeam:	result	= _ArenaDefenceTeam(body, parsedMessage);			break;

		case eRankingMessageType.WorldBossGetInstance:		result	= _WorldBossGetInstance(body, parsedMessage);		break;
		case eRankingMessageType.WorldBossGetInstanceList:		result	= _WorldBossGetInstanceList(body, parsedMessage);	break;
		case eRankingMessageType.WorldBossUpdateInstance:		result	= _WorldBossUpdateInstance(body, parsedMessage);	break;
		case eRankingMessageType.WorldBossSeasonReward:		result	= _WorldBossSeasonReward(body, parsedMessage);		break;
		case eRankingMessageType.WorldBossGetInstanceByUserUUID:		result	= _WorldBossGetInstanceByUserUUID(body, parsedMessage);		break;
		case eRankingMessageType.worldBossGetRanking :		result	= _WorldBossGetRanking(body, parsedMessage);		break;

		case eRankingMessageType.Withdraw :		result	= _WithdrawGame (body, parsedMessage); break;

		// Returning here skips SendResult, so an unlisted type gets no reply at all. A handler
		// failure, by contrast, still sends its error code.
		default:	return;	// 아무 처리 없이 패킷 버린다.
		}

		// The result is sent as its enum name, for example "Invalid_Packet". The whole body, with
		// any payload, becomes one JSON string.
		body[eRankingMessageBody.Result.ToString()]	= result.ToString();
		rankingServerMessage.SendResult(requester, messageType, body.ToString());
	}

	//================================================================================
	//	ARENA
	//================================================================================
	static eRankingMessageResult	_Cheat_ArenaScore(JSONObject body, JSONNode parsedMessage)
	{
		// Expects [arenaUUID, score]. A score of 0 is accepted, and any negative score gives
		// Invalid_Packet.
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		if(null == recvMessage || recvMessage.Count != 2)
			return eRankingMessageResult.Invalid_Packet;

		string	arenaUUID	= recvMessage[0];
		float	score		= recvMessage[1].AsFloat;
		if(string.IsNullOrEmpty(arenaUUID) || 0.0f > score)
			return eRankingMessageResult.Invalid_Packet;

		// The player is looked up with an empty nickname and guild, as in every arena handler
		// except _ArenaGetInstance.
		ArenaInstance	arenaInstance	= ArenaRankingManager.AddOrGetArenaPlayer(arenaUUID, string.Empty, string.Empty);
		if(null == arenaInstance || arenaInstance.IsEmpty)
			return eRankingMessageResult.Invalid_Packet;

		// The score is set before UpdateRanking so the ranking is recomputed from the new value.
		// CurrentSeasonPlay is set only after the ranking update has run.
		arenaInstance.ArenaScore	= score;
		ArenaRankingManager.UpdateRanking(arenaInstance);
		arenaInstance.CurrentSeasonPlay	= true;

		// The reply carries the player's full state after the change.
		body.Add(eRankingMessageBody.ArenaInstance.ToString(), arenaInstance.ToDictionary());
		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_Cheat_ArenaReward(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects [arenaUUID, score, ranking]. The ranking must be at least 1, so 0 or a negative
		// rank is rejected, while a score of 0 is allowed.
		if(null == recvMessage || recvMessage.Count != 3)
			return eRankingMessageResult.Invalid_Packet;

		string	arenaUUID	= recvMessage[0];
		float	score		= recvMessage[1].AsFloat;
		int		ranking		= recvMessage[2].AsInt;
		if(string.IsNullOrEmpty(arenaUUID) || 0.0f > score || 0 >= ranking)
			return eRankingMessageResult.Invalid_Packet;

		ArenaInstance	arenaInstance	= ArenaRankingManager.AddOrGetArenaPlayer(arenaUUID, string.Empty, string.Empty);
		if(null == arenaInstance || arenaInstance.IsEmpty)
			return eRankingMessageResult.Invalid_Packet;

		// Writes the previous-season fields directly and sets the reward flag without running any
		// ranking update. The rate is always 100.0, whatever ranking was given.
		arenaInstance.PrevSeasonArenaScore		= score;
		arenaInstance.PrevSeasonRanking			= ranking;
		arenaInstance.PrevSeasonRankingRate		= 100.0f;
		arenaInstance.SeasonRewardExists		= true;

		body.Add(eRankingMessageBody.ArenaInstance.ToString(), arenaInstance.ToDictionary());
		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_ArenaGetInstance(JSONObject body, JSONNode parsedMessage)
	{
		// Check Param
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects [arenaUUID, nickName, guildUUID]. This is the only arena handler that passes a
		// real nickname and guild to AddOrGetArenaPlayer.
		if(null == recvMessage || recvMessage.Count != 3)
			return eRankingMessageResult.Invalid_Packet;

		string	arenaUUID	= recvMessage[0];
		string	nickName	= recvMessage[1];
		string	guildUUID	= recvMessage[2];	// Guild가 없는 경우가 생길 수 있기 때문에 Empty체크 하지 않는다.

		if(string.IsNullOrEmpty(arenaUUID))
			return eRankingMessageResult.Invalid_ArenaUUID;

		ArenaInstance			arenaInstance	= ArenaRankingManager.AddOrGetArenaPlayer(arenaUUID, nickName, guildUUID);
		// A null instance and an IsEmpty instance both give Invalid_ArenaUUID, so the reply does
		// not tell the two cases apart.
		if(null == arenaInstance || arenaInstance.IsEmpty)
			return eRankingMessageResult.Invalid_ArenaUUID;

		body.Add(eRankingMessageBody.ArenaInstance.ToString(), arenaInstance.ToDictionary());
		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_ArenaChangeEnemyList(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray recvMessage = parsedMessage as JSONArray;
		// Expects exactly [arenaUUID].
		if(null == recvMessage || recvMessage.Count != 1)
			return eRankingMessageResult.Invalid_Packet;

        string arenaUUID = recvMessage[0];

		if(string.IsNullOrEmpty(arenaUUID))
			return eRankingMessageResult.Invalid_ArenaUUID;

		// SERVER_MODE picks where the enemies come from. False builds generated dummy opponents,
		// and true reads the player's stored enemy list from the manager.
		if (HavanaGlobal.SERVER_MODE == false)
			return _ChangeEnemyList_Virtual(body, arenaUUID);
		else
			return _ChangeEnemyList_Real(body, arenaUUID);
	}

	static eRankingMessageResult _ChangeEnemyList_Virtual(JSONObject body, JSONNode arenaUUID)
	{
		// Only a VirtualArenaRankingManager can create dummy opponents, so any other manager type
		// returns System_Error before anything is touched.
		if((ArenaRankingManager is VirtualArenaRankingManager) == false)
			return eRankingMessageResult.System_Error;

		// arenaUUID arrives as a JSONNode through SimpleJSON's implicit string conversion and
		// converts back to a string for these calls.
		if(string.IsNullOrEmpty(arenaUUID))
			return eRankingMessageResult.Invalid_ArenaUUID;

		ArenaInstance	arenaInstance	= ArenaRankingManager.AddOrGetArenaPlayer(arenaUUID, string.Empty, string.Empty);
		if(null == arenaInstance || arenaInstance.IsEmpty)
			return eRankingMessageResult.Invalid_ArenaUUID;

		s_tempDic.Clear();
		s_tempListDic.Clear();

		// Requests 10 dummy opponents and skips any null result. The list can therefore hold fewer
		// than 10 entries; for example, two failures give 8.
		for(int _i = 0; _i < 10; ++_i)
		{
			ArenaTeamInstance	dummyInstance	= BaseManager<VirtualArenaRankingManager>.Instance.CreateDummyCharacter(0);
			if(null == dummyInstance)
				continue;

			s_tempListDic.Add(dummyInstance.ToDictionarySimple());
		}

		// The enemy array is wrapped in an object with a Clear flag. The flag is true on both
		// change paths and false in _ArenaRefreshEnemyList.
		s_tempDic.Add("Clear", true);
		s_tempDic.Add("EnemyList", s_tempListDic);

		// UpdateHighRanker runs after the dummies are created and before the player's state is
		// written into the body.
		BaseManager<VirtualArenaRankingManager>.Instance.UpdateHighRanker();

		body.Add(eRankingMessageBody.ArenaInstance.ToString(), arenaInstance.ToDictionary());
		body.Add(eRankingMessageBody.ArenaEnemyList.ToString(), s_tempDic);
		// Records DateTime.Now in ticks (100-nanosecond units of local time) as the time the list
		// was built. The refresh handler does not send this key.
		body.Add(eRankingMessageBody.ArenaEnemyListInitTime.ToString(), DateTime.Now.Ticks);

		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_ChangeEnemyList_Real(JSONObject body, string arenaUUID)
	{
		if(string.IsNullOrEmpty(arenaUUID))
			return eRankingMessageResult.Invalid_ArenaUUID;

		ArenaInstance	arenaInstance	= ArenaRankingManager.AddOrGetArenaPlayer(arenaUUID, string.Empty, string.Empty);
		if(null == arenaInstance || arenaInstance.IsEmpty)
			return eRankingMessageResult.Invalid_ArenaUUID;

		s_tempDic.Clear();
		s_tempListDic.Clear();

		// A null list means the manager failed and gives System_Error. An empty array still
		// succeeds and sends an empty EnemyList.
		string[]	enemyList	= ArenaRankingManager.GetEnemyList(arenaUUID);
		if(null == enemyList)
			return eRankingMessageResult.System_Error;

		foreach(string enemyUUID in enemyList)
		{
			// Blank IDs are dropped without error. Enemies whose arena or team part is empty are
			// dropped too, so the reply can hold fewer entries than GetEnemyList returned.
			if(string.IsNullOrEmpty(enemyUUID))
				continue;

			ArenaTeamInstance	enemyInstance	= ArenaRankingManager.GetArenaTeamInfo(enemyUUID);
			if(null == enemyInstance || enemyInstance.ArenaInfo.IsEmpty || enemyInstance.TeamInfo.IsEmpty)
				continue;

			s_tempListDic.Add(enemyInstance.ToDictionarySimple());
		}

		s_tempDic.Add("Clear", true);
		s_tempDic.Add("EnemyList", s_tempListDic);

		body.Add(eRankingMessageBody.ArenaInstance.ToString(), arenaInstance.ToDictionary());
		body.Add(eRankingMessageBody.ArenaEnemyList.ToString(), s_tempDic);
		body.Add(eRankingMessageBody.ArenaEnemyListInitTime.ToString(), DateTime.Now.Ticks);

		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_ArenaRefreshEnemyList(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects [arenaUUID, [teamUUID, ...]]. The second element must itself be a JSON array, or
		// the handler returns Invalid_Packet.
		if(null == recvMessage || recvMessage.Count != 2)
			return eRankingMessageResult.Invalid_Packet;

		string	arenaUUID	= recvMessage[0];

		ArenaInstance	arenaInstance	= ArenaRankingManager.AddOrGetArenaPlayer(arenaUUID, string.Empty, string.Empty);
		// Only a null instance is rejected here. The arena UUID is not checked for emptiness
		// before the lookup.
		if(null == arenaInstance)
			return eRankingMessageResult.Invalid_ArenaUUID;

		JSONArray	listRefreshUUID	= recvMessage[1] as JSONArray;
		if(null == listRefreshUUID)
			return eRankingMessageResult.Invalid_Packet;

		s_tempDic.Clear();
		s_tempListDic.Clear();

		// Each requested ID is looked up on its own. Blank IDs and teams with empty TeamInfo are
		// skipped, so asking for 3 IDs where one is blank returns at most 2 entries.
		for(int _i = 0; _i < listRefreshUUID.Count; ++_i)
		{
			string	refreshUUID	= (string)listRefreshUUID[_i];
			if(string.IsNullOrEmpty(refreshUUID))
				continue;

			ArenaTeamInstance	teamInstance	= ArenaRankingManager.GetArenaTeamInfo(refreshUUID);
			if(null == teamInstance || teamInstance.TeamInfo.IsEmpty)
				continue;

			s_tempListDic.Add(teamInstance.ToDictionarySimple());
		}

		// Clear is false here, while both change paths send true with the same EnemyList key.
		s_tempDic.Add("Clear", false);
		s_tempDic.Add("EnemyList", s_tempListDic);

		body.Add(eRankingMessageBody.ArenaInstance.ToString(), arenaInstance.ToDictionary());
		body.Add(eRankingMessageBody.ArenaEnemyList.ToString(), s_tempDic);

		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_ArenaTeamSimpleInfo(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		if(null == recvMessage || recvMessage.Count != 1)
			return eRankingMessageResult.Invalid_Packet;

		string	arenaUUID	= recvMessage[0];
		if(string.IsNullOrEmpty(arenaUUID))
			return eRankingMessageResult.Invalid_ArenaUUID;

		// Reads the team directly by arenaUUID, without AddOrGetArenaPlayer. A null team, or one
		// whose arena or team part is empty, gives Invalid_ArenaTeam.
		ArenaTeamInstance	teamInstance	= ArenaRankingManager.GetArenaTeamInfo(arenaUUID);
		if(null == teamInstance || teamInstance.ArenaInfo.IsEmpty || teamInstance.TeamInfo.IsEmpty)
			return eRankingMessageResult.Invalid_ArenaTeam;
		
		// Sends the simple form. _ArenaTeamDetailInfo runs the same checks but sends the full
		// ToDictionary form under its own key.
		body.Add(eRankingMessageBody.ArenaTeamSimpleInfo.ToString(), teamInstance.ToDictionarySimple());

		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_ArenaTeamDetailInfo(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		if(null == recvMessage || recvMessage.Count != 1)
			return eRankingMessageResult.Invalid_Packet;

		string	arenaUUID	= recvMessage[0];
		if(string.IsNullOrEmpty(arenaUUID))
			return eRankingMessageResult.Invalid_ArenaUUID;

		ArenaTeamInstance	teamInstance	= ArenaRankingManager.GetArenaTeamInfo(arenaUUID);
		if(null == teamInstance || teamInstance.ArenaInfo.IsEmpty || teamInstance.TeamInfo.IsEmpty)
			return eRankingMessageResult.Invalid_ArenaTeam;

		body.Add(eRankingMessageBody.ArenaTeamDetailInfo.ToString(), teamInstance.ToDictionary());

		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_ArenaHistoryList(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		if(null == recvMessage || recvMessage.Count != 1)
			return eRankingMessageResult.Invalid_Packet;

		string	arenaUUID	= recvMessage[0];
		ArenaInstance	arenaInstance	= ArenaRankingManager.AddOrGetArenaPlayer(arenaUUID, string.Empty, string.Empty);
		// Short-circuit evaluation means the history list is written only when the instance is
		// valid. A failed history lookup also reports Invalid_ArenaUUID.
		if(null == arenaInstance || arenaInstance.IsEmpty || SetBodyArenaHistoryList(body, arenaUUID) == false)
			return eRankingMessageResult.Invalid_ArenaUUID;

		body.Add(eRankingMessageBody.ArenaInstance.ToString(), arenaInstance.ToDictionary());

		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_ArenaBattleResult(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects six elements: attacker ID, defender ID, attack type as an int, battle result as
		// an int, and the two teams, each as a JSON string in the simple team format.
		if(null == recvMessage || recvMessage.Count != 6)
			return eRankingMessageResult.Invalid_Packet;

		string	attackUUID	= recvMessage[0];
		string	receiveUUID	= recvMessage[1];

		eArenaBattleAttackType	battleType		= (eArenaBattleAttackType)recvMessage[2].AsInt;
		eArenaBattleResult		battleResult	= (eArenaBattleResult)recvMessage[3].AsInt;

		// The "as JSONString" cast gives null when an element is not a JSON string, for example
		// when a team is sent as an embedded object.
		ArenaTeam	attackTeam	= ArenaTeam.ParseToInstanceSimple(recvMessage[4] as JSONString);
		ArenaTeam	receiveTeam	= ArenaTeam.ParseToInstanceSimple(recvMessage[5] as JSONString);

		// The elements are parsed before they are checked, but nothing is changed until every
		// check below passes.
		if(string.IsNullOrEmpty(attackUUID) || string.IsNullOrEmpty(receiveUUID))
			return eRankingMessageResult.Invalid_ArenaUUID;

		if(battleResult == eArenaBattleResult.NONE)
			return eRankingMessageResult.Invalid_ArenaBattleResult;

		if(null == attackTeam || attackTeam.IsEmpty || null == receiveTeam || receiveTeam.IsEmpty)
			return eRankingMessageResult.Invalid_ArenaTeam;

		// Only ATTACK and REVENGE map to an attacker history type. Any other attack type is
		// rejected before any score is read.
		eArenaHistoryType	attackHistoryType	= eArenaHistoryType.NONE;
 		switch(battleType)
 		{
		case eArenaBattleAttackType.ATTACK:		attackHistoryType	= eArenaHistoryType.ATTACK;		break;
		case eArenaBattleAttackType.REVENGE:	attackHistoryType	= eArenaHistoryType.REVENGE;	break;
		default:								return eRankingMessageResult.Invalid_ArenaBattleAttackType;
 		}

		// Subtracting 0.49 before rounding drops most fractions: 1000.7 becomes
		// RoundToInt(1000.21) = 1000. A returned -1.0 becomes RoundToInt(-1.49) = -1, which the
		// check below rejects.
		int	attackCurrentScore	= Mathf.RoundToInt(ArenaRankingManager.GetPlayerScore(attackUUID) - 0.49f);
		int	receiveCurrentScore	= Mathf.RoundToInt(ArenaRankingManager.GetPlayerScore(receiveUUID) - 0.49f);
		// If either side reads as -1, the handler returns Invalid_ArenaUUID before any score
		// changes.
		if(attackCurrentScore == -1 || receiveCurrentScore == -1)
			return eRankingMessageResult.Invalid_ArenaUUID;

		bool	setResult	= false;
		// SUCCESS passes the attacker first, and FAILED passes the defender first. Any other
		// battle result (NONE was rejected above) leaves setResult false and gives System_Error.
		if(battleResult == eArenaBattleResult.SUCCESS)			setResult	= ArenaRankingManager.SetArenaResult(attackUUID, receiveUUID);
		else if(battleResult == eArenaBattleResult.FAILED)		setResult	= ArenaRankingManager.SetArenaResult(receiveUUID, attackUUID);

		if(setResult == false)
			return eRankingMessageResult.System_Error;

		// Both instances are fetched after SetArenaResult, so their ArenaScore already holds the
		// post-battle values.
		ArenaInstance	attackInstance	= ArenaRankingManager.AddOrGetArenaPlayer(attackUUID, string.Empty, string.Empty);
		ArenaInstance	receiveInstance	= ArenaRankingManager.AddOrGetArenaPlayer(receiveUUID, string.Empty, string.Empty);

		// The score change is the new rounded score minus the pre-battle rounded score. For
		// example, 1000.0 before and 1012.0 after gives 12, and a loss gives a negative value.
		int				score			= Mathf.RoundToInt(attackInstance.ArenaScore - 0.49f) - attackCurrentScore;

		// The attacker's history lists its own team first, then the defender's. Both pre-battle
		// scores are passed in the same own-then-opponent order.
		ArenaRankingManager.CreateArenaHistory(attackUUID, attackInstance, attackTeam.ListTeamSimpleInfo,
			receiveInstance, receiveTeam.ListTeamSimpleInfo, score, attackCurrentScore, receiveCurrentScore,
			attackHistoryType, battleResult);

		// The same change is computed for the defender from its own scores. The result is then
		// flipped, SUCCESS to FAILED and FAILED to SUCCESS, so each side's history records the
		// outcome from its own view.
		score		= Mathf.RoundToInt(receiveInstance.ArenaScore - 0.49f) - receiveCurrentScore;
		battleResult	= (battleResult == eArenaBattleResult.SUCCESS) ? eArenaBattleResult.FAILED : eArenaBattleResult.SUCCESS;

		// The defender's entry always uses DEFENCE, whether the attack type was ATTACK or REVENGE.
		ArenaRankingManager.CreateArenaHistory(receiveUUID, receiveInstance, receiveTeam.ListTeamSimpleInfo,
			attackInstance, attackTeam.ListTeamSimpleInfo, score, receiveCurrentScore, attackCurrentScore,
			eArenaHistoryType.DEFENCE, battleResult);

		// Only the attacker is marked as having played this season. The defender's flag is left
		// unchanged.
		attackInstance.CurrentSeasonPlay	= true;

		body.Add(eRankingMessageBody.ArenaInstance.ToString(), attackInstance.ToDictionary());

		// The attacker's history list is added to the reply. The return value is ignored, so if no
		// history manager exists the reply still reports Success, just without the list.
		SetBodyArenaHistoryList(body, attackUUID);

		return eRankingMessageResult.Success;
	}

	static bool	SetBodyArenaHistoryList(JSONObject body, string arenaUUID)
	{
		// Returns false without touching the body when the ID is empty or no history manager
		// exists. Otherwise it always adds the key, even as an empty array.
		if(null == body || string.IsNullOrEmpty(arenaUUID))
			return false;

		ArenaHistoryInstanceManager	historyManager	= ArenaRankingManager.GetHistoryManager(arenaUUID);
		if(null == historyManager)
			return false;

		// Clearing the shared array would also empty any enemy list already placed in the same
		// body, because that list points to this same array.
		s_tempListDic.Clear();

		// Null and IsEmpty history entries are skipped, so the sent list can be shorter than
		// ListHistory.
		foreach(ArenaHistoryInstance historyInstance in historyManager.ListHistory)
		{
			if(null == historyInstance || historyInstance.IsEmpty)
				continue;

			s_tempListDic.Add(historyInstance.ToDictionary());
		}

		body.Add(eRankingMessageBody.ArenaHistoryList.ToString(), s_tempListDic);
		return true;
	}

	static eRankingMessageResult	_ArenaSeasonReward(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		if(null == recvMessage || recvMessage.Count != 1)
			return eRankingMessageResult.Invalid_Packet;

		string	arenaUUID	= recvMessage[0];
		if(string.IsNullOrEmpty(arenaUUID))
			return eRankingMessageResult.Invalid_ArenaUUID;

		ArenaInstance	arenaInstance	= ArenaRankingManager.ClearSeasonReward(arenaUUID);
		if(null == arenaInstance)
			return eRankingMessageResult.Invalid_ArenaUUID;

		body.Add(eRankingMessageBody.ArenaInstance.ToString(), arenaInstance.ToDictionary());

		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_ArenaDefenceTeam(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects [userUUID, teamText], where the team is JSON text nested inside the array and is
		// parsed a second time here.
		if(null == recvMessage || recvMessage.Count != 2)
			return eRankingMessageResult.Invalid_Packet;

		string	userUUID	= recvMessage[0];
		if(string.IsNullOrEmpty(userUUID))
			return eRankingMessageResult.Invalid_ArenaUUID;

 		string		receiveTeamData	= recvMessage[1];
		// Text that parses to something other than an object, such as an array, becomes null
		// through the cast and gives Invalid_ArenaTeam.
		JSONObject	defenceJSON		= JSON.Parse(receiveTeamData) as JSONObject;
		if(null == defenceJSON)
			return eRankingMessageResult.Invalid_ArenaTeam;

		ArenaTeam	arenaTeam	= ArenaTeam.ParseToInstance(defenceJSON);
		if(null == arenaTeam)
			return eRankingMessageResult.Invalid_ArenaTeam;

		// On success no payload is added, so the reply carries only Result.
		ArenaRankingManager.AddDefenceTeam(userUUID, arenaTeam);

		return eRankingMessageResult.Success;
	}
	#region World Boss
	static eRankingMessageResult _WorldBossGetInstance(JSONObject body, JSONNode parsedMessage)
	{
		// Check Param
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects [UUID]. If no instance is found the handler returns Not_Found_WorldBossInstance
		// and creates nothing.
		if(null == recvMessage || recvMessage.Count != 1)
			return eRankingMessageResult.Invalid_Packet;

		string	UUID	= recvMessage[0];

		if(string.IsNullOrEmpty(UUID))
			return eRankingMessageResult.Invalid_WorldBossUUID;

		WorldBossInstance	bossInstance	= WorldBossRankingManager.GetWorldBossInstance(UUID);
		if(null == bossInstance )
			return eRankingMessageResult.Not_Found_WorldBossInstance;

		body.Add(eRankingMessageBody.WorldBossInstance.ToString(), bossInstance.ToDictionary());
		return eRankingMessageResult.Success;
	}//_WorldBossGetInstance()

	//랭킹정보를 요청한다.
	static eRankingMessageResult _WorldBossGetRanking(JSONObject body, JSONNode parsedMessage)
	{
		// Check Param
		if(null == body || null == parsedMessage)
		{
			return eRankingMessageResult.Invalid_Packet;
		}

		JSONArray recvMessage = parsedMessage as JSONArray;
		// Expects [episode, season] in that order, both read as ints.
		if(null == recvMessage || recvMessage.Count != 2)
		{
			return eRankingMessageResult.Invalid_Packet;
		}

		int 	requestEpisode = (int)recvMessage[0];
		int		requestSeason = (int)recvMessage[1];

		//랭킹정보를 추가해준다.
		JSONArray			listInstance	= JSONDataStruct.MakeArray();
		// Asks the manager for a ranking list with 1 and 100 plus the requested episode and
		// season. A null list still succeeds, with an empty RANK_LIST.
		WorldBossInstance[]	rankListInstance	= WorldBossRankingManager.GetRankingList(1, 100, requestEpisode, requestSeason);
		if(null != rankListInstance)
			for(int _i = 0; _i < rankListInstance.Length; ++_i)
				listInstance.Add(rankListInstance[_i].ToDictionary());

		// KEY is built from the season text followed by the episode text, the reverse of the
		// request order. For example, season 3 and episode 12 give "312".
		string keyString = StringUtils.Append(requestSeason.ToString(), requestEpisode.ToString());
		JSONObject resultObject = JSONDataStruct.MakeDictionary();
		resultObject.Add("KEY",keyString);
		resultObject.Add("RANK_LIST",listInstance);
		// This object goes under the WorldBossInstanceList key. _WorldBossGetInstanceList fills
		// the same key with a plain array instead.
		body.Add(eRankingMessageBody.WorldBossInstanceList.ToString(), resultObject);
		return eRankingMessageResult.Success;
	}//_WorldBossGetRanking()

	static eRankingMessageResult _WorldBossInstanceListByUserUUID(JSONObject body, JSONNode parsedMessage)
	{
		// Check Param
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		if(null == recvMessage || recvMessage.Count != 1)
			return eRankingMessageResult.Invalid_Packet;

		string	UUID	= recvMessage[0];

		if(string.IsNullOrEmpty(UUID))
			return eRankingMessageResult.Invalid_WorldBossUUID;

		// A null list gives Not_Found_WorldBossInstance. An empty list succeeds with an empty
		// array, and every instance is included whatever its reward flag.
		List<WorldBossInstance>	bossInstanceList	= WorldBossRankingManager.GetWorldBossInstanceList(UUID);
		if(null == bossInstanceList )
			return eRankingMessageResult.Not_Found_WorldBossInstance;

		JSONArray listUserHistory = JSONDataStruct.MakeArray();
		foreach(WorldBossInstance instance in bossInstanceList)
		{
			listUserHistory.Add(instance.ToDictionary());
		}

		body.Add(eRankingMessageBody.WorldBossUserInstanceList.ToString(), listUserHistory);
		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult _WorldBossGetInstanceByUserUUID(JSONObject body, JSONNode parsedMessage)
	{
		// Check Param
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects [userUUID, nickName, seasonGrade, episode, guildName]. Only the user UUID is
		// checked for emptiness.
		if(null == recvMessage || recvMessage.Count != 5)
			return eRankingMessageResult.Invalid_Packet;

		string	UUID		= recvMessage[0];
		string	userNickName= recvMessage[1];
		int	requestSeasonGrade		= (int)recvMessage[2];
		int	requestEpisode		= (int)recvMessage[3];
		string	guildName	= recvMessage[4];
		if(string.IsNullOrEmpty(UUID))
			return eRankingMessageResult.Invalid_WorldBossUUID;

		// Looks up this user's record for the given season grade and episode. If none exists, a
		// new one is built from the request fields and registered with the manager, so this call
		// both reads and creates.
		WorldBossInstance	bossInstance	= WorldBossRankingManager.GetWorldBossInstance(UUID, requestSeasonGrade , requestEpisode);
		if(null == bossInstance )
		{
			bossInstance = new WorldBossInstance();
			bossInstance.SeasonGrade = requestSeasonGrade;
			bossInstance.WorldBossEpisode = requestEpisode;
			bossInstance.User_UUID = UUID;
			bossInstance.UserNickName = userNickName;
			bossInstance.GuildName = guildName;
			WorldBossRankingManager.AddWorldBossInstance(bossInstance);
		}

		// The reply always carries an instance: either the stored one or the one just created.
		body.Add(eRankingMessageBody.WorldBossInstance.ToString(), bossInstance.ToDictionary());

		// The history list includes only instances with SeasonRewardExists set. When the manager
		// returns null, the key is left out entirely rather than sent empty.
		List<WorldBossInstance>	bossInstanceList	= WorldBossRankingManager.GetWorldBossInstanceList(UUID);
		if(null != bossInstanceList )
		{
			JSONArray listUserHistory = JSONDataStruct.MakeArray();
			foreach(WorldBossInstance instance in bossInstanceList)
			{
				if(instance.SeasonRewardExists == true)
					listUserHistory.Add(instance.ToDictionary());
			}
			body.Add(eRankingMessageBody.WorldBossUserInstanceList.ToString(), listUserHistory);
		}

		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult _WorldBossGetInstanceList(JSONObject body, JSONNode parsedMessage)
	{
		// Check Param
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Accepts an array of any length. An empty array gives an empty list and Success.
		if(null == recvMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray listResultInstance	= JSONDataStruct.MakeArray();

		for(int _i = 0; _i < recvMessage.Count; ++_i)
		{
			// Blank entries are skipped and produce no entry in the reply.
			string	worldBossUUID	= recvMessage[_i];
			if(string.IsNullOrEmpty(worldBossUUID))
				continue;

			WorldBossInstance	worldBossTeamInstance	= WorldBossRankingManager.GetWorldBossInstance(worldBossUUID);
			// An unknown ID gets a fresh WorldBossInstance that carries only that UUID and is not
			// registered with the manager. The reply therefore holds one entry for each non-blank
			// requested ID, in request order.
			if(null == worldBossTeamInstance)
			{
				worldBossTeamInstance	= new WorldBossInstance();
				worldBossTeamInstance.UUID		= worldBossUUID;
				listResultInstance.Add(worldBossTeamInstance.ToDictionary());
			}
			else
				listResultInstance.Add(worldBossTeamInstance.ToDictionary());
		}

		body.Add(eRankingMessageBody.WorldBossInstanceList.ToString(), listResultInstance);
		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_WorldBossUpdateInstance(JSONObject body, JSONNode parsedMessage)
	{
		// Check Param
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects nine elements. Of these, only the UUID, guild name, top clear wave, damage ratio
		// and remaining boss HP are written to the instance.
		if(null == recvMessage || recvMessage.Count != 9)
			return eRankingMessageResult.Invalid_Packet;

		string	UUID            = recvMessage[0];
		string	UUIDRefreshNickName   = recvMessage[1];
		string	UUIDRefreshGuildName   = recvMessage[2];
		string	GuildName   = recvMessage[3];
		int		topClearWave      = recvMessage[4].AsInt;
		float	topDamageRatio      = recvMessage[5].AsFloat;
		int		topClearSec      = recvMessage[6].AsInt;
		int		topLevel      = recvMessage[7].AsInt;
		float	remainBossHP      = recvMessage[8].AsFloat;

		WorldBossInstance	addInstance	= WorldBossRankingManager.GetWorldBossInstance(UUID);
		// An unknown UUID gives Invalid_WorldBossUUID, and nothing is created here.
		if(null == addInstance)
			return eRankingMessageResult.Invalid_WorldBossUUID;

		// An empty guild name keeps the stored one, so this message cannot clear a guild name.
		if( string.IsNullOrEmpty(GuildName)  == false )
        {
			addInstance.GuildName = GuildName;
		}

		addInstance.TopClearWave = topClearWave;
		addInstance.TopDamageRatio = topDamageRatio;
		addInstance.RemainBossHP = remainBossHP;

		// The fields are written before UpdateRanking, which also receives the wave and damage
		// ratio directly.
		WorldBossRankingManager.UpdateRanking(addInstance, topClearWave, topDamageRatio);
        body.Add(eRankingMessageBody.WorldBossInstance.ToString(), addInstance.ToDictionary());
        return eRankingMessageResult.Success;
    }

	static eRankingMessageResult	_WorldBossSeasonReward(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		if(null == recvMessage || recvMessage.Count != 1)
			return eRankingMessageResult.Invalid_Packet;

		string	UUID	= recvMessage[0];
		if(string.IsNullOrEmpty(UUID))
			return eRankingMessageResult.Invalid_WorldBossUUID;

		// The instance returned by ClearSeasonReward is sent back. A null return gives
		// Invalid_WorldBossUUID.
		WorldBossInstance	wordBossInstance	= WorldBossRankingManager.ClearSeasonReward(UUID);
		if(null == wordBossInstance)
			return eRankingMessageResult.Invalid_WorldBossUUID;

		body.Add(eRankingMessageBody.WorldBossInstance.ToString(), wordBossInstance.ToDictionary());

		return eRankingMessageResult.Success;
	}
	#endregion

	#region Emergence Raid
	static eRankingMessageResult	_EmergenceRaidCheckOpen(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects [nickName]. The manager's result code is returned as it is, and no payload is
		// added.
		if(null == recvMessage || recvMessage.Count != 1)
			return eRankingMessageResult.Invalid_Packet;

		string	nickName	= recvMessage[0];
		if(string.IsNullOrEmpty(nickName))
			return eRankingMessageResult.Invalid_NickName;

		eRankingMessageResult	result	= EmergenceRaidRankingManager.CheckOpenable(nickName);
		return result;
	}

	static eRankingMessageResult	_EmergenceRaidRegister(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		if(null == recvMessage || recvMessage.Count != 3)
			return eRankingMessageResult.Invalid_Packet;

		string	nickName	= recvMessage[0];
		int		dungeonUID	= recvMessage[1].AsInt;
		int		stageTemplateUID	= recvMessage[2].AsInt;
		if(string.IsNullOrEmpty(nickName))
			return eRankingMessageResult.Invalid_NickName;

		// A stage that does not exist, or whose type is not the emergence raid type, gives
		// Invalid_EmergenceRaidStage before the manager is called.
		StageBaseTemplateData	templateData	= BaseManager<StageTemplateManager>.Instance.GetStage(500, dungeonUID, stageTemplateUID);
		if(null == templateData || templateData.STAGE_TYPE != eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID)
			return eRankingMessageResult.Invalid_EmergenceRaidStage;

		// Register's result code is returned unchanged, and the body gets no payload.
		eRankingMessageResult	result	= EmergenceRaidRankingManager.Register(nickName, templateData);
		return result;
	}

	static eRankingMessageResult	_EmergenceRaidGetList(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects [nickName, [uuid, ...]]. The nickname and the ID array go to GetRaidList
		// together, and null entries in its result are skipped.
		if(null == recvMessage || recvMessage.Count != 2)
			return eRankingMessageResult.Invalid_Packet;

		string		nickName	= recvMessage[0];
		JSONArray	uuidList	= recvMessage[1] as JSONArray;
		if(string.IsNullOrEmpty(nickName) || null == uuidList)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	listRaidInfo	= JSONDataStruct.MakeArray();
		IEnumerable<EmergenceRaidInfo>	gettingRaidList	= EmergenceRaidRankingManager.GetRaidList(nickName, uuidList);
		foreach(EmergenceRaidInfo raidInfo in gettingRaidList)
		{
			if(null == raidInfo)
				continue;

			listRaidInfo.Add(raidInfo.ToDictionary());
		}

		body.Add(eRankingMessageBody.EmergenceRaidInfoList.ToString(), listRaidInfo);
		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_EmergenceRaidGetRanking(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		if(null == recvMessage || recvMessage.Count != 1)
			return eRankingMessageResult.Invalid_Packet;

		string	uuid	= recvMessage[0];
		if(string.IsNullOrEmpty(uuid))
			return eRankingMessageResult.Invalid_EmergenceRaidUUID;

		// A null ranking and a blank ID give the same code, Invalid_EmergenceRaidUUID.
		EmergenceRaidRankingInfo	rankingInfo	= EmergenceRaidRankingManager.GetRanking(uuid);
		if(null == rankingInfo)
			return eRankingMessageResult.Invalid_EmergenceRaidUUID;

		body.Add(eRankingMessageBody.EmergenceRaidRankingInfo.ToString(), rankingInfo.ToDictionary());
		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_EmergenceRaidCheckPlayable(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		if(null == recvMessage || recvMessage.Count != 1)
			return eRankingMessageResult.Invalid_Packet;

		string	uuid	= recvMessage[0];
		if(string.IsNullOrEmpty(uuid))
			return eRankingMessageResult.Invalid_EmergenceRaidUUID;

		// The manager decides whether the raid can be played, and its code is returned unchanged
		// with no payload.
		eRankingMessageResult	result	= EmergenceRaidRankingManager.CheckPlayable(uuid);
		return result;
	}

	static eRankingMessageResult	_EmergenceRaidStartPlay(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects [nickName, uuid]. The nickname is checked first, so a message with both blank
		// reports Invalid_NickName.
		if(null == recvMessage || recvMessage.Count != 2)
			return eRankingMessageResult.Invalid_Packet;

		string	nickName	= recvMessage[0];
		if(string.IsNullOrEmpty(nickName))
			return eRankingMessageResult.Invalid_NickName;

		string	uuid	= recvMessage[1];
		if(string.IsNullOrEmpty(uuid))
			return eRankingMessageResult.Invalid_EmergenceRaidUUID;

		EmergenceRaidInfo		outRaidInfo	= null;
		// StartPlay fills outRaidInfo through the out parameter, and the value is read only when
		// the result is Success.
		eRankingMessageResult	result		= EmergenceRaidRankingManager.StartPlay(uuid, nickName, out outRaidInfo);
		if(result != eRankingMessageResult.Success)
			return result;

		body.Add(eRankingMessageBody.EmergenceRaidInfo.ToString(), outRaidInfo.ToDictionary());
		return eRankingMessageResult.Success;
	}

	static eRankingMessageResult	_EmergenceRaidEndPlay(JSONObject body, JSONNode parsedMessage)
	{
		if(null == body || null == parsedMessage)
			return eRankingMessageResult.Invalid_Packet;

		JSONArray	recvMessage	= parsedMessage as JSONArray;
		// Expects [nickName, uuid, totalDamage]. Zero damage is accepted, and a negative value
		// gives Invalid_Damage.
		if(null == recvMessage || recvMessage.Count != 3)
			return eRankingMessageResult.Invalid_Packet;

		string	nickName	= recvMessage[0];
		if(string.IsNullOrEmpty(nickName))
			return eRankingMessageResult.Invalid_NickName;

		string	uuid	= recvMessage[1];
		if(string.IsNullOrEmpty(uuid))
			return eRankingMessageResult.Invalid_EmergenceRaidUUID;

		int		totalDamage	= recvMessage[2].AsInt;
		if(0 > totalDamage)
			return eRankingMessageResult.Invalid_Damage;

		EmergenceRaidInfo		outRaidInfo	= null;
		eRankingMessageResult	result		= EmergenceRaidRankingManager.EndPlay(uuid, nickName, totalDamage, out outRaidInfo);
		// Any result from EndPlay is returned as it is. The raid info is added only when the call
		// succeeded and returned a non-null value.
		if(result == eRankingMessageResult.Success && null != outRaidInfo)
			body.Add(eRankingMessageBody.EmergenceRaidInfo.ToString(), outRaidInfo.ToDictionary());

		return result;
	}
	#endregion

	static eRankingMessageResult	_WithdrawGame(JSONObject body,JSONNode parsedMessage)
	{
		// Null inputs report System_Error here, where the other handlers report Invalid_Packet.
		if (body == null  || parsedMessage==null) 
		{
			return eRankingMessageResult.System_Error;
		}

		// This message is a JSON object read by its USER_UUID key, not an array like the other
		// requests.
		JSONObject reqMsg = parsedMessage as JSONObject;

		if (reqMsg != null)
		{
			string user_uuid = JSONDataStruct.GetDataString(reqMsg,"USER_UUID");

			//아레나 유저 정보 삭제

			ArenaTeamInstance	arenaTeamInstance	= ArenaRankingManager.GetArenaTeamInfo(user_uuid);
			// If the user's arena team is found, it is handed to AddRemoveArenaTeamInstance.
			if (arenaTeamInstance != null) 
			{
				ArenaRankingManager.AddRemoveArenaTeamInstance(arenaTeamInstance);
			}

			// Each non-null history entry of the user is handed over one at a time.
			ArenaHistoryInstanceManager arenaHistoryInstanceManager = ArenaRankingManager.GetHistoryManager(user_uuid);
			if (arenaHistoryInstanceManager != null) 
			{
				foreach(var arenaHistory in arenaHistoryInstanceManager.ListHistory)
				{
					if(arenaHistory == null)
						continue;
					ArenaRankingManager.AddRemoveArenaHistoryInstance(arenaHistory);
				}
			}

			//월드보스 유저 정보 삭제
			WorldBossInstance worldBossInstance	= WorldBossRankingManager.GetWorldBossInstance(user_uuid);

			// Only the instance that GetWorldBossInstance returns for this user ID is passed to
			// AddDeleteInstance.
			if ( worldBossInstance != null) 
			{
				WorldBossRankingManager.AddDeleteInstance(worldBossInstance);
			}
		}

		// Success is reported whether or not anything was found, including when the message is not
		// a JSON object.
		return eRankingMessageResult.Success;
	}
}
