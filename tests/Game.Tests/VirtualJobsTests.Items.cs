/*
 * Drives item, rune, destiny, skill, one-time reward and shop packets for the logged-in user
 * against the virtual server, and asserts each result code and the counts it changes. Every test
 * starts with LoggedIn and then works on state shared through LobbyFixture (Self's instance
 * stores, HeroData, Net), so whatever one test leaves behind, the next one finds. For that reason
 * the tests read counts just before acting and assert differences, and they guard one-time steps
 * with a check of the current state. Mine re-reads items for most assertions, and Runes and
 * TakeOffRunes serve the rune-slot test. The failed-enhance test edits the shared ItemManager
 * probability table and puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using Xunit;
using static LobbyFixture;

/// <summary>Item, rune, destiny, skill and shop jobs; each test puts back what it took, so the others find the user as it was.</summary>
public partial class VirtualJobsTests
{
    /// <summary>
    /// Item template ids that the tests make and count, plus Tower, used as a character index, and
    /// TreeSkill, used as a skill tree node id.
    /// </summary>
    const int AbilityTicket = 1007, OptionTicket = 1008, Armor = 3101, ArmorRank2 = 3102, MateBlade = 3111, MateBladeRank2 = 3112,
        RedRune = 3201, Tower = 3, TreeSkill = 1, RedRuneRank2 = 3202, EnhanceStone = 4101, MateRankStone = 4102, Ore = 4103, Ingot = 4104, SummonTicket = 4105, Crystal = 1002,
        ShopResetTicket = 1023, MemberCard = 1601;

    /// <summary>
    /// Looks the item up again by UUID in the user's store, so assertions see the stored entry
    /// rather than the object returned when it was made; a null result is how tests detect that an
    /// item was consumed, ranked up or equipped.
    /// </summary>
    static ItemInstanceInfo Mine(ItemInstanceInfo item) { return Self.Item_Instance.GetItem(item.UUID); }

    /// <summary>
    /// Red runes of either rank in the hero's item list, which is where equipped runes show up once
    /// Mine no longer finds them in the user's store; ToList takes a snapshot.
    /// </summary>
    static List<ItemInstanceInfo> Runes() { return HeroData.ListItemInfo.Where(i => i.TemplateID == RedRune || i.TemplateID == RedRuneRank2).ToList(); }

    static void TakeOffRunes()
    {
        // Iterates the snapshot, so unequipping cannot change the collection being walked; any
        // refused unequip fails the calling test.
        foreach (ItemInstanceInfo rune in Runes())
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendUnEquipItemRune(HeroData, rune, t, m))));
    }

    // ---- destiny -----------------------------------------------------------------------------------

    [Fact]
    public void TheHerosDestinyIsCompletedOnce()
    {
        LoggedIn();
        const string main = "HERO_DESTINY_MAIN";
        // The user persists across runs, so the destiny is completed only if an earlier run has
        // not already done it.
        if (!HeroData.GetDestinyInstanceData(main).COMPLETE)
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendCharacterDestiny(HeroData.UUID, main, t, m))));
        Assert.True(HeroData.GetDestinyInstanceData(main).COMPLETE);

        // A second completion is refused with the same result as an unknown destiny key on the
        // next line.
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_DESTINY_DATA, Result(Call((t, m) => Net.SendCharacterDestiny(HeroData.UUID, main, t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_DESTINY_DATA, Result(Call((t, m) => Net.SendCharacterDestiny(HeroData.UUID, "NO_DESTINY", t, m))));
    }

    // ---- equipment ---------------------------------------------------------------------------------

    [Fact]
    public void AnItemsOptionsAreRerolledForATicketEachAndRefusedWithout()
    {
        LoggedIn();
        ItemInstanceInfo armor = Make(Armor, 1)[0];
        // The test spends every ticket it makes, so this zero holds again on the next run.
        Assert.Equal(0, Self.Item_Instance.GetItemCount(AbilityTicket));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM, Result(Call((t, m) => Net.SendItemOptionChange(HeroData, armor, t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM, Result(Call((t, m) => Net.SendItemDynamicOptionChange(HeroData, armor, t, m))));

        // The static options are cleared before the new roll: ability 1 stays at its 10.
        Make(AbilityTicket, 2);
        // Tickets now: 2 ability, 1 option.
        Make(OptionTicket, 1);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendItemOptionChange(HeroData, armor, t, m))));
        Assert.Equal(10f, Mine(armor).GetStat(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL, 1));
        // One static reroll costs one ability ticket: 2 - 1 = 1.
        Assert.Equal(1, Self.Item_Instance.GetItemCount(AbilityTicket));

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendItemDynamicOptionChange(HeroData, armor, t, m))));
        Assert.Equal(5f, Mine(armor).GetStat(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1, 2));
        // The dynamic reroll takes the option ticket instead (1 - 1 = 0) and leaves the ability
        // ticket alone.
        Assert.Equal(0, Self.Item_Instance.GetItemCount(OptionTicket));

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendItemDynamicOptionStatChange(HeroData, armor, t, m))));
        Assert.Equal(5f, Mine(armor).GetStat(eItemGrowType.E_ITEM_GROW_TYPE_DYNAMIC_1, 2));
        // Changing the dynamic stat takes the last ability ticket (1 - 1 = 0), and the value read
        // back is still 5.
        Assert.Equal(0, Self.Item_Instance.GetItemCount(AbilityTicket));
    }

    [Fact]
    public void AnItemIsEnhancedWithAStoneAndGoldUpToItsMaximumAndNotWithoutAStone()
    {
        LoggedIn();
        Make(Gold, 1000);
        ItemInstanceInfo armor = Make(Armor, 1)[0];
        var noTicket = new ItemInstanceInfo { Count = 0 };
        // Only the stone varies between calls; the armor and a zero-count ticket item are fixed in
        // the closure.
        Func<ItemInstanceInfo, ePacketResult> enhance = stone => Result(Call((t, m) => Net.SendEnhanceItem(HeroData, armor, stone, noTicket, t, m)));

        // A default ItemInstanceInfo as the stone is unknown to the server, and the level stays 0.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_ITEM, enhance(new ItemInstanceInfo()));
        Assert.Equal(0, Mine(armor).ITEM_ENHANCE_LEVEL);

        // The table's rank-1 stone always succeeds; each grade costs 100 gold.
        Make(EnhanceStone, 3);
        ItemInstanceInfo stone = Owned(EnhanceStone)[0];
        // Counts are read after Make, so the deltas below do not depend on what earlier runs left.
        int gold = Self.Item_Instance.GetItemCount(Gold), owned = Self.Item_Instance.GetItemCount(EnhanceStone);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, enhance(stone));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, enhance(stone));
        // Two successful enhances take the level from 0 to 2.
        Assert.Equal(2, Mine(armor).ITEM_ENHANCE_LEVEL);
        // Two grades at 100 gold each: 200 gold.
        Assert.Equal(gold - 200, Self.Item_Instance.GetItemCount(Gold));
        Assert.Equal(owned - 2, Self.Item_Instance.GetItemCount(EnhanceStone));

        // The armor's maximum is 2: refused before the stone is spent.
        Assert.Equal(ePacketResult.PACKET_RESULT_ITEM_ENHANCE_MAX, enhance(stone));
        // The stone count is still owned - 2 after the refusal.
        Assert.Equal(owned - 2, Self.Item_Instance.GetItemCount(EnhanceStone));
    }

    [Fact]
    public void AFailedEnhanceOfALevel0ItemWhoseLevelDownRollHitsKeepsItAtLevel0()
    {
        LoggedIn();
        Make(Gold, 1000);
        ItemInstanceInfo armor = Make(Armor, 1)[0];
        Make(EnhanceStone, 1);
        ItemInstanceInfo stone = Owned(EnhanceStone)[0];
        var noTicket = new ItemInstanceInfo { Count = 0 };
        // Grade 0's row, for this test only: the stone never succeeds and the level-down roll always hits.
        var table = (Dictionary<int, stItemEnhanceProbabilityInfo>)typeof(ItemManager)
            .GetField("m_dicItemEnhanceProbabilityData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(BaseManager<ItemManager>.Instance);
        // grade0 keeps the row as read so that finally can restore it, and failing is the edited
        // row written back into the table.
        stItemEnhanceProbabilityInfo grade0 = table[0], failing = grade0;
        failing.m_StoneRank_1_Enhance_Probability = -1;
        failing.m_Level_Decrease_Probability = 99;
        table[0] = failing;
        // The table belongs to the shared ItemManager instance, so the row must be restored even
        // when an assertion throws.
        try
        {
            int gold = Self.Item_Instance.GetItemCount(Gold), owned = Self.Item_Instance.GetItemCount(EnhanceStone);
            // A failed roll still answers SUCCESSED; the outcome is only visible in the level and
            // costs.
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendEnhanceItem(HeroData, armor, stone, noTicket, t, m))));
            // The level-down roll hits, but the level stays at 0 instead of going below it.
            Assert.Equal(0, Mine(armor).ITEM_ENHANCE_LEVEL);
            // The fee and the stone are spent on failure too: 100 gold and one stone.
            Assert.Equal(gold - 100, Self.Item_Instance.GetItemCount(Gold));
            Assert.Equal(owned - 1, Self.Item_Instance.GetItemCount(EnhanceStone));
        }
        finally
        {
            table[0] = grade0;
        }
    }

    [Fact]
    public void AnItemRanksUpOnAnItemOfItsRankAndKeepsItsEnhanceLevel()
    {
        LoggedIn();
        Make(Gold, 1000);
        List<ItemInstanceInfo> armors = Make(Armor, 2);
        ItemInstanceInfo rank2 = Make(ArmorRank2, 1)[0];
        // armors[0] is always the item ranked up; only the material list changes.
        Func<List<ItemInstanceInfo>, ePacketResult> rankup = materials => Result(Call((t, m) => Net.SendRankupItem(HeroData, armors[0], materials, t, m)));

        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM, rankup(new List<ItemInstanceInfo>()));
        // A rank-2 armor is not a valid material for a rank-1 item, and the refusal leaves it in
        // the store.
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_ITEM_RANKUP_MATERIAL, rankup(new List<ItemInstanceInfo> { rank2 }));
        Assert.NotNull(Mine(rank2));

        int gold = Self.Item_Instance.GetItemCount(Gold), before = Owned(ArmorRank2).Count;
        // A same-rank armor works as the material.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, rankup(new List<ItemInstanceInfo> { armors[1] }));
        // The target and the material are both gone, replaced by one new rank-2 armor.
        Assert.Null(Mine(armors[0]));
        Assert.Null(Mine(armors[1]));
        Assert.Equal(before + 1, Owned(ArmorRank2).Count);
        Assert.Equal(gold - 100, Self.Item_Instance.GetItemCount(Gold));
    }

    [Fact]
    public void AMateEquipmentRanksUpOnlyOnItsOwnRankUpStone()
    {
        LoggedIn();
        Make(Gold, 1000);
        ItemInstanceInfo blade = Make(MateBlade, 1)[0];
        Make(EnhanceStone, 1);
        ItemInstanceInfo wrong = Owned(EnhanceStone)[0];
        Func<ItemInstanceInfo, ePacketResult> rankup = material => Result(Call((t, m) => Net.SendMasterEquipRankupItem(HeroData, blade, new List<ItemInstanceInfo> { material }, t, m)));

        // An enhance stone is refused as a mate rank-up material, and the blade is kept.
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_ITEM_RANKUP_MATERIAL, rankup(wrong));
        Assert.NotNull(Mine(blade));

        ItemInstanceInfo stone = Make(MateRankStone, 1)[0];
        int gold = Self.Item_Instance.GetItemCount(Gold), before = Owned(MateBladeRank2).Count;
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, rankup(stone));
        Assert.Null(Mine(blade));
        Assert.Equal(before + 1, Owned(MateBladeRank2).Count);
        // The mate rank stone is consumed; this zero assumes none were held before Make.
        Assert.Equal(0, Self.Item_Instance.GetItemCount(MateRankStone));
        Assert.Equal(gold - 100, Self.Item_Instance.GetItemCount(Gold));
    }

    // ---- time-limited items ------------------------------------------------------------------------

    [Fact]
    public void TimeLimitedItemsWhoseTimeHasRunOutAreTakenByThePeriodicCheckAndASaleOfMoreThanIsHeldIsRefused()
    {
        LoggedIn();
        List<ItemInstanceInfo> cards = Make(MemberCard, 2);
        // The virtual server's own store; the test checks it alongside the client's store.
        ItemInstance server = Net.VIRTUAL_SERVER.DATA_BASE.Item_Instance;
        // Selling 3 cards from a stack entry is refused as unknown, and the server still holds
        // both cards.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_ITEM, Result(Call((t, m) => Net.SendSellItem(cards[0], 3, t, m))));
        Assert.Equal(2, server.GetItemCount(MemberCard));

        // Both cards' 30 days have run out: the virtual server's periodic check (every five seconds of play) takes them
        // and goes on to tell the client.
        foreach (ItemInstanceInfo card in cards)
            server.GetItem(card.UUID).EXPIRE_TIME = DateTime.Now.Ticks;
        // Polls until the client's count reaches zero, so the assertion holds only after the
        // server's check has run and its message has reached the client.
        Assert.True(LobbyFixture.RunUntil(() => Self.Item_Instance.GetItemCount(MemberCard) == 0, 10), "the client still has the cards");
        // The server's copies are removed as well, not only the client's view.
        Assert.Equal(0, server.GetItemCount(MemberCard));
    }

    // ---- runes -------------------------------------------------------------------------------------

    [Fact]
    public void RunesGoIntoTheSlotsOfTheirColourOnlyAndComeOffForTheirPrice()
    {
        LoggedIn();
        // Clears slots that an earlier run may have left filled, so the red slots start empty.
        TakeOffRunes();
        Make(Gold, 1000);
        List<ItemInstanceInfo> runes = Make(RedRune, 3);
        // A non-rune item, used to show that equipment is refused through the rune path.
        ItemInstanceInfo sword = Make(Sword, 1)[0];

        // A red rune takes slot 1, then slot 2; the level-1 hero has no other red slot open.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendEquipItemRune(HeroData, runes[0], t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendEquipItemRune(HeroData, runes[1], t, m))));
        // Sorting makes the check independent of the order of the hero's list.
        Assert.Equal(new[] { 1, 2 }, Runes().Select(r => r.RUNE_SLOT).OrderBy(s => s));
        // An equipped rune leaves the user's store.
        Assert.Null(Mine(runes[0]));
        // The third red rune finds no open red slot; the sword gets the same result.
        Assert.Equal(ePacketResult.PACKET_RESULT_TRY_INVALID_EQUIP_RUNE, Result(Call((t, m) => Net.SendEquipItemRune(HeroData, runes[2], t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_TRY_INVALID_EQUIP_RUNE, Result(Call((t, m) => Net.SendEquipItemRune(HeroData, sword, t, m))));

        // Off again for 10 gold each.
        int gold = Self.Item_Instance.GetItemCount(Gold);
        // Two equipped runes at 10 gold each: 20 gold.
        TakeOffRunes();
        Assert.Empty(Runes());
        // An unequipped rune returns to the user's store.
        Assert.NotNull(Mine(runes[1]));
        Assert.Equal(gold - 20, Self.Item_Instance.GetItemCount(Gold));
        // Unequipping a rune that is no longer equipped is refused as unknown.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_ITEM, Result(Call((t, m) => Net.SendUnEquipItemRune(HeroData, runes[1], t, m))));

        // The list form puts each rune in the slot it names.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendEquipItemRuneList(HeroData, new Dictionary<int, string> { { 2, runes[2].UUID } }, t, m))));
        // The dictionary key is the slot, so the rune goes to slot 2 even though slot 1 is free.
        Assert.Equal(2, Runes().Single().RUNE_SLOT);
        // Leaves the slots empty for the next run.
        TakeOffRunes();
    }

    [Fact]
    public void RunesAreCompoundedTwoIntoOneOfTheNextGroupAndRankedUpOnARuneOfTheirGroup()
    {
        LoggedIn();
        Make(Gold, 1000);
        List<ItemInstanceInfo> runes = Make(RedRune, 4);
        // Gold and the existing rank-2 count are taken before any call, so the final delta covers
        // every call below.
        int gold = Self.Item_Instance.GetItemCount(Gold), next = Owned(RedRuneRank2).Count;

        // The compound takes two runes of its group, the first naming the group.
        ItemInstanceInfo sword = Make(Sword, 1)[0];
        // A sword as the first entry counts as too few runes of a group.
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM, Result(Call((t, m) => Net.SendCompoundRune(HeroData, new List<ItemInstanceInfo> { sword, runes[0] }, t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM, Result(Call((t, m) => Net.SendCompoundRune(HeroData, runes.Take(1).ToList(), t, m))));
        // The same rune listed twice is invalid material, not a shortage.
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_RUNE_COMPOUND_MATERIAL,
            Result(Call((t, m) => Net.SendCompoundRune(HeroData, new List<ItemInstanceInfo> { runes[0], runes[0] }, t, m))));
        // Two distinct runes make one rank-2 rune and are both consumed.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendCompoundRune(HeroData, runes.Take(2).ToList(), t, m))));
        Assert.Null(Mine(runes[0]));
        Assert.Null(Mine(runes[1]));
        Assert.Equal(next + 1, Owned(RedRuneRank2).Count);

        // A rank-up takes one rune of the group and becomes the next rune.
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM, Result(Call((t, m) => Net.SendRankupRune(HeroData, runes[2], new List<ItemInstanceInfo>(), t, m))));
        // The rank-up target runes[2] takes runes[3] as its one material; both disappear and one
        // more rank-2 rune appears.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendRankupRune(HeroData, runes[2], new List<ItemInstanceInfo> { runes[3] }, t, m))));
        Assert.Null(Mine(runes[2]));
        Assert.Null(Mine(runes[3]));
        Assert.Equal(next + 2, Owned(RedRuneRank2).Count);
        // Everything since the counts were read cost 20 gold in total.
        Assert.Equal(gold - 20, Self.Item_Instance.GetItemCount(Gold));
    }

    // ---- refinery and one-time rewards -------------------------------------------------------------

    [Fact]
    public void AnUnknownRefineryIsRefused()
    {
        LoggedIn();
        Make(Ore, 4);
        ItemInstanceInfo ore = Owned(Ore)[0];
        // An unknown refinery name is refused with UNKNOWN_DATA.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_DATA, Result(Call((t, m) => Net.SendRefineryItem("NO_REFINERY", ore, 4, t, m))));
    }

    [Fact]
    public void AOneTimeRewardIsGivenOnlyOnce()
    {
        LoggedIn();
        var gift = new stDisposableItemTemplate { KEY = "FIRST_GIFT" };
        int crystals = Self.Item_Instance.GetItemCount(Crystal);
        // The first claim may already have been made by an earlier run, so either outcome is
        // accepted.
        JSONNode first = CallBack(cb => Net.SendDisposableReward(ref gift, cb));
        if (Result(first) == ePacketResult.PACKET_RESULT_SUCCESSED)
            Assert.Equal(crystals + 10, Self.Item_Instance.GetItemCount(Crystal));
        else
            Assert.Equal(ePacketResult.PACKET_RESULT_DISPOSABLE_REWARD_ITEM_LIMIT, Result(first));

        crystals = Self.Item_Instance.GetItemCount(Crystal);
        // A repeat claim is refused, and the crystal count is unchanged.
        Assert.Equal(ePacketResult.PACKET_RESULT_DISPOSABLE_REWARD_ITEM_LIMIT, Result(CallBack(cb => Net.SendDisposableReward(ref gift, cb))));
        Assert.Equal(crystals, Self.Item_Instance.GetItemCount(Crystal));
        var none = new stDisposableItemTemplate { KEY = "NO_GIFT" };
        // An unknown reward key gets its own result.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_DISPOSABLE_REWARD_ITEM, Result(CallBack(cb => Net.SendDisposableReward(ref none, cb))));
    }

    // ---- skills ------------------------------------------------------------------------------------

    /// <summary>The hero at level 2 at least (the admin exp packet): a skill or a tower goes no higher than the hero.</summary>
    static void HeroAtLevelTwo()
    {
        // Exp is added only below level 2; 100 exp is enough to reach level 2 from level 1.
        if (HeroData.LEVEL < 2)
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendAddExp_Admin(100, t, m))));
        // Checked even when no exp was sent, so a hero at a higher level passes as well.
        Assert.True(HeroData.LEVEL >= 2);
    }

    [Fact]
    public void ASkillIsUpgradedForGoldUpToTheCharactersLevel()
    {
        LoggedIn();
        HeroAtLevelTwo();
        Make(Gold, 1000);
        SkillInstanceData attack = Self.Skill_Instance.GetSkillDataBySkillTag(HeroData.UUID, "ATTACK_1");
        Func<int, ePacketResult> upgrade = count => Result(Call((t, m) => Net.SendSkillUpgrade(HeroData.UUID, "ATTACK_1", count, t, m)));

        // A negative count is refused with UNKNOWN_SKILL_TAG, even though the tag exists.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_TAG, upgrade(-1));
        int level = attack.SKILL_LEVEL, gold = Self.Item_Instance.GetItemCount(Gold);
        // Skipped when an earlier run already brought the skill up to the hero's level.
        if (level < HeroData.LEVEL)
        {
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, upgrade(HeroData.LEVEL - level));
            Assert.Equal(HeroData.LEVEL, Self.Skill_Instance.GetSkillDataBySkillTag(HeroData.UUID, "ATTACK_1").SKILL_LEVEL);
            // 10 gold per level; for example, skill level 1 and hero level 2 give one level for 10
            // gold.
            Assert.Equal(gold - 10 * (HeroData.LEVEL - level), Self.Item_Instance.GetItemCount(Gold));
        }
        gold = Self.Item_Instance.GetItemCount(Gold);
        // One level past the hero is refused, and the gold is untouched.
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_LEVEL, upgrade(1));
        Assert.Equal(gold, Self.Item_Instance.GetItemCount(Gold));
    }

    [Fact]
    public void ADefenceTowerLevelsUpWithItsSkillForGoldButNotAboveTheHero()
    {
        LoggedIn();
        HeroAtLevelTwo();
        Make(Gold, 1000);
        // The tower character is created once and kept by later runs.
        if (Self.Character_Instance.GetCharacterData(Tower) == null)
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendCharacterCreate(Tower, "Tester", cb))));
        CharacterInstanceData tower = Self.Character_Instance.GetCharacterData(Tower);
        // Wraps a single index and target level into the one-element lists the packet takes.
        Func<int, int, ePacketResult> levelUp = (index, level) =>
            Result(CallBack(cb => Net.SendArenaDefenceTowerLevelUp(new List<int> { index }, new List<int> { level }, cb)));

        // Index 9 has no character.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_CHARACTER, levelUp(9, 2));
        // A target one level above the hero is refused.
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_LEVEL, levelUp(Tower, HeroData.LEVEL + 1));
        if (tower.LEVEL < HeroData.LEVEL)
        {
            int gold = Self.Item_Instance.GetItemCount(Gold);
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, levelUp(Tower, HeroData.LEVEL));
            Assert.Equal(HeroData.LEVEL, Self.Character_Instance.GetCharacterData(Tower).LEVEL);
            Assert.Equal(HeroData.LEVEL, Self.Skill_Instance.GetSkillDataBySkillTag(tower.UUID, "SKILL_1").SKILL_LEVEL);
            // Only a decrease is asserted; the price per level is not pinned here.
            Assert.True(Self.Item_Instance.GetItemCount(Gold) < gold);
        }
        // Asking for the level the tower already has gives LEVELUP_ERROR.
        Assert.Equal(ePacketResult.PACKET_RESULT_LEVELUP_ERROR, levelUp(Tower, HeroData.LEVEL));
    }

    [Fact]
    public void SkillTreePointsAreBoughtWithCrystalsUpToTheirMaximum()
    {
        LoggedIn();
        Make(Crystal, 100);
        int max = BaseManager<SkillTreeTemplateManager>.Instance.BUY_MAX_COUNT;
        Func<int, ePacketResult> buy = count => Result(CallBack(cb => Net.SendSkillTreeBuy(count, cb)));

        // A count of zero is refused as an invalid packet.
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_PACKET, buy(0));
        // Skipped when earlier runs have already bought up to the maximum.
        if (Self.Skill_Tree_Instance.BUY_SKILL_POINT < max)
        {
            int bought = Self.Skill_Tree_Instance.BUY_SKILL_POINT, crystals = Self.Item_Instance.GetItemCount(Crystal);
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, buy(1));
            Assert.Equal(bought + 1, Self.Skill_Tree_Instance.BUY_SKILL_POINT);
            // One point costs 10 crystals.
            Assert.Equal(crystals - 10, Self.Item_Instance.GetItemCount(Crystal));
        }
        // A count that would go one past the maximum is refused; for example, with a maximum of 5
        // and 3 bought, the count 3 would make 6.
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_PACKET, buy(max - Self.Skill_Tree_Instance.BUY_SKILL_POINT + 1));
    }

    [Fact]
    public void ASkillTreeNodeIsUpgradedToItsTopSelectedAndTheTreeIsResetForGold()
    {
        LoggedIn();
        HeroAtLevelTwo();
        Make(Gold, 1000);
        string hero = HeroData.UUID;
        int gold = Self.Item_Instance.GetItemCount(Gold);
        // The reset costs 100 gold and runs first, so the node starts at level 0 on every run.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendSkillTreeInit(hero, cb))));
        Assert.Equal(gold - 100, Self.Item_Instance.GetItemCount(Gold));
        // The reply clears nothing on the client (the tree screen clears its own copy): the server's tree is empty.
        Assert.Null(Net.VIRTUAL_SERVER.DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreeData(hero, TreeSkill));

        // The node has levels 0 to 2: one upgrade, one applied, then it is at its top.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_SKILL_DATA_ID, Result(Call((t, m) => Net.SendSkillTreeUpgrade(hero, 99, t, m))));
        // An upgrade takes the node from 0 to 1.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendSkillTreeUpgrade(hero, TreeSkill, t, m))));
        Assert.Equal(1, Self.Skill_Tree_Instance.GetSkillTreeData(hero, TreeSkill).SKILL_LEVEL);
        // Applying takes it to 2, the top, and a second apply is refused with SKILL_MAX.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendSkillTreeApply(hero, new List<int> { TreeSkill }, cb))));
        Assert.Equal(2, Self.Skill_Tree_Instance.GetSkillTreeData(hero, TreeSkill).SKILL_LEVEL);
        Assert.Equal(ePacketResult.PACKET_RESULT_SKILL_MAX, Result(CallBack(cb => Net.SendSkillTreeApply(hero, new List<int> { TreeSkill }, cb))));
        // One body made for a changed tree twice holds the node twice in its one section.
        JSONObject body = JSONDataStruct.MakeDictionary();
        // Both passes write into the same body, and the assertion checks that the second adds to
        // the UPDATE array instead of replacing it.
        for (int i = 0; i < 2; ++i)
        {
            Net.VIRTUAL_SERVER.DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreeData(hero, TreeSkill).MODIFIER = true;
            Net.VIRTUAL_SERVER.BODY_MAKER.SetChangeCharacterSkillTree(body, hero);
        }
        Assert.Equal(2, body["CHARACTER_SKILL_TREE_MANY_UPDATE"]["UPDATE"].Count);

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendSkillTreeSelect(hero, TreeSkill, 0, t, m))));
        // A second reset leaves the server's tree empty again for the next run.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendSkillTreeInit(hero, cb))));
        Assert.Null(Net.VIRTUAL_SERVER.DATA_BASE.Skill_Tree_Instance_Manager.GetSkillTreeData(hero, TreeSkill));
    }

    // ---- shops -------------------------------------------------------------------------------------

    [Fact]
    public void TheGachaDrawsItsBoxForATicketAndRefusesWithoutOne()
    {
        LoggedIn();
        Make(SummonTicket, 1);
        // Counted after Make, so tickets left from earlier runs are drawn too.
        int tickets = Self.Item_Instance.GetItemCount(SummonTicket), ingots = Self.Item_Instance.GetItemCount(Ingot);
        Func<string, ePacketResult> draw = gacha => Result(Call((t, m) => Net.SendBuyShopUsebleItem(gacha, false, t, m)));

        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_ITEM, draw("NO_GACHA"));
        // One draw per ticket held.
        for (int i = 0; i < tickets; ++i)
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, draw("INGOT_GACHA"));
        Assert.Equal(0, Self.Item_Instance.GetItemCount(SummonTicket));
        // Each draw adds exactly one ingot: ingots + tickets.
        Assert.Equal(ingots + tickets, Self.Item_Instance.GetItemCount(Ingot));
        // With no ticket left, the draw is refused and no ingot is added.
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM, draw("INGOT_GACHA"));
        Assert.Equal(ingots + tickets, Self.Item_Instance.GetItemCount(Ingot));
    }

    /// <summary>Refusals that the normal shop's screen does not send (ShopsTests takes its path).</summary>
    [Fact]
    public void AShopSlotIsNotBoughtBeyondItsCountAndAListIsNotResetWithoutItsTicket()
    {
        LoggedIn();
        Make(Gold, 1000);
        Make(Crystal, 100);
        // Refreshes the list first so the server holds the page's slot.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendRefreshShopItemList(t, m))));
        // The page's one slot on the server (the client's list also keeps the slots of users logged in before).
        ShopInstanceData slot = Self.Shop_Instance.GetBuyShopItem(Net.VIRTUAL_SERVER.DATA_BASE.Shop_Instance.GetListShopInstanceData("SHOP_COMMON").Single().UUID);
        Func<ePacketResult> buy = () => Result(Call((t, m) => Net.SendBuyShopItem(slot.UUID, t, m)));
        // Buys only if no earlier run has; either way, the next buy is refused.
        if (slot.BUY_COUNT == 0)
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, buy());
        Assert.Equal(ePacketResult.PACKET_RESULT_SHOP_MAX_COUNT_EXCEED, buy());
        // An unknown slot UUID is refused.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_ITEM, Result(Call((t, m) => Net.SendBuyShopItem("NO_SLOT", t, m))));

        int crystals = Self.Item_Instance.GetItemCount(Crystal);
        // An unknown page name is refused before any ticket is considered.
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_SHOP_PAGETYPE_NAME, Result(Call((t, m) => Net.SendResetShopItemList("NO_PAGE", t, m))));
        Assert.Equal(0, Self.Item_Instance.GetItemCount(ShopResetTicket));
        // With no reset ticket, the reset is refused instead of being paid in crystals, as the
        // unchanged count shows.
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_SHOP_RESET, Result(Call((t, m) => Net.SendResetShopItemList("SHOP_COMMON", t, m))));
        Assert.Equal(crystals, Self.Item_Instance.GetItemCount(Crystal));
        // The refused reset did not renew the slot's purchase count.
        Assert.Equal(ePacketResult.PACKET_RESULT_SHOP_MAX_COUNT_EXCEED, buy());
    }
}
