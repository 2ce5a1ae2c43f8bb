/*
 * Builds one logging request that records a change to a player's currency or resource. The enums
 * name the currencies and the reasons for gains and spends, and the static helpers turn item,
 * stage, mission, shop and gacha data into the numbers of those reason enums. The setters then
 * write those values into the request body. A caller sets the player id with SetHeaderData and the
 * amount with SetBody_CurrencyData, then calls SetBody_AddReason for a gain or SetBody_SubReason
 * for a spend. The currency stored by SetBody_CurrencyData picks the endpoint in GetAPIName. Each
 * setter returns false and writes nothing when it rejects its input.
 */
using System;

public class SydeRex_Log_WriteCnRLog : SydeRexBase
{
	/// <summary>
	/// The member names are the text sent as "paid": y for true, n for false and u when paid status
	/// is unknown, so renaming a member changes the logged value.
	/// </summary>
	public enum ePaidType
	{
		None = 0,
		y = 1,
		n = 2,
		u = 3
	}

	/// <summary>
	/// Members are sent by name in "rCurrency" and choose the endpoint in GetAPIName, so a new
	/// member needs a case there or it yields an empty API name.
	/// </summary>
	public enum eCurrency
	{
		None = 0,
		cashP = 1,
		cashF = 2,
		gold = 3,
		actionPoint = 4,
		ArenaCrystal = 5,
		GuildCrystal = 6,
		HopeCrystal = 7,
		SoulCrystal = 8,
		SecretShopTicket = 9,
		cash = 10
	}

	/// <summary>
	/// Written as "modType" by name: add comes from SetBody_AddReason and sub from
	/// SetBody_SubReason.
	/// </summary>
	public enum eModType
	{
		None = 0,
		add = 1,
		sub = 2
	}

	/// <summary>
	/// Chooses which eA_*_SubReason enum SetBody_AddReason uses to turn the subReason number into
	/// text; the member name itself is sent as "reason".
	/// </summary>
	public enum eAddReason
	{
		None = 0,
		A_BUY_WEALTH = 1,
		A_PLAY = 2,
		A_SELL = 3,
		A_REWARD = 4,
		A_QUEST = 5,
		A_EVENT = 6,
		A_FRIEND = 7,
		A_GUILD = 8,
		A_KAKAOSOCIAL = 9,
		A_GACHA = 10
	}

	/// <summary>
	/// The numbers in these sub-reason enums are the contract with the int-returning Get* helpers,
	/// so renumbering a member changes what those helpers' results mean.
	/// </summary>
	public enum eA_BUY_WEALTH_SubReason
	{
		None = 0,
		Gold = 1,
		Crystal = 2,
		Ticket = 3,
		PackageShop = 4,
		SecretShop = 5,
		GuildShop = 6
	}

	public enum eA_PLAY_SubReason
	{
		None = 0,
		Stage = 1,
		Arena = 2,
		Worldboss = 3,
		MasterPrison = 4,
		RuneWarehouse = 5,
		GoldGoblin = 6,
		TrialDungeon = 7,
		EmergenceRaid = 8
	}

	public enum eA_SELL_SubReason
	{
		None = 0,
		SellWeapon = 1,
		SellArmor = 2,
		SellAccesory = 3,
		SellHavanaStone = 4,
		SellMaterial = 5,
		SellRune = 6,
		SellCostume = 7
	}

	public enum eA_REWARD_SubReason
	{
		None = 0,
		ArenaSeasonReward = 1,
		WorldBossSeasonReward = 2,
		StageDiscovererReward = 3,
		ClearContributionReward = 4
	}

	public enum eA_QUEST_SubReason
	{
		None = 0,
		DailyMission = 1,
		WeeklyMission = 2,
		Quest = 3,
		Achievement = 4,
		EpisodeStarMission = 5,
		GachaMileage = 6
	}

	public enum eA_EVENT_SubReason
	{
		None = 0,
		PushEvent = 1,
		SpecialMission = 2,
		Attendance = 3
	}

	public enum eA_FRIEND_SubReason
	{
		None = 0,
		SendTicket = 1,
		ReceiveTicket = 2
	}

	public enum eA_GUILD_SubReason
	{
		None = 0,
		Donation = 1,
		Shrine = 2
	}

	public enum eA_KAKAOSOCIAL_SubReason
	{
		None = 0,
		InviteReward = 1,
		AccumulateInviteReward = 2,
		JoinReward = 3
	}

	public enum eA_GACHA_SubReason
	{
		None = 0,
		Master = 1,
		Equip = 2
	}

	/// <summary>
	/// Sub-reasons of a reward sent by post, named after the post reason; each is the number of its
	/// eA_*_SubReason member, so it passes as the subReason of that eAddReason.
	/// </summary>
	public enum eAddReason_Detail
	{
		/// <summary>
		/// Several members share a number (A_PLAY_STAGE and A_QUEST_DAILY are both 1), so ToString
		/// on a value of this enum does not identify one member. Pass the int with its eAddReason:
		/// SetBody_AddReason(A_QUEST, (int)A_QUEST_WEEKLY) sends subReason "WeeklyMission".
		/// </summary>
		A_BUY_WEALTH_SHOP = (int)eA_BUY_WEALTH_SubReason.PackageShop,
		A_BUY_WEALTH_SECRET = (int)eA_BUY_WEALTH_SubReason.SecretShop,
		A_PLAY_STAGE = (int)eA_PLAY_SubReason.Stage,
		A_PLAY_PLAY_ARENA = (int)eA_PLAY_SubReason.Arena,
		A_PLAY_PLAY_WORLDBOSS = (int)eA_PLAY_SubReason.Worldboss,
		A_PLAY_PLAY_MASTERPRISON = (int)eA_PLAY_SubReason.MasterPrison,
		A_PLAY_PLAY_RUNEWAREHOUSE = (int)eA_PLAY_SubReason.RuneWarehouse,
		A_PLAY_PLAY_GOLDGOBLIN = (int)eA_PLAY_SubReason.GoldGoblin,
		A_PLAY_PLAY_TRIAL_DUNGEON = (int)eA_PLAY_SubReason.TrialDungeon,
		A_REWARD_PVP = (int)eA_REWARD_SubReason.ArenaSeasonReward,
		A_REWARD_WORLDBOSS = (int)eA_REWARD_SubReason.WorldBossSeasonReward,
		A_REWARD_EMERGENCERAID_DISCOVERER = (int)eA_REWARD_SubReason.StageDiscovererReward,
		A_REWARD_EMERGENCERAID = (int)eA_REWARD_SubReason.ClearContributionReward,
		A_QUEST_DAILY = (int)eA_QUEST_SubReason.DailyMission,
		A_QUEST_WEEKLY = (int)eA_QUEST_SubReason.WeeklyMission,
		A_QUEST_MAIN = (int)eA_QUEST_SubReason.Quest,
		A_QUEST_ACHIEVEMENT = (int)eA_QUEST_SubReason.Achievement,
		A_QUEST_STAR = (int)eA_QUEST_SubReason.EpisodeStarMission,
		A_QUEST_MILEAGE = (int)eA_QUEST_SubReason.GachaMileage,
		A_EVENT_PUSH = (int)eA_EVENT_SubReason.PushEvent,
		A_EVENT_MISSION = (int)eA_EVENT_SubReason.SpecialMission,
		A_EVENT_ATTENDANCE = (int)eA_EVENT_SubReason.Attendance,
		A_FRIEND_POINT = (int)eA_FRIEND_SubReason.ReceiveTicket,
		A_GUILD_SHRINE = (int)eA_GUILD_SubReason.Shrine,
		A_KAKAOSOCIAL_INVITE = (int)eA_KAKAOSOCIAL_SubReason.InviteReward,
		A_KAKAOSOCIAL_ACCUMULATE = (int)eA_KAKAOSOCIAL_SubReason.AccumulateInviteReward,
		A_KAKAOSOCIAL_JOIN = (int)eA_KAKAOSOCIAL_SubReason.JoinReward,
	}

	/// <summary>
	/// Chooses the eS_*_SubReason enum that SetBody_SubReason uses to name the sub-reason number;
	/// the member name is sent as "reason".
	/// </summary>
	public enum eSubReason
	{
		None = 0,
		S_PLAY = 1,
		S_SHOP = 2,
		S_ITEM = 3,
		S_GACHA = 4,
		S_SKILL = 5,
		S_MASTER = 6,
		S_EQUIPITEM = 7,
		S_RUNE = 8,
		S_CONTENTS = 9,
		S_GUILD = 10
	}

	/// <summary>
	/// Numbered differently from eA_PLAY_SubReason, which is why GetS_PLAY_SubReason and
	/// GetA_PLAY_SubReason give different numbers for the same stage type.
	/// </summary>
	public enum eS_PLAY_SubReason
	{
		None = 0,
		Stage = 1,
		StageRevival = 2,
		MasterPrison = 3,
		RuneWarehouse = 4,
		TrialDungeon = 5,
		EmergenceRaid = 6,
		GoldDungeon = 7,
		WorldBoss = 8,
		Arena = 9
	}

	public enum eS_SHOP_SubReason
	{
		None = 0,
		CommonShop = 1,
		CommonShop_Recovery = 2,
		ArenaShop = 3,
		ArenaShop_Recovery = 4,
		TicketShop = 5,
		GoldShop = 6,
		GuildShop = 7,
		SecretShopEntrance = 8,
		SecretShopRecovery = 9,
		SecretShop = 10
	}

	public enum eS_GACHA_SubReason
	{
		None = 0,
		Master = 1,
		Weapon = 2,
		Armor = 3,
		Accessory = 4,
		Equip = 5
	}

	public enum eS_SKILL_SubReason
	{
		None = 0,
		SkillPointPurchase = 1,
		SkillReset = 2
	}

	public enum eS_MASTER_SubReason
	{
		None = 0,
		MasterRankUp = 1
	}

	public enum eS_EQUIPITEM_SubReason
	{
		None = 0,
		EquipRankUp = 1,
		EquipReinforce = 2,
		EquipLevelUp = 3,
		CostumeLevelUp = 4
	}

	public enum eS_RUNE_SubReason
	{
		None = 0,
		RuneRankUp = 1,
		RuneCompound = 2,
		RuneUnequip = 3
	}

	public enum eS_CONTENTS_SubReason
	{
		None = 0,
		MasterPrisonRecovery = 1,
		RuneWarehouseRecovery = 2,
		ArenaListRecovery = 3
	}

	public enum eS_ITEM_SubReason
	{
		None = 0,
		CostumeSlotPurchase = 1,
		EquipSlotPurchase = 2,
		MasterRuneSlotPurchase = 3
	}

	public enum eS_GUILD_SubReason
	{
		None = 0,
		Donation = 1,
		GuildFound = 2,
		GuildSkillReset = 3
	}

	/// <summary>
	/// Set only by SetBody_CurrencyData after its checks pass, read by GetAPIName to pick the
	/// endpoint, and reset to None by Clear.
	/// </summary>
	protected SydeRex_Log_WriteCnRLog.eCurrency m_currency;

	/// <summary>
	/// The response object made here is the one GetResponse casts back to KGResponse_Log_WriteBase.
	/// </summary>
	public SydeRex_Log_WriteCnRLog() : base(true, false)
	{
		this.m_response = new KGResponse_Log_WriteBase();
	}

	/// <summary>
	/// Three-way mapping: null gives "u", true gives "y" and false gives "n".
	/// </summary>
	private static string GetPaid(bool? isPaid)
	{
		if (isPaid == null)
		{
			return SydeRex_Log_WriteCnRLog.ePaidType.u.ToString();
		}
		if (isPaid.Value == true && isPaid != null)
		{
			return SydeRex_Log_WriteCnRLog.ePaidType.y.ToString();
		}
		return SydeRex_Log_WriteCnRLog.ePaidType.n.ToString();
	}

	private static string GetPaid(SydeRex_Log_WriteCnRLog.eCurrency currency)
	{
		switch (currency)
		{
		case SydeRex_Log_WriteCnRLog.eCurrency.None:
			return string.Empty;
		case SydeRex_Log_WriteCnRLog.eCurrency.cashP:
			return SydeRex_Log_WriteCnRLog.ePaidType.y.ToString();
		}
		return SydeRex_Log_WriteCnRLog.ePaidType.n.ToString();
	}

	/// <summary>
	/// Maps a wealth item sub type to a currency, for example E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER
	/// becomes SoulCrystal. A null template or any other sub type gives None, which
	/// SetBody_CurrencyData then rejects. This method never returns cashP or cashF.
	/// </summary>
	public static SydeRex_Log_WriteCnRLog.eCurrency GetCurrency(BaseItemTemplate templateData)
	{
		SydeRex_Log_WriteCnRLog.eCurrency result = SydeRex_Log_WriteCnRLog.eCurrency.None;
		if (templateData != null)
		{
			eItemSubTypeData itemSubType = templateData.ItemSubType;
			if (itemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY)
			{
				if (itemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH)
				{
					if (itemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST)
					{
						if (itemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL)
						{
							if (itemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GUILD_CRYSTAL)
							{
								if (itemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_ACC)
								{
									if (itemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER)
									{
										if (itemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_SECRET_SHOP_TICKET)
										{
											result = SydeRex_Log_WriteCnRLog.eCurrency.SecretShopTicket;
										}
									}
									else
									{
										result = SydeRex_Log_WriteCnRLog.eCurrency.SoulCrystal;
									}
								}
								else
								{
									result = SydeRex_Log_WriteCnRLog.eCurrency.HopeCrystal;
								}
							}
							else
							{
								result = SydeRex_Log_WriteCnRLog.eCurrency.GuildCrystal;
							}
						}
						else
						{
							result = SydeRex_Log_WriteCnRLog.eCurrency.ArenaCrystal;
						}
					}
					else
					{
						result = SydeRex_Log_WriteCnRLog.eCurrency.actionPoint;
					}
				}
				else
				{
					result = SydeRex_Log_WriteCnRLog.eCurrency.cash;
				}
			}
			else
			{
				result = SydeRex_Log_WriteCnRLog.eCurrency.gold;
			}
		}
		return result;
	}

	public static int GetA_BUY_WEALTH_SubReason(ShopInstanceData templateData)
	{
		int result = 0;
		if (templateData != null)
		{
			switch (templateData.PAGE_TYPE)
			{
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the eA_PLAY_SubReason number for a stage type, for example STAGE_TYPE_INFINITY gives
	/// 4 (MasterPrison) and STAGE_TYPE_GOBLIN gives 6 (GoldGoblin). A null template or an unlisted
	/// type gives 0, which SetBody_AddReason leaves out of the body.
	/// </summary>
	public static int GetA_PLAY_SubReason(StageBaseTemplateData templateData)
	{
		int result = 0;
		if (templateData != null)
		{
			switch (templateData.STAGE_TYPE)
			{
			case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
				result = 1;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:
				result = 2;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
				result = 3;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
				result = 4;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
				result = 5;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
				result = 6;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
				result = 7;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID:
				result = 8;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the eA_SELL_SubReason number for an item being sold, or 0 for a null template.
	/// </summary>
	public static int GetA_SELL_SubReason(BaseItemTemplate templateData)
	{
		int result = 0;
		if (templateData != null)
		{
			eItemTypeData itemType = templateData.ItemType;
			// Every non-equip item type counts as material (5). An equip sub type that is not
			// listed below leaves the result at 0.
			if (itemType != eItemTypeData.E_ITEM_TYPE_EQUIP)
			{
				result = 5;
			}
			else
			{
				switch (templateData.ItemSubType)
				{
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
					result = 1;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
					result = 2;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
					result = 3;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
					result = 4;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R:
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G:
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B:
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L:
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D:
					result = 6;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME:
					result = 7;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the eA_QUEST_SubReason number. The four history mission types all become 4
	/// (Achievement), and an unlisted type gives 0.
	/// </summary>
	public static int GetA_QUEST_SubReason(eMissionInfoType missionInfoType)
	{
		switch (missionInfoType)
		{
		case eMissionInfoType.E_MISSION_INFO_TYPE_DAILY:
			return 1;
		case eMissionInfoType.E_MISSION_INFO_TYPE_WEEK:
			return 2;
		case eMissionInfoType.E_MISSION_INFO_TYPE_MAIN_QUEST:
			return 3;
		case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COMBAT:
		case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_COLLECTION:
		case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_CORPS:
		case eMissionInfoType.E_MISSION_INFO_TYPE_HISTORY_SOCIAL:
			return 4;
		case eMissionInfoType.E_MISSION_INFO_TYPE_STAGE_REWARD:
			return 5;
		case eMissionInfoType.E_MISSION_INFO_TYPE_GACHA:
			return 6;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Same stage types as GetA_PLAY_SubReason but with eS_PLAY_SubReason numbering:
	/// STAGE_TYPE_ARENA_PVP gives 9 here instead of 2, and STAGE_TYPE_GOBLIN gives 7 (GoldDungeon).
	/// StageRevival (2) is never produced by this method.
	/// </summary>
	public static int GetS_PLAY_SubReason(StageBaseTemplateData templateData)
	{
		int result = 0;
		if (templateData != null)
		{
			switch (templateData.STAGE_TYPE)
			{
			case eStageTemplateTypeData.STAGE_TYPE_NORMAL:
				result = 1;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:
				result = 9;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:
				result = 8;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
				result = 3;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
				result = 4;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_GOBLIN:
				result = 7;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:
				result = 5;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_EMERGENCE_RAID:
				result = 6;
				break;
			}
		}
		return result;
	}

	public static int GetS_SHOP_SubReason(ShopInstanceData instanceData)
	{
		int result = 0;
		if (instanceData != null)
		{
			switch (instanceData.PAGE_TYPE)
			{
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the eS_SHOP_SubReason number for a shop page: SHOP_COMMON gives 2, SHOP_ARENA gives
	/// 4 and SHOP_GUILD gives 7. Any other page or a null argument gives 0.
	/// </summary>
	public static int GetS_SHOP_SubReason(stShopData shopdata)
	{
		int result = 0;
		if (shopdata != null)
		{
			eShopPageType shopPageType = shopdata.SHOP_PAGE_TYPE;
			if (shopPageType != eShopPageType.SHOP_COMMON)
			{
				if (shopPageType != eShopPageType.SHOP_ARENA)
				{
					if (shopPageType == eShopPageType.SHOP_GUILD)
					{
						result = 7;
					}
				}
				else
				{
					result = 4;
				}
			}
			else
			{
				result = 2;
			}
		}
		return result;
	}

	/// <summary>
	/// Maps a gacha purchase to an eS_GACHA_SubReason number by looking up its template in
	/// GachaShopTemplateManager. A master soul stone gacha gives 1 (Master) and a hero equip gacha
	/// gives 5 (Equip). A null argument, an unknown template id or any other gacha type gives 0.
	/// </summary>
	public static int GetS_GACHA_SubReason(GachaShopData gachaData)
	{
		int result = 0;
		if (gachaData != null)
		{
			GachaShopTemplate gachaShopTemplate = BaseManager<GachaShopTemplateManager>.Instance.GetGachaShopTemplate(gachaData.GACHA_TEMPLATE_ID);
			if (gachaShopTemplate == null)
			{
				return result;
			}
			switch (gachaShopTemplate.GACHA_TYPE)
			{
			case eGachaType.E_GACHA_TYPE_MASTER_SOUL_STONE:
				result = 1;
				break;
			case eGachaType.E_GACHA_TYPE_HERO_EQUIP_ITEM:
				result = 5;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Numbers follow eS_CONTENTS_SubReason: STAGE_TYPE_INFINITY gives 1, STAGE_TYPE_INFINITY_2
	/// gives 2 and STAGE_TYPE_ARENA_PVP gives 3. All other stage types give 0.
	/// </summary>
	public static int GetS_CONTENTS_SubReason(StageBaseTemplateData templateData)
	{
		int result = 0;
		if (templateData != null)
		{
			switch (templateData.STAGE_TYPE)
			{
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY:
				result = 1;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:
				result = 2;
				break;
			case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:
				result = 3;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// The endpoint depends on m_currency, so SetBody_CurrencyData must succeed before this is
	/// asked for. Cash currencies go to the cash item log and every other named currency goes to
	/// the resource log. None gives an empty string.
	/// </summary>
	protected override string GetAPIName()
	{
		switch (this.m_currency)
		{
		case SydeRex_Log_WriteCnRLog.eCurrency.cashP:
		case SydeRex_Log_WriteCnRLog.eCurrency.cashF:
		case SydeRex_Log_WriteCnRLog.eCurrency.cash:
			return "log/writeCashItemLog";
		case SydeRex_Log_WriteCnRLog.eCurrency.gold:
		case SydeRex_Log_WriteCnRLog.eCurrency.actionPoint:
		case SydeRex_Log_WriteCnRLog.eCurrency.ArenaCrystal:
		case SydeRex_Log_WriteCnRLog.eCurrency.GuildCrystal:
		case SydeRex_Log_WriteCnRLog.eCurrency.HopeCrystal:
		case SydeRex_Log_WriteCnRLog.eCurrency.SoulCrystal:
		case SydeRex_Log_WriteCnRLog.eCurrency.SecretShopTicket:
			return "log/writeResourceLog";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Resets the currency along with the base state, so a reused instance gives an empty API name
	/// until SetBody_CurrencyData runs again.
	/// </summary>
	public override void Clear()
	{
		base.Clear();
		this.m_currency = SydeRex_Log_WriteCnRLog.eCurrency.None;
	}

	public KGResponse_Log_WriteBase GetResponse()
	{
		return this.m_response as KGResponse_Log_WriteBase;
	}

	/// <summary>
	/// A null or empty id is refused and PlayerId keeps its previous value.
	/// </summary>
	public bool SetHeaderData(string playerId)
	{
		if (string.IsNullOrEmpty(playerId))
		{
			return false;
		}
		base.PlayerId = playerId;
		return true;
	}

	/// <summary>
	/// Writes paid, rCurrency, delta, amount and modTime. delta is signed and only zero is refused;
	/// currentAmount may be zero but not negative. For example, (gold, -500, 1200, false) writes
	/// paid "n", rCurrency "gold", delta -500 and amount 1200.
	/// </summary>
	public bool SetBody_CurrencyData(SydeRex_Log_WriteCnRLog.eCurrency currency, int delta, int currentAmount, bool? isPaid)
	{
		if (currency == SydeRex_Log_WriteCnRLog.eCurrency.None || delta == 0 || 0 > currentAmount)
		{
			return false;
		}
		// Stored only after validation, so a rejected call keeps the currency and endpoint of the
		// previous successful call.
		this.m_currency = currency;
		base.AddBody("paid", SydeRex_Log_WriteCnRLog.GetPaid(isPaid));
		base.AddBody("rCurrency", currency.ToString());
		base.AddBody("delta", delta);
		base.AddBody("amount", currentAmount);
		// The modification time is the local clock at the moment the body is built, converted to
		// epoch form by KakaoGameProcessor.
		base.AddBody("modTime", KakaoGameProcessor.ConvertDateToEpoch(DateTime.Now));
		return true;
	}

	/// <summary>
	/// Gain-side reason setter. It turns the subReason number into a member name of the
	/// eA_*_SubReason enum chosen by the reason, then writes modType "add", reason and, if nonzero,
	/// subReason. For example, (A_PLAY, 6) writes reason "A_PLAY" and subReason "GoldGoblin".
	/// </summary>
	public bool SetBody_AddReason(SydeRex_Log_WriteCnRLog.eAddReason reason, int subReason)
	{
		if (reason == SydeRex_Log_WriteCnRLog.eAddReason.None)
		{
			return false;
		}
		string subReasonName = string.Empty;
		try
		{
			switch (reason)
			{
			case SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH:
				// Enum.GetName returns null rather than throwing when the number has no member in
				// that enum.
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eA_BUY_WEALTH_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eA_PLAY_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eAddReason.A_SELL:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eA_SELL_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eAddReason.A_REWARD:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eA_REWARD_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eAddReason.A_QUEST:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eA_QUEST_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eAddReason.A_EVENT:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eA_EVENT_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eAddReason.A_GUILD:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eA_GUILD_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eAddReason.A_KAKAOSOCIAL:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eA_KAKAOSOCIAL_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eAddReason.A_GACHA:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eA_GACHA_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eAddReason.A_FRIEND:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eA_FRIEND_SubReason), subReason);
				break;
			// Every defined eAddReason member except None has a case, so only a value cast from
			// outside the enum reaches this branch.
			default:
				return false;
			}
		}
		catch (Exception)
		{
			// Any failure during the lookup returns before AddBody, so nothing from this call
			// reaches the body.
			return false;
		}
		base.AddBody("modType", SydeRex_Log_WriteCnRLog.eModType.add.ToString());
		base.AddBody("reason", reason.ToString());
		// Zero is the None member of every sub-reason enum, so a helper result of 0 sends a reason
		// without a subReason.
		if (subReason != 0)
		{
			base.AddBody("subReason", subReasonName);
		}
		return true;
	}

	/// <summary>
	/// Spend-side counterpart of SetBody_AddReason, using the eS_*_SubReason enums and writing
	/// modType "sub". For example, (S_SHOP, 7) writes reason "S_SHOP" and subReason "GuildShop".
	/// </summary>
	public bool SetBody_SubReason(SydeRex_Log_WriteCnRLog.eSubReason reason, int subReason)
	{
		if (reason == SydeRex_Log_WriteCnRLog.eSubReason.None)
		{
			return false;
		}
		string subReasonName = string.Empty;
		try
		{
			switch (reason)
			{
			case SydeRex_Log_WriteCnRLog.eSubReason.S_PLAY:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eSubReason.S_SHOP:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eS_SHOP_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eSubReason.S_GACHA:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eS_GACHA_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eSubReason.S_SKILL:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eS_SKILL_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eSubReason.S_MASTER:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eS_MASTER_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eSubReason.S_EQUIPITEM:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eS_EQUIPITEM_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eSubReason.S_RUNE:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eS_RUNE_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eSubReason.S_CONTENTS:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eS_CONTENTS_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eSubReason.S_ITEM:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eS_ITEM_SubReason), subReason);
				break;
			case SydeRex_Log_WriteCnRLog.eSubReason.S_GUILD:
				subReasonName = Enum.GetName(typeof(SydeRex_Log_WriteCnRLog.eS_GUILD_SubReason), subReason);
				break;
			default:
				return false;
			}
		}
		catch (Exception)
		{
			return false;
		}
		base.AddBody("modType", SydeRex_Log_WriteCnRLog.eModType.sub.ToString());
		base.AddBody("reason", reason.ToString());
		// As on the gain side, a zero sub-reason is left out and only the reason is logged.
		if (subReason != 0)
		{
			base.AddBody("subReason", subReasonName);
		}
		return true;
	}
}
