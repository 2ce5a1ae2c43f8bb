/*
 * Builds an item-log request that describes one item gain or loss. After SetHeaderData stores the
 * player id, SetBody_ItemData writes the item, quantity, currency and cost fields. Then either
 * SetBody_AddReason (modType add) or SetBody_SubReason (modType sub) writes the reason and
 * sub-reason names. Sub-reasons travel as plain ints: the static helpers and eAddReason_Detail
 * produce numbers of the matching eA_* or eS_* enum, and the reason methods turn them back into
 * member names. Other static helpers derive the item type, permanence, grade and currency from an
 * item template.
 */
using UnityEngine;
using System;

public class SydeRex_Log_WriteItemLog : SydeRexBase
{
	#region Enum
	/// <summary>
	/// Selects which sub-reason enum SetBody_AddReason uses to name the subReason number; the
	/// member name itself is sent as "reason".
	/// </summary>
	public enum eAddReason
	{
		None = 0,
		A_BUY_ITEM,
		A_SUMMON,
		A_REWARD,
		A_PLAY,
		A_QUEST,
		A_EVENT,
		A_GUILD,
		A_KAKAOSOCIAL,
	}

	/// <summary>
	/// Numbered from 1 after None. These numbers are what callers pass as subReason, and
	/// eAddReason_Detail copies them, so reordering members here changes which name a given number
	/// logs.
	/// </summary>
	public enum eA_BUY_ITEM_SubReason
	{
		None = 0,
		MasterGacha,
		WeaponGacha,
		ArmorGacha,
		EquipGacha,
		AccessaryGacha,
		CommonShop,
		ArenaShop,
		GuildShop,
		PackageShop,
		SecretShop,
	}

	public enum eA_SUMMON_SubReason
	{
		None = 0,
		MasterSummon,
		EquipSummon,
		RuneSummon,
		WealthSummon,
		MaterialSummon,
		MixSummon,
	}

	public enum eA_REWARD_SubReason
	{
		None = 0,
		WorldbossSeasonReward,
		StageDiscovererReward,
		ClearContributionReward,
	}

	public enum eA_PLAY_SubReason
	{
		None = 0,
		Stage,
		Arena,
		Worldboss,
		MasterPrison,
		RuneWarehouse,
		TrialDungeon,
		EmergenceRaid,
	}

	public enum eA_QUEST_SubReason
	{
		None = 0,
		DailyMission,
		WeeklyMission,
		Quest,
		Achievement,
		EpisodeStarMission,
		GachaMileage,
	}

	public enum eA_EVENT_SubReason
	{
		None = 0,
		PushEvent,
		SpecialMission,
		Attendance,
	}

	public enum eA_GUILD_SubReason
	{
		None = 0,
		Shrine,
	}

	public enum eA_KAKAOSOCIAL_SubReason
	{
		None = 0,
		AccumulateInviteReward,
		JoinReward,
	}

	/// <summary>
	/// Sub-reasons of a reward sent by post, named after the post reason; each is the number of its
	/// eA_*_SubReason member, so it passes as the subReason of that eAddReason.
	/// </summary>
	public enum eAddReason_Detail
	{
		A_BUY_ITEM_SHOP = (int)eA_BUY_ITEM_SubReason.CommonShop,
		A_BUY_ITEM_ARENA = (int)eA_BUY_ITEM_SubReason.ArenaShop,
		A_BUY_ITEM_GUILD = (int)eA_BUY_ITEM_SubReason.GuildShop,
		A_BUY_ITEM_PACK = (int)eA_BUY_ITEM_SubReason.PackageShop,
		A_BUY_ITEM_SECRET = (int)eA_BUY_ITEM_SubReason.SecretShop,
		A_REWARD_WORLDBOSS = (int)eA_REWARD_SubReason.WorldbossSeasonReward,
		A_REWARD_EMERGENCERAID_DISCOVERER = (int)eA_REWARD_SubReason.StageDiscovererReward,
		A_REWARD_EMERGENCERAID = (int)eA_REWARD_SubReason.ClearContributionReward,
		A_PLAY_STAGE = (int)eA_PLAY_SubReason.Stage,
		A_PLAY_PLAY_WORLDBOSS = (int)eA_PLAY_SubReason.Worldboss,
		A_PLAY_PLAY_MASTERPRISON = (int)eA_PLAY_SubReason.MasterPrison,
		A_PLAY_PLAY_RUNEWAREHOUSE = (int)eA_PLAY_SubReason.RuneWarehouse,
		A_PLAY_PLAY_TRIAL_DUNGEON = (int)eA_PLAY_SubReason.TrialDungeon,
		A_QUEST_DAILY = (int)eA_QUEST_SubReason.DailyMission,
		A_QUEST_WEEKLY = (int)eA_QUEST_SubReason.WeeklyMission,
		A_QUEST_MAIN = (int)eA_QUEST_SubReason.Quest,
		A_QUEST_ACHIEVEMENT = (int)eA_QUEST_SubReason.Achievement,
		A_QUEST_STAR = (int)eA_QUEST_SubReason.EpisodeStarMission,
		A_QUEST_MILEAGE = (int)eA_QUEST_SubReason.GachaMileage,
		A_EVENT_PUSH = (int)eA_EVENT_SubReason.PushEvent,
		A_EVENT_MISSION = (int)eA_EVENT_SubReason.SpecialMission,
		A_EVENT_ATTENDANCE = (int)eA_EVENT_SubReason.Attendance,
		A_GUILD_SHRINE = (int)eA_GUILD_SubReason.Shrine,
		A_KAKAOSOCIAL_ACCUMULATE = (int)eA_KAKAOSOCIAL_SubReason.AccumulateInviteReward,
	}

	/// <summary>
	/// Reason groups for losses. Each one selects the eS_* enum that SetBody_SubReason uses to name
	/// the number.
	/// </summary>
	public enum eSubReason
	{
		None = 0,
		S_HERO_ITEM,
		S_MASTER,
		S_RUNE,
	}

    public enum eS_HERO_ITEM_SubReason
	{
		None = 0,
		EquipReinforce,
		EquipRankup,
		EquipLevelup,
		ItemSell,
		CostumeLevelUp,
	}

	public enum eS_MASTER_SubReason
	{
		None = 0,
		UseEXPPotion,
		MasterRankup,
		MasterAwakening,
	}

	public enum eS_RUNE_SubReason
	{
		None = 0,
		RuneCompound,
		RuneRankup,
	}

	/// <summary>
	/// Written as the lower-case modType text: SetBody_AddReason sends "add" and SetBody_SubReason
	/// sends "sub".
	/// </summary>
	public enum eModType
	{
		None = 0,
		add,
		sub
	}

	/// <summary>
	/// Sent through ToString as "y", "n" or "None", depending on what GetPermanence returned.
	/// </summary>
	public enum ePermanence
	{
		None = 0,
		y,
		n
	}

	/// <summary>
	/// Member names go out as the rCurrency text, so their spelling and case are part of what is
	/// logged.
	/// </summary>
	public enum eCurrency
	{
		None = 0,
		cashP,
		cashF,
		gold,
		actionPoint,
		ArenaCrystal,
		GuildCrystal,
		HopeCrystal,
		SoulCrystal,
		SecretShopTicket,
		cash
	}
	#endregion Enum


	#region Methods
	public SydeRex_Log_WriteItemLog()
		: base( true, false )
	{
		m_response = new KGResponse_Log_WriteBase();
	}

    /// <summary>
    /// Maps wealth subtypes to a currency; for example, a money item gives gold and the master
    /// gacha wealth item gives SoulCrystal. A null template or any unlisted subtype gives None,
    /// which is sent as "None".
    /// </summary>
    public static eCurrency GetCurrency( BaseItemTemplate templateData )
    {
		eCurrency retCurrency = eCurrency.None;
		if( templateData != null )
			switch( templateData.ItemSubType )
			{
                case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_MONEY:
					retCurrency = eCurrency.gold;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH:
					retCurrency = eCurrency.cash;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_COST:
					retCurrency = eCurrency.actionPoint;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_ARENA_PVP_CRYSTAL:
					retCurrency = eCurrency.ArenaCrystal;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_MASTER:
					retCurrency = eCurrency.SoulCrystal;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GACHA_ACC:
					retCurrency = eCurrency.HopeCrystal;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_SECRET_SHOP_TICKET:
					retCurrency = eCurrency.SecretShopTicket;
					break;
				case eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_GUILD_CRYSTAL:
					retCurrency = eCurrency.GuildCrystal;
					break;
			}

		return retCurrency;
	}

	/// <summary>
	/// Returns an eA_BUY_ITEM_SubReason number for SetBody_AddReason with A_BUY_ITEM. The master
	/// soul stone gacha gives MasterGacha (1), and all four hero gacha types collapse into
	/// EquipGacha (4). Any other type gives 0, which SetBody_AddReason rejects.
	/// </summary>
	public static int GetA_BUY_ITEM_SubReason( eGachaType gachaType )
	{
		int ret = (int)eA_BUY_ITEM_SubReason.None;
		switch( gachaType )
		{
			case eGachaType.E_GACHA_TYPE_MASTER_SOUL_STONE:
				ret = (int)eA_BUY_ITEM_SubReason.MasterGacha;
				break;
			case eGachaType.E_GACHA_TYPE_HERO_WEAPON:
			case eGachaType.E_GACHA_TYPE_HERO_ARMOR:
			case eGachaType.E_GACHA_TYPE_HERO_ACCESORY:
			case eGachaType.E_GACHA_TYPE_HERO_EQUIP_ITEM:	ret = (int)eA_BUY_ITEM_SubReason.EquipGacha;		break;
		}

		return ret;
	}

	public static int GetA_BUY_ITEM_SubReason( ShopInstanceData templateData )
	{
		int ret = (int)eA_BUY_ITEM_SubReason.None;
		return ret;
	}

	public static int GetA_SUMMON_SubReason()
	{
		return (int)eA_SUMMON_SubReason.None;
	}

	/// <summary>
	/// Returns an eA_PLAY_SubReason number for A_PLAY; for example, STAGE_TYPE_INFINITY gives
	/// MasterPrison (4). Stage types without a case, and a null template, give 0, which
	/// SetBody_AddReason refuses.
	/// </summary>
	public static int GetA_PLAY_SubReason( StageBaseTemplateData templateData )
	{
		int ret = (int)eA_PLAY_SubReason.None;
		if( templateData != null )
		{
			switch( templateData.STAGE_TYPE )
			{
				case eStageTemplateTypeData.STAGE_TYPE_NORMAL:			ret = (int)eA_PLAY_SubReason.Stage;			break;
				case eStageTemplateTypeData.STAGE_TYPE_ARENA_PVP:		ret = (int)eA_PLAY_SubReason.Arena;			break;
				case eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS:		ret = (int)eA_PLAY_SubReason.Worldboss;		break;
				case eStageTemplateTypeData.STAGE_TYPE_INFINITY:		ret = (int)eA_PLAY_SubReason.MasterPrison;	break;
				case eStageTemplateTypeData.STAGE_TYPE_INFINITY_2:		ret = (int)eA_PLAY_SubReason.RuneWarehouse;	break;
				case eStageTemplateTypeData.STAGE_TYPE_ATTRIBUTE:		ret = (int)eA_PLAY_SubReason.TrialDungeon;	break;
			}
		}
		return ret;
	}

    /// <summary>
    /// Resolves the itemType text in two levels: first the item type, then the subtype for
    /// equipment and wealth items. For example, any of the five rune subtypes gives "Rune". An
    /// equip or wealth item whose subtype has no case breaks out to "Etc", as does any other item
    /// type. Only a null template gives an empty string.
    /// </summary>
    public static string GetItemType(BaseItemTemplate templateData)
    {
        if (templateData == null)
            return string.Empty;

        switch (templateData.ItemType)
        {
            case eItemTypeData.E_ITEM_TYPE_EQUIP:
                switch (templateData.ItemSubType)
                {
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                        return "Weapon";
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                        return "Armor";
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
                        return "Accesory";
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
                        return "HavanaStone";
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_R:
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_G:
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_B:
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_L:
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RUNE_D:
                        return "Rune";
                }
                break;
            case eItemTypeData.E_ITEM_TYPE_SOUL:
                return "SoulStone";
            case eItemTypeData.E_ITEM_TYPE_ESSENCE:
                return "Essence";
            case eItemTypeData.E_ITEM_TYPE_EXP:
                return "ExpPotion";
            case eItemTypeData.E_ITEM_TYPE_WEALTH:
                switch (templateData.ItemSubType)
                {
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_EXP_BOOSTER:
                        return "ExpBooster";
                    case eItemSubTypeData.E_ITEM_SUB_TYPE_ITEM_BOOSTER:
                        return "ItemBooster";
                }
                break;
        }

        return "Etc";
    }

    /// <summary>
    /// Equipment is permanent ("y"). Stone, soul, exp and essence items and the two booster wealth
    /// items are not ("n"). Other wealth items, other item types and a null template give None.
    /// </summary>
    public static ePermanence GetPermanence( BaseItemTemplate templateData )
	{
		if( templateData != null )
			switch( templateData.ItemType )
			{
				case eItemTypeData.E_ITEM_TYPE_STONE:
				case eItemTypeData.E_ITEM_TYPE_SOUL:
				case eItemTypeData.E_ITEM_TYPE_EXP:
				case eItemTypeData.E_ITEM_TYPE_ESSENCE:
					return ePermanence.n;
				case eItemTypeData.E_ITEM_TYPE_EQUIP:
					return ePermanence.y;
				case eItemTypeData.E_ITEM_TYPE_WEALTH:
					switch( templateData.ItemSubType )
					{
						case eItemSubTypeData.E_ITEM_SUB_TYPE_EXP_BOOSTER:
						case eItemSubTypeData.E_ITEM_SUB_TYPE_ITEM_BOOSTER:
							return ePermanence.n;
					}
					break;
			}

		return ePermanence.None;
	}

	/// <summary>
	/// Grade text from ItemRank, with a different scale per item type. Equipment in the COMMON_RUNE
	/// restrict category uses four tiers, other equipment six, essence three and exp four. For
	/// example, equipment of rank 3 gives "Rare", but a rune of rank 3 gives "High". A rank outside
	/// the scale, another item type or a null template gives empty, and SetBody_ItemData then omits
	/// itemAttr1.
	/// </summary>
	public static string GetItemAttr1( BaseItemTemplate templateData )
	{
		if( templateData == null )
			return string.Empty;

		switch( templateData.ItemType )
		{
			case eItemTypeData.E_ITEM_TYPE_EQUIP:
				{
					if( templateData.RestrictCategory == eItemRestrictCategory.COMMON_RUNE )
					{
						switch( templateData.ItemRank )
						{
							case 1:	return "Low";
							case 2:	return "Mid";
							case 3:	return "High";
							case 4:	return "Senior";
						}
					}
					else
					{
						switch( templateData.ItemRank )
						{
							case 1:	return "Common";
							case 2:	return "Superior";
							case 3:	return "Rare";
							case 4:	return "Hero";
							case 5:	return "Legend";
							case 6:	return "Myth";
						}
					}
				}
				break;
			case eItemTypeData.E_ITEM_TYPE_ESSENCE:
				{
					switch( templateData.ItemRank )
					{
						case 1:	return "Low";
						case 2:	return "Mid";
						case 3:	return "High";
					}
				}
				break;
			case eItemTypeData.E_ITEM_TYPE_EXP:
				{
					switch( templateData.ItemRank )
					{
						case 1:	return "Low";
						case 2:	return "Mid";
						case 3:	return "High";
						case 4:	return "Senior";
					}
				}
				break;
		}

		return string.Empty;
	}

	protected override string GetAPIName()
	{
		return "log/writeItemLog";
	}
	
	public KGResponse_Log_WriteBase GetResponse()
	{
		return m_response as KGResponse_Log_WriteBase;
	}

	public bool SetHeaderData( string playerId )
	{
		if( string.IsNullOrEmpty( playerId ) == true )
			return false;

		PlayerId = playerId;
		return true;
	}

	/// <summary>
	/// All three range checks run before the first AddBody, so a rejected call writes nothing.
	/// itemId must be positive, while quantity and cost may be zero but not negative; for example,
	/// quantity 5 with cost 0 passes.
	/// </summary>
	public bool SetBody_ItemData( int itemId, string itemType, ePermanence permanence, string itemAttr1, string itemAttr2, int quantity, eCurrency currency, int cost )
	{
		if( 0 >= itemId )	return false;
		if( 0 > quantity )	return false;
		if( 0 > cost )		return false;

		AddBody( "itemId"		, itemId.ToString() );
		// itemType and permanence are added even when empty, unlike the two attributes below.
		AddBody( "itemType"		, itemType );
		AddBody( "permanence"	, permanence.ToString() );
		if( string.IsNullOrEmpty( itemAttr1 ) == false )		AddBody( "itemAttr1"	, itemAttr1 );
		if( string.IsNullOrEmpty( itemAttr2 ) == false )		AddBody( "itemAttr2"	, itemAttr2 );
		// Quantity and cost are passed as long values, whereas itemId is sent as its string form.
		AddBody( "quantity"		, (long)quantity );
		AddBody( "rCurrency"	, currency.ToString() );
		AddBody( "cost"			, (long)cost );
		AddBody( "modTime"		, KakaoGameProcessor.ConvertDateToEpoch( DateTime.Now ) );

		return true;
	}

	/// <summary>
	/// Turns subReason into the member name of the eA_* enum chosen by reason. For example, A_QUEST
	/// with 3 (or eAddReason_Detail.A_QUEST_MAIN cast to int) logs "Quest". The call returns false
	/// before any field is added when reason is None, subReason is 0 or below, the reason is
	/// unlisted, or the lookup throws.
	/// </summary>
	public bool SetBody_AddReason( eAddReason reason, int subReason )
	{
		if( reason == eAddReason.None )					return false;
		if( 0 >= subReason )							return false;

		string subReasonName = string.Empty;
		try {
			switch( reason )
			{
				case eAddReason.A_BUY_ITEM:			subReasonName = Enum.GetName( typeof( eA_BUY_ITEM_SubReason ), subReason );			break;
				case eAddReason.A_SUMMON:			subReasonName = Enum.GetName( typeof( eA_SUMMON_SubReason ), subReason );			break;
				case eAddReason.A_REWARD:			subReasonName = Enum.GetName( typeof( eA_REWARD_SubReason ), subReason );			break;
				case eAddReason.A_PLAY:				subReasonName = Enum.GetName( typeof( eA_PLAY_SubReason ), subReason );				break;
				case eAddReason.A_QUEST:			subReasonName = Enum.GetName( typeof( eA_QUEST_SubReason ), subReason );			break;
				case eAddReason.A_EVENT:			subReasonName = Enum.GetName( typeof( eA_EVENT_SubReason ), subReason );			break;
				case eAddReason.A_GUILD:			subReasonName = Enum.GetName( typeof( eA_GUILD_SubReason ), subReason );			break;
				case eAddReason.A_KAKAOSOCIAL:		subReasonName = Enum.GetName( typeof( eA_KAKAOSOCIAL_SubReason ), subReason );		break;
				default:
					return false;
			}
		} catch( Exception ) {
			return false;
		}

		// These three fields are written only after the lookup succeeded, so a failed call leaves
		// the body as it was.
		AddBody( "modType"	, eModType.add.ToString() );
		AddBody( "reason"	, reason.ToString() );
		AddBody( "subReason", subReasonName );
		return true;
	}

	/// <summary>
	/// Does for losses what SetBody_AddReason does for gains. The eS_* enum chosen by reason names
	/// the number; for example, S_MASTER with 2 logs "MasterRankup". modType is written as "sub".
	/// </summary>
	public bool SetBody_SubReason( eSubReason reason, int subReason )
	{
		if( reason == eSubReason.None )					return false;
		if( 0 >= subReason )							return false;

		string subReasonName = string.Empty;
		try {
			switch( reason )
			{
				case eSubReason.S_HERO_ITEM:			subReasonName = Enum.GetName( typeof( eS_HERO_ITEM_SubReason ), subReason );		break;
				case eSubReason.S_MASTER:			subReasonName = Enum.GetName( typeof( eS_MASTER_SubReason ), subReason );			break;
				case eSubReason.S_RUNE:				subReasonName = Enum.GetName( typeof( eS_RUNE_SubReason ), subReason );				break;
				default:
					return false;
			}
		} catch( Exception ) {
			return false;
		}

		AddBody( "modType"	, eModType.sub.ToString() );
		AddBody( "reason"	, reason.ToString() );
		AddBody( "subReason", subReasonName );
		return true;
	}
	#endregion Methods
}
