/*
 * Holds one postbox entry (title, text, icon, attached item template ID and count, end time and
 * reason) and converts it to and from a SimpleJSON object. ToDictionary writes the keys and Parse
 * reads the same names back. ToString and the ParseToInstance helpers wrap these two methods, so
 * JSON text and JSON objects go through one key set. Static helpers turn a stage template or a
 * mission info type into an ePostReasonType. GetIndicatorReason then turns that reason into the
 * reason and sub-reason codes that the CnR log and item log enums expect.
 */
using UnityEngine;



[System.Serializable]
public class PostBoxInstanceData : BaseData
{
	/// <summary>
	/// Starting at empty keeps TITLE, TEXT and ICON_NAME non-null until a setter or Parse assigns
	/// them.
	/// </summary>
	[SerializeField] string					m_strText = string.Empty;					
	[SerializeField] string					m_strTitle = string.Empty;
	[SerializeField] string					m_strIconName = string.Empty;

	/// <summary>
	/// Kept as enums here but written and read as plain ints under TITLE_TYPE and TEXT_TYPE, so
	/// renumbering ePostBoxStringType members changes the meaning of saved data.
	/// </summary>
	[SerializeField] ePostBoxStringType		m_postBoxTitleStringType;
	[SerializeField] ePostBoxStringType		m_postBoxTextStringType;

	/// <summary>
	/// Nested item instance; ToDictionary saves only its UUID, and ClearData clears it and drops
	/// the reference.
	/// </summary>
	[SerializeField] ItemInstanceInfo		m_ItemInstanceInfo;
	/// <summary>
	/// Template ID and count of the attached item, saved under ITEM_TEMPLATE_ID and ITEM_COUNT.
	/// </summary>
	[SerializeField] int					m_nItemTID = 0;
	[SerializeField] int					m_nItemCount = 0;

	[SerializeField] long					m_lEndTime = 0;

	/// <summary>
	/// Why the post was sent; GetIndicatorReason maps it to log reason codes.
	/// </summary>
	[SerializeField] ePostReasonType		m_reason;			

	/// <summary>
	/// Runtime-only flag: NonSerialized keeps it out of Unity serialization and ToDictionary does
	/// not write it, so a parsed or deserialized instance starts with it false.
	/// </summary>
	[System.NonSerialized] bool				m_bModifier = false;	

	public ItemInstanceInfo ITEM_INFO
	{
		get { return m_ItemInstanceInfo; }
		set { m_ItemInstanceInfo = value; }
	}

	public bool MODIFIER
	{
		get { return m_bModifier; }
		// Setting true also raises the inherited FreshData flag, while setting false leaves
		// FreshData as it was, so clearing MODIFIER never clears FreshData.
		set
		{
			m_bModifier = value;
			if (value)
				FreshData = true;
		}
	}

	public long END_TIME
	{
		get { return m_lEndTime; }
		set { m_lEndTime = value; }
	}

	public ePostBoxStringType POSTBOX_TITLE_STRING_TYPE
	{
		get { return m_postBoxTitleStringType; }
		set { m_postBoxTitleStringType = value; }
	}

	public ePostBoxStringType POSTBOX_TEXT_STRING_TYPE
	{
		get { return m_postBoxTextStringType; }
		set { m_postBoxTextStringType = value; }
	}

	public string		TITLE
	{
		get { return m_strTitle; }
		set { m_strTitle = value; }
	}

	public string		TEXT
	{
		get { return m_strText; }
		set { m_strText = value; }
	}

	public string		ICON_NAME
	{
		get { return m_strIconName; }
		set { m_strIconName = value; }
	}
	
	public int ITEM_TID
	{
		get { return m_nItemTID; }
		set { m_nItemTID = value; }
	}

	public int ITEM_COUNT
	{
		get { return m_nItemCount; }
		set { m_nItemCount = value; }
	}

	public ePostReasonType REASON
	{
		get { return m_reason; }
		set { m_reason = value; }
	}

	/// <summary>
	/// The text is taken before the temporary object is disposed, so the returned string does not
	/// depend on it.
	/// </summary>
	public override string ToString()
	{
		SimpleJSON.JSONObject jsonSerialData = ToDictionary();
		string strData = jsonSerialData.ToString();
		jsonSerialData.Dispose();
		return strData;
	}

	// 정보 셋팅
	public override SimpleJSON.JSONObject ToDictionary()
	{	
		// Keys shared with Parse must match on both sides; renaming one on either side makes that
		// field drop out on the next round trip.
		SimpleJSON.JSONObject		saveData = JSONDataStruct.MakeDictionary();

		saveData["UUID"]				= UUID;
		saveData["TITLE_TYPE"]			= (int)POSTBOX_TITLE_STRING_TYPE;
		saveData["TEXT_TYPE"]			= (int)POSTBOX_TEXT_STRING_TYPE;
		saveData["TITLE"]				= TITLE;
		saveData["TEXT"]				= TEXT;
		saveData["ICON_NAME"]			= ICON_NAME;
		saveData["END_TIME"]			= END_TIME;
		saveData["ITEM_TEMPLATE_ID"]	= ITEM_TID;
		saveData["ITEM_COUNT"]			= ITEM_COUNT;
		// ITEM_INFO_UUID is added only when an item instance is attached, so readers must treat
		// the key as optional.
		if(ITEM_INFO != null)
			saveData.Add("ITEM_INFO_UUID",	ITEM_INFO.UUID);

		saveData["REASON"]				= (int)REASON;

		return saveData;
	}

	public override bool Parse(string jsonData)
	{
		// Text that parses to anything other than a JSON object, such as an array or a bare value,
		// becomes null through the as cast, which the overload below turns into false.
		SimpleJSON.JSONObject data = SimpleJSON.JSON.Parse(jsonData) as SimpleJSON.JSONObject;
		return Parse(data);
	}

	// 정보 파싱
	public override bool Parse(SimpleJSON.JSONObject dicData)
	{
		// Null input returns false and leaves every field as it was; any non-null object returns
		// true, with each field taking whatever the JSONDataStruct getter gives for a missing key.
		if(dicData == null)
			return false;

		// Fields are overwritten in this order; MODIFIER and ITEM_INFO are not touched, so parsing
		// into a reused instance keeps them.
		UUID = JSONDataStruct.GetDataString(dicData, "UUID");
		POSTBOX_TITLE_STRING_TYPE = (ePostBoxStringType)JSONDataStruct.GetDataInt(dicData, "TITLE_TYPE");
		POSTBOX_TEXT_STRING_TYPE = (ePostBoxStringType)JSONDataStruct.GetDataInt(dicData, "TEXT_TYPE");
		TITLE = JSONDataStruct.GetDataString(dicData, "TITLE");
		TEXT = JSONDataStruct.GetDataString(dicData, "TEXT");
		END_TIME = JSONDataStruct.GetDataLong(dicData, "END_TIME");
		ICON_NAME = JSONDataStruct.GetDataString(dicData, "ICON_NAME");
		ITEM_TID = JSONDataStruct.GetDataInt(dicData, "ITEM_TEMPLATE_ID");
		ITEM_COUNT = JSONDataStruct.GetDataInt(dicData, "ITEM_COUNT");
		REASON = (ePostReasonType)JSONDataStruct.GetDataInt(dicData, "REASON");
		return true;
	}

	/// <summary>
	/// The bool from Parse is discarded, so bad input still yields a new instance whose fields hold
	/// their initial values (empty strings, zeros, null item info).
	/// </summary>
	public static PostBoxInstanceData ParseToInstance(string strData)
	{
		PostBoxInstanceData info = new PostBoxInstanceData();
		info.Parse(strData);
		return info;
	}

	/// <summary>
	/// Same as above for an already parsed object; a null object gives an unfilled instance rather
	/// than null.
	/// </summary>
	public static PostBoxInstanceData ParseToInstance(SimpleJSON.JSONObject dicData)
	{
		PostBoxInstanceData info = new PostBoxInstanceData();
		info.Parse(dicData);
		return info;
	}

	/// <summary>
	/// Only the nested item instance is released; texts, counts, end time and reason keep their
	/// values.
	/// </summary>
	public override void ClearData()
	{
		if(m_ItemInstanceInfo != null)
		{
			m_ItemInstanceInfo.ClearData();
			m_ItemInstanceInfo = null;
		}
	}

	// 우편물 사유에 따른 통계 타입을 반환하도록 함
	public static bool GetIndicatorReason(ePostReasonType postReason, out SydeRex_Log_WriteCnRLog.eAddReason cnRReason, out int cnRSubReason, out SydeRex_Log_WriteItemLog.eAddReason itemReason, out int itemSubReason)
	{
		// Outputs are reset first, so the false path and the cases that fill only one log still
		// leave None and 0 in the outputs they do not set.
		cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.None;
		itemReason = SydeRex_Log_WriteItemLog.eAddReason.None;
		cnRSubReason = itemSubReason = 0;

		switch (postReason)
		{
#region 재화, 아이템 둘다
		// This case and five more in this region (FriendshipPoint, GamePlay_Arena,
		// GamePlay_GoldGoblin and two friend join or invite rewards) set only the CnR pair, so
		// they return true with itemReason still None.
		case ePostReasonType.ArenaSeasonReward:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_REWARD;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_REWARD_PVP;
			break;
		case ePostReasonType.WorldBossSeasonReward:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_REWARD;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_REWARD_WORLDBOSS;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_REWARD;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_REWARD_WORLDBOSS;
			break;
		case ePostReasonType.EmergenceRaidReward_Discoverer:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_REWARD;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_REWARD_EMERGENCERAID_DISCOVERER;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_REWARD;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_REWARD_EMERGENCERAID_DISCOVERER;
			break;
		case ePostReasonType.DailyMission:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_QUEST;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_QUEST_DAILY;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_QUEST;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_QUEST_DAILY;
			break;
		case ePostReasonType.WeeklyMission:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_QUEST;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_QUEST_WEEKLY;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_QUEST;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_QUEST_WEEKLY;
			break;
		case ePostReasonType.Quest:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_QUEST;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_QUEST_MAIN;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_QUEST;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_QUEST_MAIN;
			break;
		case ePostReasonType.Achievement:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_QUEST;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_QUEST_ACHIEVEMENT;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_QUEST;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_QUEST_ACHIEVEMENT;
			break;
		case ePostReasonType.EpisodeStarMission:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_QUEST;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_QUEST_STAR;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_QUEST;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_QUEST_STAR;
			break;
		case ePostReasonType.GachaMileage:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_QUEST;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_QUEST_MILEAGE;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_QUEST;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_QUEST_MILEAGE;
			break;
		case ePostReasonType.PushEvent:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_EVENT;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_EVENT_PUSH;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_EVENT;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_EVENT_PUSH;
			break;
		case ePostReasonType.SpecialMission:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_EVENT;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_EVENT_MISSION;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_EVENT;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_EVENT_MISSION;
			break;
		case ePostReasonType.FriendshipPoint:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_FRIEND;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_FRIEND_POINT;
			break;
		case ePostReasonType.GamePlay_Stage:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_PLAY_STAGE;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_PLAY;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_PLAY_STAGE;
			break;
		case ePostReasonType.GamePlay_Arena:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_PLAY_PLAY_ARENA;
			break;
		case ePostReasonType.GamePlay_Worldboss:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_PLAY_PLAY_WORLDBOSS;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_PLAY;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_PLAY_PLAY_WORLDBOSS;
			break;
		case ePostReasonType.GamePlay_MasterPrison:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_PLAY_PLAY_MASTERPRISON;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_PLAY;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_PLAY_PLAY_MASTERPRISON;
			break;
		case ePostReasonType.GamePlay_RuneWarehouse:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_PLAY_PLAY_RUNEWAREHOUSE;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_PLAY;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_PLAY_PLAY_RUNEWAREHOUSE;
			break;
		case ePostReasonType.GamePlay_GoldGoblin:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_PLAY_PLAY_GOLDGOBLIN;
			break;
		case ePostReasonType.GamePlay_TrialDungeon:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_PLAY_PLAY_TRIAL_DUNGEON;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_PLAY;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_PLAY_PLAY_TRIAL_DUNGEON;
			break;
		case ePostReasonType.Attendance:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_EVENT;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_EVENT_ATTENDANCE;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_EVENT;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_EVENT_ATTENDANCE;
			break;
		// Attendance_P maps to the same purchase codes as PackageShop (A_BUY_WEALTH with
		// A_BUY_WEALTH_SHOP, A_BUY_ITEM with A_BUY_ITEM_PACK), not to the event codes of plain
		// Attendance.
		case ePostReasonType.Attendance_P:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_BUY_WEALTH_SHOP;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_BUY_ITEM;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_BUY_ITEM_PACK;
			break;
		case ePostReasonType.EmergenceRaidReward_Contribution:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_REWARD;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_REWARD_EMERGENCERAID;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_REWARD;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_REWARD_EMERGENCERAID;
			break;
		case ePostReasonType.GuildShrineReward:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_GUILD;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_GUILD_SHRINE;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_GUILD;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_GUILD_SHRINE;
			break;
		case ePostReasonType.KakaoFriendJoinReward:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_KAKAOSOCIAL;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_KAKAOSOCIAL_JOIN;
			break;
		case ePostReasonType.KakaoFriendAccumulateInviteReward:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_KAKAOSOCIAL;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_KAKAOSOCIAL_ACCUMULATE;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_KAKAOSOCIAL;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_KAKAOSOCIAL_ACCUMULATE;
			break;
		case ePostReasonType.KakaoFriendInviteReward:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_KAKAOSOCIAL;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_KAKAOSOCIAL_INVITE;
			break;
		case ePostReasonType.SecretShop:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_BUY_WEALTH_SECRET;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_BUY_ITEM;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_BUY_ITEM_SECRET;
			break;
		case ePostReasonType.PackageShop:
			cnRReason = SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH;
			cnRSubReason = (int)SydeRex_Log_WriteCnRLog.eAddReason_Detail.A_BUY_WEALTH_SHOP;
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_BUY_ITEM;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_BUY_ITEM_PACK;
			break;

#endregion
#region 아이템만
		// Cases in this region fill only the item pair; cnRReason stays None and cnRSubReason 0
		// while the method returns true.
		case ePostReasonType.Shop:
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_BUY_ITEM;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_BUY_ITEM_SHOP;
			break;
		case ePostReasonType.ArenaShop:
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_BUY_ITEM;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_BUY_ITEM_ARENA;
			break;
		case ePostReasonType.GuildShop:
			itemReason = SydeRex_Log_WriteItemLog.eAddReason.A_BUY_ITEM;
			itemSubReason = (int)SydeRex_Log_WriteItemLog.eAddReason_Detail.A_BUY_ITEM_GUILD;
			break;
#endregion
		// Any reason without a case, including the None that the GetPostReason helpers return,
		// lands here and returns false with all outputs at their reset values.
		default:
			return false;
		}

		return true;
	}

	// 플레이 컨텐츠에 대한 PostReasonType을 판단
	public static ePostReasonType GetPostReason(StageBaseTemplateData stageTemplateData)
	{
		// A null template skips the switch and falls through to None.
		if (stageTemplateData != null)
		{
			// Example: a STAGE_TYPE_NORMAL stage gives GamePlay_Stage, which GetIndicatorReason
			// turns into A_PLAY with A_PLAY_STAGE for both logs. A stage type not listed here
			// gives None, and GetIndicatorReason then returns false.
			switch (stageTemplateData.STAGE_TYPE)
			{
			case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
				return ePostReasonType.GamePlay_Stage;
			case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:
				return ePostReasonType.GamePlay_Arena;
			case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
				return ePostReasonType.GamePlay_Worldboss;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
				return ePostReasonType.GamePlay_MasterPrison;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
				return ePostReasonType.GamePlay_RuneWarehouse;
			case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
				return ePostReasonType.GamePlay_GoldGoblin;
			case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
				return ePostReasonType.GamePlay_TrialDungeon;
			}
		}

		return ePostReasonType.None;
	}

	// 미션의 정보 타입에 따른 PostReasonType을 판단
	public static ePostReasonType GetPostReason(eMissionInfoType missionInfoType)
	{
		// Several mission types share a reason: the four HISTORY types all become Achievement, and
		// EVENT and GUIDE both become SpecialMission, so the log codes cannot tell those types
		// apart.
		switch (missionInfoType)
		{
		case eMissionInfoType.E_MISSION_INFO_TYPE_DAILY:
			return ePostReasonType.DailyMission;
		case eMissionInfoType.E_MISSION_INFO_TYPE_WEEK:
			return ePostReasonType.WeeklyMission;
		case eMissionInfoType.E_MISSION_INFO_TYPE_MAIN_QUEST:
			return ePostReasonType.Quest;
		case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COMBAT:
		case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COLLECTION:
		case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_CORPS:
		case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_SOCIAL:
			return ePostReasonType.Achievement;
		case eMissionInfoType.E_MISSION_INFO_TYPE_EVENT:
		case eMissionInfoType.E_MISSION_INFO_TYPE_GUIDE:
			return ePostReasonType.SpecialMission;
		case eMissionInfoType.E_MISSION_INFO_TYPE_STAGE_REWARD:
			return ePostReasonType.EpisodeStarMission;
		case eMissionInfoType.E_MISSION_INFO_TYPE_GACHA:
			return ePostReasonType.GachaMileage;
		}

		// Mission types without a case return None, which GetIndicatorReason answers with false.
		return ePostReasonType.None;
	}
}
