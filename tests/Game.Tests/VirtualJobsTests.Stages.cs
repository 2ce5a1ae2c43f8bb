using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>Stage jobs on VirtualJobsTests' user; each test plays its own stage, so none depends on another's counts.</summary>
public partial class VirtualJobsTests
{
    const int Stamina = 1003, GoblinTicket = 1006, FastClearTicket = 1051, DailyResetTicket = 1061,
        RevivalStone = 1071, ExpPotion = 7001;

    internal static StageBaseTemplateData Stage(int grade, int episode, int stage)
    {
        return BaseManager<StageTemplateManager>.Instance.GetStage(grade, episode, stage);
    }

    internal static CampDataInfo HeroCamp(StageBaseTemplateData stage)
    {
        CampDataInfo camp = Self.SwapDataInfo.GetCamp(stage.CAMP_INDEX, true);
        camp.ChangeMainCharacter(HeroData.UUID);
        return camp;
    }

    /// <summary>The deck screen's start with the hero in the camp; a started stage begins its play.</summary>
    internal static ePacketResult Start(StageBaseTemplateData stage)
    {
        CampDataInfo camp = HeroCamp(stage);
        ePacketResult result = Result(Call((t, m) => Net.SendGameStart(stage, camp, true, t, m)));
        if (result == ePacketResult.PACKET_RESULT_SUCCESSED)
            BaseManager<UserManager>.Instance.BeginStage(stage);
        return result;
    }

    /// <summary>The result screen's end of the play that BeginStage set up.</summary>
    internal static JSONNode End(bool clear, float elapsed = 10f)
    {
        stPlayStageInfo play = BaseManager<UserManager>.Instance.PlayStageInfo;
        play.m_bStageClear = clear;
        play.fElapsedTime = elapsed;
        return Call((t, m) => Net.SendGameEnd(play, t, m));
    }

    /// <summary>What the user's main character has played of the stage.</summary>
    internal static StageInfoData Played(StageBaseTemplateData stage)
    {
        return Self.STAGE_INFO.GetStageInfo(stage, Self.User_Instance.SelectTreeIndex);
    }

    /// <summary>Sells what the user holds of an item, so that a cost of it cannot be paid.</summary>
    static void SellAll(int templateID)
    {
        foreach (ItemInstanceInfo item in Owned(templateID).ToList())
            Call((t, m) => Net.SendSellItem(item, item.Count, t, m));
        Assert.Equal(0, Self.Item_Instance.GetItemCount(templateID));
    }

    /// <summary>The admin's cheat packet (what an operator sends), e.g. LEVELUP tree-index levels (negative goes down),
    /// SENDPOST item count; its result once the virtual server has answered.</summary>
    internal static ePacketResult Cheat(params string[] parsed)
    {
        return Result(Call((t, m) => Net.SendCheatMessage(parsed, t, m)));
    }

    // ---- stage start and end ----------------------------------------------------------------------

    [Fact]
    public void AStoryStageStartsForItsStaminaAndItsClearPaysGoldExpAndTheFirstClearRewardByPost()
    {
        LoggedIn();
        StageBaseTemplateData stage = Stage(1, 2, 1);
        Make(Stamina, 10);
        int stamina = Self.Item_Instance.GetItemCount(Stamina), gold = Self.Item_Instance.GetItemCount(Gold);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Cheat("LEVELUP", Hero.ToString(), "-10"));
        Assert.Equal(1, HeroData.LEVEL);

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(stage));
        Assert.Equal(stamina - 5, Self.Item_Instance.GetItemCount(Stamina));

        JSONNode reply = End(true);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(reply));
        Assert.Equal(gold + 100, Self.Item_Instance.GetItemCount(Gold));
        Assert.Equal(1, Played(stage).CLEAR_COUNT);
        Assert.Equal(3, Played(stage).STAR_COUNT);
        // The stage's 100 exp is the hero's level 2.
        Assert.Equal(100, HeroData.EXP);
        Assert.Equal(2, HeroData.LEVEL);
        // The first clear's crystals wait in the post box; a second clear sends none.
        Assert.Equal("1002|50", (string)reply["S_F_REWARD"]["ITEM"][0]);
        Assert.Contains(Self.PostBox_Instance.GetPostBoxList(), p => p.ITEM_TID == Crystal && p.ITEM_COUNT == 50);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(stage));
        Assert.Null(End(true)["S_F_REWARD"] as JSONObject);
        Assert.Equal(2, Played(stage).CLEAR_COUNT);

        // A stage whose reward goes by post sends its gold to the post box.
        Make(Stamina, 5);
        gold = Self.Item_Instance.GetItemCount(Gold);
        int posts = Self.PostBox_Instance.GetPostBoxList().Count(p => p.ITEM_TID == Gold && p.ITEM_COUNT == 100);
        stage.REWARD_SEND_TYPE = eStageRewardSendType.E_STAGE_REWARD_SEND_TYPE_POSTBOX;
        try
        {
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(stage));
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(End(true)));
        }
        finally { stage.REWARD_SEND_TYPE = eStageRewardSendType.E_STAGE_REWARD_SEND_TYPE_INVENTORY; }
        Assert.Equal(gold, Self.Item_Instance.GetItemCount(Gold));
        Assert.Equal(posts + 1, Self.PostBox_Instance.GetPostBoxList().Count(p => p.ITEM_TID == Gold && p.ITEM_COUNT == 100));

        // Rewards of one item are summed up to its stack (1004 holds 5); the rest goes on in a new entry.
        Net.PACKET_PROCESS.ProcessBody(JSON.Parse("{\"S_REWARD\":{\"ITEM\":[\"1004|4\",\"1004|3\"]}}").AsObject);
        Assert.Equal(new[] { 5, 2 }, Self.DATA_SET.m_listStageReward.Select(i => i.Count));
    }

    [Fact]
    public void AFailedStageIsCountedAndPaysNothing()
    {
        LoggedIn();
        StageBaseTemplateData stage = Stage(1, 2, 4);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(stage));
        int gold = Self.Item_Instance.GetItemCount(Gold);
        JSONNode reply = End(false);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(reply));
        Assert.Equal(1, Played(stage).FAIL_COUNT);
        Assert.Equal(0, Played(stage).CLEAR_COUNT);
        Assert.Null(reply["S_REWARD"] as JSONObject);
        Assert.Equal(gold, Self.Item_Instance.GetItemCount(Gold));
    }

    [Fact]
    public void AStageThatIsUnknownOrUnpaidDoesNotStartAndOneNeverStartedCannotEnd()
    {
        LoggedIn();
        var unknown = new StageBaseTemplateData { GRADE_ID = 9, EPISODE_ID = 9, STAGE_ID = 9, CAMP_INDEX = eCampIndexType.CAMP_INDEX_STORY_2 };
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_STAGE, Start(unknown));

        // The goblin stage costs a ticket a play: without one it is refused with the ticket's result.
        StageBaseTemplateData goblin = Stage(100, 1, 1);
        SellAll(GoblinTicket);
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_GOLD_GOBLIN_TICKET, Start(goblin));

        // Stage 1-1-2 is never started by these tests: its end finds no play.
        StageBaseTemplateData never = Stage(1, 1, 2);
        Assert.Null(Played(never));
        BaseManager<UserManager>.Instance.BeginStage(never);
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_STAGE, Result(End(true)));
        Assert.Null(Played(never));
    }

    [Fact]
    public void TheGoldGoblinPaysForTheDamageTheTimeLeftAndItsClear()
    {
        LoggedIn();
        StageBaseTemplateData goblin = Stage(100, 1, 1);
        Make(GoblinTicket, 1);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(goblin));
        int gold = Self.Item_Instance.GetItemCount(Gold);

        // GOLD_GOBLIN: 1 gold a point of damage, 10 a second left of its 60; the clear reward is 200.
        stPlayStageInfo play = BaseManager<UserManager>.Instance.PlayStageInfo;
        play.m_bStageClear = true;
        play.fElapsedTime = 20f;
        play.SetStartGoblinHP(300f);
        play.SetEndGoblinHP(0f);
        JSONNode reply = Call((t, m) => Net.SendGoblinGameEnd(play, t, m));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(reply));
        Assert.Equal(300, reply["DAMAGE_REWARD"].AsInt);
        Assert.Equal(400, reply["TIME_REWARD"].AsInt);
        Assert.Equal(gold + 300 + 400 + 200, Self.Item_Instance.GetItemCount(Gold));
        Assert.Equal(1, Played(goblin).CLEAR_COUNT);
    }

    // ---- revival ----------------------------------------------------------------------------------

    /// <summary>The result screen's revival, sent without a callback (the stage state's revives a spawned team, which a test has not).</summary>
    static ePacketResult Revive(eStageTemplateTypeData type, int count)
    {
        // The revival's own reply's result (the virtual server's periodic ECHO records a success too, at any frame).
        ePacketResult result = (ePacketResult)(-1);
        StateManager state = BaseManager<StateManager>.Instance;
        Net.RegisterTcp(eTCP_MessageType.NONE, (messageType, body) =>
        {
            if (messageType == eTCP_MessageType.GAME_REVIVAL) result = Result(body);
            return state._OnReceivedTCPMessage(messageType, body);
        });
        Net.SendGameRevival(type, count);
        for (int i = 0; i < 10 && result == (ePacketResult)(-1); ++i) EngineLoop.RunFrame();
        // The client takes the reply in at the next frame.
        EngineLoop.RunFrame();
        EngineLoop.RunFrame();
        Net.RegisterTcp(eTCP_MessageType.NONE, state._OnReceivedTCPMessage);
        return result;
    }

    [Fact]
    public void ARevivalTakesItsStoneAndIsRefusedWithoutItOrBeyondTheTable()
    {
        LoggedIn();
        SellAll(RevivalStone);
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST, Revive(eStageTemplateTypeData.STAGE_TYPE_NORMAL, 1));

        Make(RevivalStone, 2);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Revive(eStageTemplateTypeData.STAGE_TYPE_NORMAL, 1));
        Assert.Equal(1, Self.Item_Instance.GetItemCount(RevivalStone));

        // The story revival table has one revival; the goblin stage has none.
        Assert.Equal(ePacketResult.PACKET_RESULT_INVALID_REVIVAL, Revive(eStageTemplateTypeData.STAGE_TYPE_NORMAL, 2));
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_REVIVAL_DATA, Revive(eStageTemplateTypeData.STAGE_TYPE_GOBLIN, 1));
        Assert.Equal(1, Self.Item_Instance.GetItemCount(RevivalStone));
    }

    // ---- fast clear -------------------------------------------------------------------------------

    [Fact]
    public void AThreeStarStageIsFastClearedWithATicketAndMoreClearsAreBought()
    {
        LoggedIn();
        StageBaseTemplateData stage = Stage(1, 2, 2);
        CampDataInfo camp = HeroCamp(stage);
        Make(FastClearTicket, 1);
        // Only a stage cleared with three stars is fast-cleared.
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_OPEN_STAGE, Result(CallBack(cb => Net.SendFastClear(stage, camp, cb))));

        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(stage));
        End(true);
        SellAll(FastClearTicket);
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM, Result(CallBack(cb => Net.SendFastClear(stage, camp, cb))));

        Make(FastClearTicket, 1);
        int gold = Self.Item_Instance.GetItemCount(Gold);
        Assert.Equal(ePacketResult.PACKET_RESULT_BUY_GROW_DATA_ERROR, Result(Call((t, m) => Net.SendResetFastClearItem(stage, "NO_SUCH_GROW", t, m))));
        JSONNode reply = CallBack(cb => Net.SendFastClear(stage, camp, cb));
        // The stage screen reads the result the reply leaves, not the refusal before it.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Self.DATA_SET.LastPacketResult);
        Assert.Equal(0, Self.Item_Instance.GetItemCount(FastClearTicket));
        Assert.Equal(gold + 100, Self.Item_Instance.GetItemCount(Gold));
        Assert.Equal(1, Played(stage).FAST_CLEAR_USE_COUNT);
        Assert.Equal("1001|100", (string)reply["S_REWARD"]["ITEM"][0]);

        // The uses start over for the first price of FAST_CLEAR_RESET (10 gold); the setting allows one.
        Make(Gold, 100);
        gold = Self.Item_Instance.GetItemCount(Gold);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendResetFastClearItem(stage, "FAST_CLEAR_RESET", t, m))));
        Assert.Equal(gold - 10, Self.Item_Instance.GetItemCount(Gold));
        Assert.Equal(0, Played(stage).FAST_CLEAR_USE_COUNT);
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_RESET_TICKET_INFO, Result(Call((t, m) => Net.SendResetFastClearItem(stage, "FAST_CLEAR_RESET", t, m))));
    }

    // ---- stage reward choice ----------------------------------------------------------------------

    [Fact]
    public void AChosenStageRewardIsGivenOnlyWhenTheStagesChoiceHoldsIt()
    {
        LoggedIn();
        StageBaseTemplateData stage = Stage(1, 2, 1);
        if (Played(stage) == null)
            Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(stage));
        int crystals = Self.Item_Instance.GetItemCount(Crystal);

        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_ITEM_PACKAGE, Result(CallBack(cb => Net.SendSelectStageRewardID(stage, Crystal, 6, true, cb))));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendSelectStageRewardID(stage, Crystal, 5, true, cb))));
        Assert.Equal(crystals + 5, Self.Item_Instance.GetItemCount(Crystal));
        Assert.True(Played(stage).CHOICE_REWARD_BUY_COUNT >= 1);
    }

    // ---- entry tickets ----------------------------------------------------------------------------

    [Fact]
    public void TheDailyDungeonIsEnteredOnceADayAndAResetTicketGivesTheEntryBack()
    {
        LoggedIn();
        StageBaseTemplateData daily = Stage(200, 1, 1);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(daily));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST, Start(daily));

        Make(DailyResetTicket, 1);
        Make(Crystal, 10);
        int crystals = Self.Item_Instance.GetItemCount(Crystal);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendBuyRestTicket(200, DailyResetTicket, Crystal, 10, t, m))));
        Assert.Equal(crystals - 10, Self.Item_Instance.GetItemCount(Crystal));
        Assert.Equal(0, Self.Item_Instance.GetItemCount(DailyResetTicket));
        Assert.Equal(0, Played(daily).DAILY_JOIN_COUNT);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(daily));

        // Without a reset ticket, the reset is refused.
        Assert.Equal(ePacketResult.PACKET_RESULT_RECOVERY_LIMIT_EXCEED, Result(Call((t, m) => Net.SendBuyRestTicket(200, DailyResetTicket, Crystal, 10, t, m))));
    }

    [Fact]
    public void TheInfiniteDungeonsEntryIsBoughtBackOnceForItsPrice()
    {
        LoggedIn();
        StageBaseTemplateData infinite = Stage(300, 1, 1);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(infinite));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST, Start(infinite));

        Make(Crystal, 10);
        int crystals = Self.Item_Instance.GetItemCount(Crystal);
        Assert.Equal(ePacketResult.PACKET_RESULT_BUY_GROW_DATA_ERROR, Result(Call((t, m) => Net.SendResetInfiniteItem(infinite, "NO_SUCH_GROW", t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendResetInfiniteItem(infinite, "ENTRY_RESET", t, m))));
        Assert.Equal(crystals - 10, Self.Item_Instance.GetItemCount(Crystal));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(infinite));
        // DAILY_INIT_MAX_COUNT is one.
        Assert.Equal(ePacketResult.PACKET_RESULT_RECOVERY_LIMIT_EXCEED, Result(Call((t, m) => Net.SendResetInfiniteItem(infinite, "ENTRY_RESET", t, m))));
    }

    [Fact]
    public void TheWeeklyBossIsEnteredOnceAWeekAndItsEntryIsBoughtBack()
    {
        LoggedIn();
        StageBaseTemplateData boss = Stage(420, 1, 1);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(boss));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_COST, Start(boss));

        Make(Crystal, 10);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendResetWeeklyTicketItem(boss, "ENTRY_RESET", t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(boss));
        Assert.Equal(ePacketResult.PACKET_RESULT_RECOVERY_LIMIT_EXCEED, Result(Call((t, m) => Net.SendResetWeeklyTicketItem(boss, "ENTRY_RESET", t, m))));
    }

    // ---- world boss -------------------------------------------------------------------------------

    [Fact]
    public void AWorldBossPlayEndsWithItsWavesAndItsInfinityEndFindsNoRecordInVirtualMode()
    {
        LoggedIn();
        StageBaseTemplateData boss = Stage(410, 1, 1);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(boss));
        stPlayStageInfo play = BaseManager<UserManager>.Instance.PlayStageInfo;
        play.m_bStageClear = true;
        JSONNode reply = CallBack(cb => Net.SendWorldBossNormalModeEnd(play, 3, 0.25f, new Dictionary<int, float>(), cb));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(reply));
        Assert.Equal(3, reply["WORLD_BOSS_END_STATE"]["WAVES"].AsInt);

        // The infinity end's record goes through the ranking server's relay, which the virtual client has not.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(CallBack(cb => Net.SendWorldBossInfo(410, 1, cb))));
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_DATA,
            Result(CallBack(cb => Net.SendWorldBossInfinityModeEnd(410, 1, 2, 0.5f, 0f, new Dictionary<int, float>(), cb))));
    }

    // ---- missions ---------------------------------------------------------------------------------

    [Fact]
    public void ADailyMissionIsCompletedByItsStageAndItsRewardAndTheDaysBonusArePostedOnce()
    {
        LoggedIn();
        MissionInstanceData mission = Self.Mission_Instance.GetMissionByDataId("CLEAR_STAGE");
        Assert.NotNull(mission);
        Func<ePacketResult> receive = () => Result(Call((t, m) => Net.SendMissionRecv(mission.UUID, t, m)));
        Func<ePacketResult> bonus = () => Result(Call((t, m) => Net.SendMissionMaxClear((int)eMissionInfoType.E_MISSION_INFO_TYPE_DAILY, t, m)));
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_MISSION, receive());
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_MISSION, bonus());
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_MISSION, Result(Call((t, m) => Net.SendMissionRecv("no-such-mission", t, m))));

        // Clearing a stage counts the mission.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Start(Stage(1, 2, 3)));
        End(true);
        mission = Self.Mission_Instance.GetMissionByDataId("CLEAR_STAGE");
        Assert.Equal(1, mission.COUNT);

        // MISSION_REWARD's crystals go to the post box (the package's receive type 0).
        int posts = Self.PostBox_Instance.GetPostBoxList().Count;
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, receive());
        Assert.Equal(1, Self.Mission_Instance.GetMissionByDataId("CLEAR_STAGE").COMPLETE);
        Assert.Equal(posts + 1, Self.PostBox_Instance.GetPostBoxList().Count);
        // A completed mission's claim is answered but gives nothing more.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, receive());
        Assert.Equal(posts + 1, Self.PostBox_Instance.GetPostBoxList().Count);

        // Every daily mission is complete: the day's bonus package is posted, once.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, bonus());
        Assert.True(Self.PostBox_Instance.GetPostBoxList().Count > posts + 1);
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_MISSION, bonus());
    }

    // ---- post box ---------------------------------------------------------------------------------

    [Fact]
    public void AReceivedPostAndAnEmptyBoxAreUnknownPosts()
    {
        LoggedIn();
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Cheat("SENDPOST", Crystal.ToString(), "7"));
        PostBoxInstanceData post = Self.PostBox_Instance.GetPostBoxList().First(p => p.ITEM_TID == Crystal && p.ITEM_COUNT == 7);
        // Receive all empties the box (LobbyServiceScreensTests receives a post and then the rest from the screen).
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendPostBoxGroupRecv(0, t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_POST_BOX, Result(Call((t, m) => Net.SendPostBoxRecv(post.UUID, t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_UNKNOWN_POST_BOX, Result(Call((t, m) => Net.SendPostBoxGroupRecv(0, t, m))));
    }

    // ---- exp and levels ---------------------------------------------------------------------------

    [Fact]
    public void TheHeroLevelsUpByTheTableOnAdminExpAndExpPotions()
    {
        LoggedIn();
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Cheat("LEVELUP", Hero.ToString(), "-10"));
        Assert.Equal(1, HeroData.LEVEL);
        Assert.Equal(0, HeroData.EXP);

        // CHARACTER_LEVELUP_TABLE: level 2 at 100 exp (99 is still level 1), 3 at 300.
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendAddExp_Admin(99, t, m))));
        Assert.Equal(1, HeroData.LEVEL);
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED, Result(Call((t, m) => Net.SendAddExp_Admin(1, t, m))));
        Assert.Equal(100, HeroData.EXP);
        Assert.Equal(2, HeroData.LEVEL);

        Make(ExpPotion, 3);
        int potions = Self.Item_Instance.GetItemCount(ExpPotion);
        ItemInstanceInfo potion = Owned(ExpPotion)[0];
        Assert.Equal(ePacketResult.PACKET_RESULT_NOT_ENOUGH_ITEM,
            Result(Call((t, m) => Net.SendExpItemUse(HeroData, new List<ItemInstanceInfo> { potion }, new List<int> { potions + 1 }, t, m))));
        Assert.Equal(ePacketResult.PACKET_RESULT_SUCCESSED,
            Result(Call((t, m) => Net.SendExpItemUse(HeroData, new List<ItemInstanceInfo> { potion }, new List<int> { 2 }, t, m))));
        Assert.Equal(potions - 2, Self.Item_Instance.GetItemCount(ExpPotion));
        Assert.Equal(300, HeroData.EXP);
        Assert.Equal(3, HeroData.LEVEL);
    }

    [Fact]
    public void ACheatIsRefusedWhenItsCodeOrArgumentsAreNotInTheCheatTable()
    {
        LoggedIn();
        int level = HeroData.LEVEL;
        Assert.Equal(ePacketResult.PACKET_RESULT_CHEATCODE_FAILED, Cheat("NOSUCHCHEAT", "1", "2"));
        // A count of 0 levels is no argument the table allows.
        Assert.Equal(ePacketResult.PACKET_RESULT_CHEATCODE_FAILED, Cheat("LEVELUP", Hero.ToString(), "0"));
        Assert.Equal(ePacketResult.PACKET_RESULT_CHEATCODE_FAILED, Cheat("SENDPOST", "999999", "1"));
        Assert.Equal(level, HeroData.LEVEL);
    }
}
