/// <summary>
/// Translates the two-level reason codes of SydeRex_Log_WriteCnRLog into flat eGoodsLogReason
/// values, and stage-type numbers into eMasterLogReasonCode values. Each public GetGoodsLogReason
/// overload switches on the top-level reason. It then casts the raw int sub-reason to that reason's
/// own sub-enum and passes it to the private GetGoosLogReason overload whose parameter type
/// matches, so C# overload resolution picks the second-level table. One public overload takes
/// eAddReason and the other takes eSubReason. Every table falls back to eGoodsLogReason.Unknown, so
/// an unmatched code at either level yields Unknown instead of throwing. The class holds no state,
/// so its methods can be called in any order.
/// </summary>
public static class GameLogEnum
{
    /// <summary>
    /// Entry point for eAddReason codes. subReason is an int because its meaning depends on reason:
    /// the same number names a different member in each sub-enum. For example, A_PLAY with
    /// (int)eA_PLAY_SubReason.GoldGoblin is cast in the A_PLAY case and returns PlayGoldDungeon.
    /// A_SELL with the same integer would instead be read as an eA_SELL_SubReason.
    /// </summary>
    public static eGoodsLogReason GetGoodsLogReason(SydeRex_Log_WriteCnRLog.eAddReason reason, int subReason)
    {
        switch (reason)
        {
        case SydeRex_Log_WriteCnRLog.eAddReason.A_BUY_WEALTH:
            // Casting an int to an enum in C# never throws, even for a value that names no member;
            // such a value matches no case in the table and ends as Unknown.
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eA_BUY_WEALTH_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eAddReason.A_PLAY:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eA_PLAY_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eAddReason.A_SELL:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eA_SELL_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eAddReason.A_REWARD:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eA_REWARD_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eAddReason.A_QUEST:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eA_QUEST_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eAddReason.A_EVENT:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eA_EVENT_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eAddReason.A_FRIEND:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eA_FRIEND_SubReason)subReason);
        // An eAddReason member without a case here is logged as Unknown, and subReason is never
        // read.
        default:
            return eGoodsLogReason.Unknown;
        }
    }

    /// <summary>
    /// Maps shop purchases by currency. All private tables share the name GetGoosLogReason and
    /// differ only in parameter type, so changing a cast in a public method silently sends the
    /// value to another table.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eA_BUY_WEALTH_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eA_BUY_WEALTH_SubReason.Gold:
            return eGoodsLogReason.BuyAtGoldShop;
        case SydeRex_Log_WriteCnRLog.eA_BUY_WEALTH_SubReason.Crystal:
            return eGoodsLogReason.BuyAtCrystalShop;
        case SydeRex_Log_WriteCnRLog.eA_BUY_WEALTH_SubReason.Ticket:
            return eGoodsLogReason.BuyAtTicketShop;
        }
        // Falling out of the switch has the same effect as a default case.
        return eGoodsLogReason.Unknown;
    }

    /// <summary>
    /// Every play mode here returns the same eGoodsLogReason as its counterpart in the eS_PLAY
    /// table. For example, GoldGoblin here and GoldDungeon there both give PlayGoldDungeon, so the
    /// returned value alone does not tell the two paths apart.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eA_PLAY_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eA_PLAY_SubReason.Stage:
            return eGoodsLogReason.PlayStory;
        case SydeRex_Log_WriteCnRLog.eA_PLAY_SubReason.Arena:
            return eGoodsLogReason.PlayArena;
        case SydeRex_Log_WriteCnRLog.eA_PLAY_SubReason.Worldboss:
            return eGoodsLogReason.PlayWorldBoss;
        case SydeRex_Log_WriteCnRLog.eA_PLAY_SubReason.MasterPrison:
            return eGoodsLogReason.PlayMasterPrison;
        case SydeRex_Log_WriteCnRLog.eA_PLAY_SubReason.RuneWarehouse:
            return eGoodsLogReason.PlayRuneWarehouse;
        case SydeRex_Log_WriteCnRLog.eA_PLAY_SubReason.GoldGoblin:
            return eGoodsLogReason.PlayGoldDungeon;
        case SydeRex_Log_WriteCnRLog.eA_PLAY_SubReason.TrialDungeon:
            return eGoodsLogReason.PlayTrialDungeon;
        case SydeRex_Log_WriteCnRLog.eA_PLAY_SubReason.EmergenceRaid:
            return eGoodsLogReason.PlayEmergenceRaid;
        default:
            return eGoodsLogReason.Unknown;
        }
    }

    /// <summary>
    /// Sell sub-reasons map one to one by item category; the sub-enum member SellAccesory maps to
    /// SellAccessory.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eA_SELL_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eA_SELL_SubReason.SellWeapon:
            return eGoodsLogReason.SellWeapon;
        case SydeRex_Log_WriteCnRLog.eA_SELL_SubReason.SellArmor:
            return eGoodsLogReason.SellArmor;
        case SydeRex_Log_WriteCnRLog.eA_SELL_SubReason.SellAccesory:
            return eGoodsLogReason.SellAccessory;
        case SydeRex_Log_WriteCnRLog.eA_SELL_SubReason.SellHavanaStone:
            return eGoodsLogReason.SellHavanaStone;
        case SydeRex_Log_WriteCnRLog.eA_SELL_SubReason.SellMaterial:
            return eGoodsLogReason.SellMaterial;
        case SydeRex_Log_WriteCnRLog.eA_SELL_SubReason.SellRune:
            return eGoodsLogReason.SellRune;
        default:
            return eGoodsLogReason.Unknown;
        }
    }

    /// <summary>
    /// The stage discoverer and clear contribution rewards are reported under the EmergenceRaid
    /// discoverer and contribution values, not under names that match their sub-reasons.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eA_REWARD_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eA_REWARD_SubReason.ArenaSeasonReward:
            return eGoodsLogReason.RewardArenaSeason;
        case SydeRex_Log_WriteCnRLog.eA_REWARD_SubReason.WorldBossSeasonReward:
            return eGoodsLogReason.RewardWorldBossSeason;
        case SydeRex_Log_WriteCnRLog.eA_REWARD_SubReason.StageDiscovererReward:
            return eGoodsLogReason.RewardEmergenceRaidDiscoverer;
        case SydeRex_Log_WriteCnRLog.eA_REWARD_SubReason.ClearContributionReward:
            return eGoodsLogReason.RewardEmergenceRaidContribution;
        default:
            return eGoodsLogReason.Unknown;
        }
    }

    /// <summary>
    /// GachaMileage arrives under A_QUEST but is reported as GachaMileageUse, alongside the
    /// mission, quest and achievement clears.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eA_QUEST_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eA_QUEST_SubReason.DailyMission:
            return eGoodsLogReason.ClearDailyMission;
        case SydeRex_Log_WriteCnRLog.eA_QUEST_SubReason.WeeklyMission:
            return eGoodsLogReason.ClearWeeklyMission;
        case SydeRex_Log_WriteCnRLog.eA_QUEST_SubReason.Quest:
            return eGoodsLogReason.ClearQuest;
        case SydeRex_Log_WriteCnRLog.eA_QUEST_SubReason.Achievement:
            return eGoodsLogReason.ClearAchievement;
        case SydeRex_Log_WriteCnRLog.eA_QUEST_SubReason.EpisodeStarMission:
            return eGoodsLogReason.ClearEpisodeStarMission;
        case SydeRex_Log_WriteCnRLog.eA_QUEST_SubReason.GachaMileage:
            return eGoodsLogReason.GachaMileageUse;
        default:
            return eGoodsLogReason.Unknown;
        }
    }

    /// <summary>
    /// Event rewards map to values of the same name; any other member returns Unknown after the
    /// switch.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eA_EVENT_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eA_EVENT_SubReason.PushEvent:
            return eGoodsLogReason.PushEvent;
        case SydeRex_Log_WriteCnRLog.eA_EVENT_SubReason.SpecialMission:
            return eGoodsLogReason.SpecialMission;
        case SydeRex_Log_WriteCnRLog.eA_EVENT_SubReason.Attendance:
            return eGoodsLogReason.Attendance;
        }
        return eGoodsLogReason.Unknown;
    }

    /// <summary>
    /// Ticket sending and receiving map to the two friend values; any other member returns Unknown.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eA_FRIEND_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eA_FRIEND_SubReason.SendTicket:
            return eGoodsLogReason.FriendSendTicket;
        case SydeRex_Log_WriteCnRLog.eA_FRIEND_SubReason.ReceiveTicket:
            return eGoodsLogReason.FriendReceiveTicket;
        default:
            return eGoodsLogReason.Unknown;
        }
    }

    /// <summary>
    /// Entry point for eSubReason codes, mirroring the eAddReason overload. Both overloads return
    /// eGoodsLogReason, so results from either path share one set of values. For example, S_SHOP
    /// with (int)eS_SHOP_SubReason.GoldShop and A_BUY_WEALTH with (int)eA_BUY_WEALTH_SubReason.Gold
    /// both yield BuyAtGoldShop.
    /// </summary>
    public static eGoodsLogReason GetGoodsLogReason(SydeRex_Log_WriteCnRLog.eSubReason reason, int subReason)
    {
        switch (reason)
        {
        case SydeRex_Log_WriteCnRLog.eSubReason.S_PLAY:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eSubReason.S_SHOP:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eS_SHOP_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eSubReason.S_GACHA:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eS_GACHA_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eSubReason.S_SKILL:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eS_SKILL_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eSubReason.S_MASTER:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eS_MASTER_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eSubReason.S_EQUIPITEM:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eS_EQUIPITEM_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eSubReason.S_RUNE:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eS_RUNE_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eSubReason.S_CONTENTS:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eS_CONTENTS_SubReason)subReason);
        case SydeRex_Log_WriteCnRLog.eSubReason.S_GUILD:
            return GetGoosLogReason((SydeRex_Log_WriteCnRLog.eS_GUILD_SubReason)subReason);
        // An eSubReason member without a case here is logged as Unknown, and subReason is never
        // read.
        default:
            return eGoodsLogReason.Unknown;
        }
    }

    /// <summary>
    /// StageRevival is the only entry with no counterpart in the eA_PLAY table; every other entry
    /// returns the same value as that table.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason.Stage:
            return eGoodsLogReason.PlayStory;
        case SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason.StageRevival:
            return eGoodsLogReason.StageRevival;
        case SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason.MasterPrison:
            return eGoodsLogReason.PlayMasterPrison;
        case SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason.RuneWarehouse:
            return eGoodsLogReason.PlayRuneWarehouse;
        case SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason.TrialDungeon:
            return eGoodsLogReason.PlayTrialDungeon;
        case SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason.EmergenceRaid:
            return eGoodsLogReason.PlayEmergenceRaid;
        case SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason.GoldDungeon:
            return eGoodsLogReason.PlayGoldDungeon;
        case SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason.WorldBoss:
            return eGoodsLogReason.PlayWorldBoss;
        case SydeRex_Log_WriteCnRLog.eS_PLAY_SubReason.Arena:
            return eGoodsLogReason.PlayArena;
        default:
            return eGoodsLogReason.Unknown;
        }
    }

    /// <summary>
    /// The common and arena shops each have a purchase value and a separate Recovery value.
    /// TicketShop and GoldShop return the same values as the eA_BUY_WEALTH table.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eS_SHOP_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eS_SHOP_SubReason.CommonShop:
            return eGoodsLogReason.BuyAtCommonShop;
        case SydeRex_Log_WriteCnRLog.eS_SHOP_SubReason.CommonShop_Recovery:
            return eGoodsLogReason.RecoveryCommonShop;
        case SydeRex_Log_WriteCnRLog.eS_SHOP_SubReason.ArenaShop:
            return eGoodsLogReason.BuyAtArenaShop;
        case SydeRex_Log_WriteCnRLog.eS_SHOP_SubReason.ArenaShop_Recovery:
            return eGoodsLogReason.RecoveryArenaShop;
        case SydeRex_Log_WriteCnRLog.eS_SHOP_SubReason.TicketShop:
            return eGoodsLogReason.BuyAtTicketShop;
        case SydeRex_Log_WriteCnRLog.eS_SHOP_SubReason.GoldShop:
            return eGoodsLogReason.BuyAtGoldShop;
        default:
            return eGoodsLogReason.Unknown;
        }
    }

    /// <summary>
    /// One gacha value per pull category: master, weapon, armor and accessory.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eS_GACHA_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eS_GACHA_SubReason.Master:
            return eGoodsLogReason.GachaMaster;
        case SydeRex_Log_WriteCnRLog.eS_GACHA_SubReason.Weapon:
            return eGoodsLogReason.GachaWeapon;
        case SydeRex_Log_WriteCnRLog.eS_GACHA_SubReason.Armor:
            return eGoodsLogReason.GachaArmor;
        case SydeRex_Log_WriteCnRLog.eS_GACHA_SubReason.Accessory:
            return eGoodsLogReason.GachaAccessory;
        default:
            return eGoodsLogReason.Unknown;
        }
    }

    /// <summary>
    /// Buying a skill tree point and resetting the tree are logged as separate reasons.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eS_SKILL_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eS_SKILL_SubReason.SkillPointPurchase:
            return eGoodsLogReason.BuySkillTreePoint;
        case SydeRex_Log_WriteCnRLog.eS_SKILL_SubReason.SkillReset:
            return eGoodsLogReason.ResetSkillTree;
        default:
            return eGoodsLogReason.Unknown;
        }
    }

    /// <summary>
    /// Single-case table: any member other than MasterRankUp returns Unknown.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eS_MASTER_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eS_MASTER_SubReason.MasterRankUp:
            return eGoodsLogReason.MasterRankUp;
        }
        return eGoodsLogReason.Unknown;
    }

    /// <summary>
    /// Equipment rank-up, reinforce and level-up each keep their own value.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eS_EQUIPITEM_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eS_EQUIPITEM_SubReason.EquipRankUp:
            return eGoodsLogReason.EquipItemRankUp;
        case SydeRex_Log_WriteCnRLog.eS_EQUIPITEM_SubReason.EquipReinforce:
            return eGoodsLogReason.EquipItemReinforce;
        case SydeRex_Log_WriteCnRLog.eS_EQUIPITEM_SubReason.EquipLevelUp:
            return eGoodsLogReason.EquipItemLevelUp;
        }
        return eGoodsLogReason.Unknown;
    }

    /// <summary>
    /// Rune rank-up, compound and unequip map one to one; anything else returns Unknown.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eS_RUNE_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eS_RUNE_SubReason.RuneRankUp:
            return eGoodsLogReason.RuneRankUp;
        case SydeRex_Log_WriteCnRLog.eS_RUNE_SubReason.RuneCompound:
            return eGoodsLogReason.RuneCompound;
        case SydeRex_Log_WriteCnRLog.eS_RUNE_SubReason.RuneUnequip:
            return eGoodsLogReason.RuneUnequip;
        }
        return eGoodsLogReason.Unknown;
    }

    /// <summary>
    /// These content Recovery values sit beside the shop Recovery values from the eS_SHOP table.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eS_CONTENTS_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eS_CONTENTS_SubReason.MasterPrisonRecovery:
            return eGoodsLogReason.RecoveryMasterPrison;
        case SydeRex_Log_WriteCnRLog.eS_CONTENTS_SubReason.RuneWarehouseRecovery:
            return eGoodsLogReason.RecoveryRuneWarehouse;
        case SydeRex_Log_WriteCnRLog.eS_CONTENTS_SubReason.ArenaListRecovery:
            return eGoodsLogReason.RecoveryArenaList;
        }
        return eGoodsLogReason.Unknown;
    }

    /// <summary>
    /// Single-case table: only Donation is recognised.
    /// </summary>
    private static eGoodsLogReason GetGoosLogReason(SydeRex_Log_WriteCnRLog.eS_GUILD_SubReason subReason)
    {
        switch (subReason)
        {
        case SydeRex_Log_WriteCnRLog.eS_GUILD_SubReason.Donation:
            return eGoodsLogReason.Donation;
        }
        return eGoodsLogReason.Unknown;
    }

    /// <summary>
    /// Maps a raw stage-type number to a clear reason. Only 1, 2, 3, 4, 9, 12 and 15 are
    /// recognised, and any other number, such as 0 or 5, returns Unknown. For example, 9 returns
    /// GlodClear and 12 returns RuneWarehouseClear.
    /// </summary>
    public static eMasterLogReasonCode GetMasterLogReason(int nStageType)
    {
        switch (nStageType)
        {
        case 1:
            return eMasterLogReasonCode.StoryClear;
        case 2:
            return eMasterLogReasonCode.TrialClear;
        case 3:
            return eMasterLogReasonCode.WorldBossClear;
        case 4:
            return eMasterLogReasonCode.MasterPrisonClear;
        case 9:
            return eMasterLogReasonCode.GlodClear;
        case 12:
            return eMasterLogReasonCode.RuneWarehouseClear;
        case 15:
            return eMasterLogReasonCode.EmergenceRaidClear;
        default:
            return eMasterLogReasonCode.Unknown;
        }
    }
}
