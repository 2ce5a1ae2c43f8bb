using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LobbyFixture;
using static VirtualJobsTests;

/// <summary>
/// The story stage from the lobby, as a player plays it by clicks: the world map, a stage's tile, the stage info, the
/// deck and its start; the stage's scene (Stage_Field) under auto battle, its result and the lobby again; a lost
/// stage's revival, a won stage's additional reward, a three-star stage's fast clear and its buy-back, the episode's star
/// reward, repeat battle until the stamina is spent, and the pause. Each test plays its own stage of episode 1 (one weak
/// monster in one wave).
/// </summary>
public class StoryStageTests : IClassFixture<LobbyFixture>
{
    const int Gold = 1001, Crystal = 1002, Stamina = 1003, FastClearTicket = 1051, RevivalStone = 1071;

    public StoryStageTests(LobbyFixture lobby)
    {
        // The new player has no market review pending (a gacha of an earlier player in this process saves one, and a
        // pending review ends a repeat battle).
        BaseManager<MarketReviewManager>.Instance.SAVEDKEY = false;
    }

    internal static bool InState(eStateType state)
    {
        return StateManager.Instance.GetCurrentStateType() == state && !StateManager.Instance.IS_SCENE_CHANING;
    }

    static UI_WorldMap_EventHandler OpenWorldMap()
    {
        Click(Lobby.transform.Find("WorldMap"));
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_WORLD_MAP) && UI_WorldMap_EventHandler.Instance != null
            && UI_WorldMap_EventHandler.Instance.gameObject.activeInHierarchy, 10), "world map");
        return UI_WorldMap_EventHandler.Instance;
    }

    /// <summary>From the lobby (or the world map) to the stage's info: the world map button, then the stage's tile.</summary>
    static WorldMap_StageInfo_EventHandler OpenStageInfo(int stage)
    {
        if (!InState(eStateType.E_STATE_TYPE_WORLD_MAP))
            OpenWorldMap();
        Click(WorldMapManager.Instance.transform.Find("Episode1/Stage" + stage));
        WorldMap_StageInfo_EventHandler info = WaitFor<WorldMap_StageInfo_EventHandler>("stage info");
        Assert.True(RunUntil(() => info.IsLoadBossImageEnd(), 5), "the stage info did not open");
        return info;
    }

    internal static WorldMapDeckSetting_EventHandler OpenDeck(int stage)
    {
        Click(OpenStageInfo(stage).transform.Find("Panel/DeckSetting"));
        return WaitFor<WorldMapDeckSetting_EventHandler>("deck");
    }

    /// <summary>
    /// The stage's scene is up and its play has begun: after the start animation the spawn trigger (on its next round, every
    /// 0.05 s of the game's clock) puts the team into play, which fades the game GUI in. An order given before that is lost:
    /// the team's entry sets each member's AI back to auto.
    /// </summary>
    internal static GameGUI Playing()
    {
        GameGUI gui = null;
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_STAGE) && BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation
            && BaseManager<CharacterManager>.Instance.MainCharacter != null && (gui = Object.FindObjectOfType<GameGUI>()) != null
            && gui.GetComponent<TweenAlpha>()?.to == 1f, 20), "the stage's play did not begin");
        return gui;
    }

    /// <summary>The player turns on the hero's auto battle.</summary>
    internal static void AutoBattle(GameGUI gui)
    {
        Click(gui.transform.Find(gui.transform.Find("AutoOn").gameObject.activeInHierarchy ? "AutoOn" : "AutoOff"));
        if (!gui.transform.Find("Auto/HeroOn").gameObject.activeInHierarchy)
            Click(gui.transform.Find("Auto/Hero"));
        Click(gui.transform.Find("Auto/Confirm"));
        Assert.True(BaseManager<AutoSkillManager>.Instance.HeroAuto);
    }

    /// <summary>The result the game trigger added, once its screen shows (won or lost).</summary>
    internal static GameResult_Stage_EventHandler Result()
    {
        GameResult_Stage_EventHandler result = WaitFor<GameResult_Stage_EventHandler>("result", 30);
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel").gameObject.activeInHierarchy, 10), "the result was not shown");
        return result;
    }

    /// <summary>
    /// A won stage's result deals the additional reward: the stage's choice reward (5 crystals) on a card. The player picks
    /// it (free) and its OK closes it; the result, its buttons faded in, is returned.
    /// </summary>
    static GameResult_Stage_EventHandler PickTheAdditionalReward(double seconds = 10)
    {
        UI_Additional_Reward_EventHandler additional = WaitFor<UI_Additional_Reward_EventHandler>("additional reward", seconds);
        GameResult_Stage_EventHandler result = Object.FindObjectOfType<GameResult_Stage_EventHandler>();
        Transform ok = additional.transform.Find("OK");
        int crystals = Count(Crystal);
        Click(additional.transform.Find("Card1"));
        Assert.True(RunUntil(() => ok.gameObject.activeSelf, 5), "OK after the pick");
        Assert.Equal("x5", Text(additional, "Card1/Item/Count"));
        Assert.Equal(crystals + 5, Count(Crystal));
        Click(ok);
        UIWidget buttons = result.transform.Find("Result/Panel/Buttons").GetComponent<UIWidget>();
        Assert.True(RunUntil(() => buttons.alpha == 1f, 10), "the result's buttons");
        return result;
    }

    [Fact]
    public void AStoryStageFromTheWorldMapIsPlayedUnderAutoBattleClearedAndPaidAndOnceItHasThreeStarsFastClearedAndItsEpisodesStarRewardClaimed()
    {
        int stamina = Count(Stamina), gold = Count(Gold);
        WorldMapDeckSetting_EventHandler deck = OpenDeck(1);
        Assert.Equal("-5", deck.transform.Find("Start/Cost").GetComponent<UILabel>().text);
        Click(deck.transform.Find("Start"));
        AutoBattle(Playing());
        Assert.Equal(stamina - 5, Count(Stamina));

        // The monster falls; the result shows the stage won and the gold it paid.
        GameResult_Stage_EventHandler result = Result();
        Assert.True(result.transform.Find("Result/Success").gameObject.activeSelf);
        Assert.True(RunUntil(() => result.transform.Find("Result/Panel/Gold").GetComponent<UILabel>().text == "100", 5), "the result's gold");
        // The exp it paid, and the hero's level after it.
        Assert.Equal("+100", result.transform.Find("Result/Panel/Exp").GetComponent<UILabel>().text);
        Assert.Equal(Self.Character_Instance.GetCharacterData(Self.User_Instance.SelectTreeIndex).LEVEL.ToString(),
            result.transform.Find("Result/Panel/Level").GetComponent<UILabel>().text);
        Assert.Equal(1, Played(Stage(1, 1, 1)).CLEAR_COUNT);
        Assert.Equal(3, Played(Stage(1, 1, 1)).STAR_COUNT);
        Assert.Equal(gold + 100, Count(Gold));
        // The statistics: the hero's row, with his name, whose damage is the monster's life; their OK closes them.
        Click(result.transform.Find("Result/Panel/Buttons/Statistics"));
        UI_Result_CharacterFactorView_Grid_EventHandler row = Assert.Single(result.transform.Find("Result/Factor/Grid").GetComponentsInChildren<UI_Result_CharacterFactorView_Grid_EventHandler>());
        Assert.Equal("Icon_Kei", row.transform.Find("Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("Kei", Text(row, "Name"));
        Assert.Equal("300", Text(row, "Damage"));
        Click(result.transform.Find("Result/Factor/OK"));
        Assert.False(result.transform.Find("Result/Factor").gameObject.activeSelf);
        // The first clear's reward shows first (its crystals wait in the post box), then the additional reward's choice.
        Popup_FirstRewardItem_EventHandler firstReward = WaitFor<Popup_FirstRewardItem_EventHandler>("first clear's reward", 10);
        Assert.Single(firstReward.GetComponentsInChildren<FirstRewardGridItem>());
        Click(firstReward.transform.Find("OK"));
        WaitFor<UI_Additional_Reward_EventHandler>("additional reward");
        Click(result.transform.Find("Result/Panel/Buttons/Lobby"));
        HeroPanelTests.WaitForLobby();

        // Three stars: the stage info (its boss section names the stage's monster) offers the fast clear, which takes a
        // ticket and pays the stage at once.
        Make(FastClearTicket, 1);
        gold = Count(Gold);
        WorldMap_StageInfo_EventHandler info = OpenStageInfo(1);
        Assert.Equal("Field monster", Text(info, "Panel/BossName"));
        Assert.Equal("3 / 3", info.transform.Find("Panel/FastClear/Count").GetComponent<UILabel>().text);
        Click(info.transform.Find("Panel/FastClear"));
        Popup_FastClearCheck confirm = WaitFor<Popup_FastClearCheck>("fast clear's confirm");
        Assert.Equal("Fast clear", Text(confirm, "Title"));
        Assert.Equal("Clear the stage at once for a ticket?", Text(confirm, "Tip1"));
        Assert.Equal("Tickets held: 1", Text(confirm, "Tip2"));
        Click(confirm.transform.Find("OK"));
        UI_FastClear_Result_EventHandler fastClear = WaitFor<UI_FastClear_Result_EventHandler>("fast clear's result");
        Assert.Equal("100", fastClear.transform.Find("Gold").GetComponent<UILabel>().text);
        Assert.Equal("+100", Text(fastClear, "Exp"));
        Assert.Equal(Self.Character_Instance.GetCharacterData(Self.User_Instance.SelectTreeIndex).LEVEL.ToString(), Text(fastClear, "Level"));
        Assert.Equal(0, Count(FastClearTicket));
        Assert.Equal(gold + 100, Count(Gold));
        Assert.Equal(1, Played(Stage(1, 1, 1)).FAST_CLEAR_USE_COUNT);
        Assert.Equal("2 / 3", info.transform.Find("Panel/FastClear/Count").GetComponent<UILabel>().text);
        Click(fastClear.transform.Find("OK"));

        // The day's other two clears; then the used clears are bought back: the buy-back popup tells the price (10 gold),
        // and its OK pays it and gives the three clears back.
        Make(FastClearTicket, 2);
        Transform count = info.transform.Find("Panel/FastClear/Count");
        for (int left = 1; left >= 0; left--)
        {
            Click(info.transform.Find("Panel/FastClear"));
            Click(WaitFor<Popup_FastClearCheck>("fast clear's confirm").transform.Find("OK"));
            Assert.True(RunUntil(() => count.GetComponent<UILabel>().text == left + " / 3", 5), "the fast clear was not played");
            Click(WaitFor<UI_FastClear_Result_EventHandler>("fast clear's result").transform.Find("OK"));
        }
        gold = Count(Gold);
        Click(info.transform.Find("Panel/FastClear"));
        UI_Buy_Recovery_Ticket_Popup buyBack = WaitFor<UI_Buy_Recovery_Ticket_Popup>("the fast clears' buy-back");
        Assert.Equal("Fast clears used up", buyBack.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal(new[] { "Today's fast clears are used. Reset them for gold?", "They come back every day at 5:00." },
            new[] { Text(buyBack, "Tooltip1"), Text(buyBack, "Tooltip2") });
        Assert.Equal("x 10", buyBack.transform.Find("Count").GetComponent<UILabel>().text);
        Click(buyBack.transform.Find("OK"));
        Assert.True(RunUntil(() => count.GetComponent<UILabel>().text == "3 / 3", 5), "the fast clears were not given back");
        Assert.Equal(gold - 10, Count(Gold));
        Assert.Equal(0, Played(Stage(1, 1, 1)).FAST_CLEAR_USE_COUNT);

        // The episode's three stars open the box of its star reward on the world map. The box claims it: the reward's popup
        // tells it (20 crystals), and the box stays open. The reward waits in the post box, which the popup opens; its row
        // gives the crystals.
        Click(info.transform.Find("Panel/Close"));
        UI_WorldMap_EventHandler map = UI_WorldMap_EventHandler.Instance;
        // The star reward list names the episode and each reward's stars.
        Click(map.transform.Find("StarReward"));
        UI_WorldMap_Star_Reward_Popup list = WaitFor<UI_WorldMap_Star_Reward_Popup>("the star reward list");
        Assert.Equal("Episode 1 (Easy): star rewards", Text(list, "Title"));
        Assert.Equal("Episode 1 (Easy): 3 stars", Text(list, "Rewards/0/Title"));
        Click(list.transform.Find("Close"));
        Assert.True(RunUntil(() => list == null || !list.gameObject.activeInHierarchy, 5), "the star reward list stayed");
        Click(map.transform.Find("Box1/Locked"));
        UI_StarRewardPopup_EventHandler reward = WaitFor<UI_StarRewardPopup_EventHandler>("the star reward", 10);
        Assert.Equal("Episode 1 (Easy): the reward for 3 stars", reward.transform.Find("Message").GetComponent<UILabel>().text);
        Assert.Equal("20", reward.transform.Find("Count").GetComponent<UILabel>().text);
        Assert.True(map.transform.Find("Box1/Opened").gameObject.activeSelf);
        Assert.False(map.transform.Find("Box1/Locked").gameObject.activeSelf);
        Click(reward.transform.Find("PostBox"));
        UI_PostBox_EventHandler box = WaitFor<UI_PostBox_EventHandler>("post box");
        UI_PostBoxGridItem_EventHandler post = null;
        Assert.True(RunUntil(() => (post = System.Array.Find(box.GetComponentsInChildren<UI_PostBoxGridItem_EventHandler>(),
            r => r.POSTBOX_INSTANCE_DATA.ITEM_TID == Crystal && r.POSTBOX_INSTANCE_DATA.ITEM_COUNT == 20)) != null, 5), "the star reward's post");
        Assert.Equal("Episode 1 star reward", Text(post, "Title"));
        Assert.Equal("For the episode's stars: Crystal x20", Text(post, "Text"));
        // The first clear's post (its 50 crystals) tells its own title and text.
        UI_PostBoxGridItem_EventHandler first = System.Array.Find(box.GetComponentsInChildren<UI_PostBoxGridItem_EventHandler>(), r => r.POSTBOX_INSTANCE_DATA.ITEM_COUNT == 50);
        Assert.Equal("Episode 1 first clear", Text(first, "Title"));
        Assert.Equal("For the first clear: Crystal x50", Text(first, "Text"));
        int crystals = Count(Crystal);
        Click(post.transform.Find("Recv"));
        Assert.True(RunUntil(() => Count(Crystal) == crystals + 20, 5), "the star reward was not received");
        Click(WaitFor<UI_Mission_Reward_EventHandler>("the reward's notice").transform.Find("Back"));
        Click(box.transform.Find("Close"));
        Assert.True(RunUntil(() => !box.gameObject.activeInHierarchy, 5), "the post box stayed");
    }

    [Fact]
    public void ALostStageOffersTheRevivalWhichTakesItsStoneAndThePlayGoesOn()
    {
        Make(RevivalStone, 1);
        Click(OpenDeck(2).transform.Find("Start"));
        GameGUI gui = Playing();

        // The hero falls before the monster: the play is lost and the result offers the revival for a stone.
        HaObject hero = BaseManager<CharacterManager>.Instance.MainCharacter;
        BaseObject.ThrowObject(hero, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, new stGetCustomData { Temp_Int1 = 0 });
        GameResult_Stage_EventHandler lost = WaitFor<GameResult_Stage_EventHandler>("result", 10);
        Transform revival = lost.transform.Find("Revival");
        Assert.True(RunUntil(() => revival.gameObject.activeInHierarchy, 5), "the revival was not offered");
        Assert.Equal("1", revival.Find("Held").GetComponent<UILabel>().text);
        Assert.Equal("Revive the team for 1?", revival.Find("Message").GetComponent<UILabel>().text);

        // Revived, the hero is back with its HP and the play goes on to the clear.
        Click(revival.Find("Revive"));
        Assert.True(RunUntil(() => lost == null, 5), "the lost result stayed");
        Assert.Equal(0, Count(RevivalStone));
        Assert.Equal(eBaseObjectState.E_OBJECT_STATE_ACTIVE, hero.ObjectState);
        Assert.Equal(hero.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP), hero.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP));
        Assert.Equal(1, BaseManager<UserManager>.Instance.PlayStageInfo.m_nRevivalCount);
        AutoBattle(gui);
        GameResult_Stage_EventHandler won = Result();
        Assert.True(won.transform.Find("Result/Success").gameObject.activeSelf);
        Assert.Equal(1, Played(Stage(1, 1, 2)).CLEAR_COUNT);
        PickTheAdditionalReward();
        // The result's reward list holds the picked reward alone: the crystal's cell with its 5.
        Transform tile = Assert.Single(won.transform.Find("Result/Panel/Items").GetComponentsInChildren<WorldMap_StageInfo_StageReward_GridItem_Eventhandler>()).transform;
        Assert.True(tile.Find("Item/Icon").gameObject.activeSelf);
        Assert.Equal("x5", tile.Find("Item/Count").GetComponent<UILabel>().text);
        Click(won.transform.Find("Result/Panel/Buttons/Lobby"));
        HeroPanelTests.WaitForLobby();
    }

    [Fact]
    public void RepeatBattlePlaysTheStageAgainUntilItIsTurnedOffOrTheStaminaIsSpentAndThePauseLeavesTheStage()
    {
        try
        {
            // The deck's repeat switch asks for the exit conditions; confirmed, the repeat is on.
            int stamina = Count(Stamina);
            WorldMapDeckSetting_EventHandler deck = OpenDeck(3);
            Click(deck.transform.Find("RepeatOff"));
            Click(WaitFor<Ui_Repeat_EventHandler>("repeat's exit conditions").transform.Find("Confirm"));
            Assert.True(deck.transform.Find("RepeatOn").gameObject.activeSelf);
            Click(deck.transform.Find("Start"));
            GameGUI firstPlay = Playing();
            AutoBattle(firstPlay);

            // Won, the result counts down and the stage is played a second time.
            Result();
            Assert.Equal(1, Played(Stage(1, 1, 3)).CLEAR_COUNT);
            Assert.True(RunUntil(() => firstPlay == null && Object.FindObjectOfType<GameGUI>() != null, 40), "the stage was not played again");
            GameGUI gui = Playing();
            Assert.Equal(stamina - 10, Count(Stamina));

            // The game GUI's switch turns the repeat off; the pause leaves the second play for the world map.
            Click(gui.transform.Find("Repeat/On"));
            Assert.False(RepeatBattle.IsRepeatBattle_enabled(eStageTemplateTypeData.STAGE_TYPE_NORMAL));
            Click(gui.transform.Find("Pause"));
            Pause_Handler pause = WaitFor<Pause_Handler>("pause");
            Assert.Equal(0f, Time.timeScale);
            Click(pause.transform.Find("Exit"));
            Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_WORLD_MAP), 10), "the world map again");
            Assert.False(RepeatBattle.IsRepeatingBattle());
            Assert.Equal(1, Played(Stage(1, 1, 3)).CLEAR_COUNT);

            // Three stars: the stage info offers the fast clear, the day's three clears for a ticket each. On again, the
            // repeat plays until the stamina is spent; the last result stops it and deals the additional reward. Back in
            // the lobby, the top menu shows no stamina left.
            WorldMap_StageInfo_EventHandler info = OpenStageInfo(3);
            Assert.True(info.transform.Find("Panel/FastClear").gameObject.activeSelf);
            Assert.Equal(new[] { "3 / 3", "x1" }, new[] { Text(info, "Panel/FastClear/Count"), Text(info, "Panel/FastClear/Cost") });
            Click(info.transform.Find("Panel/DeckSetting"));
            deck = WaitFor<WorldMapDeckSetting_EventHandler>("deck");
            Click(deck.transform.Find("RepeatOff"));
            Click(WaitFor<Ui_Repeat_EventHandler>("repeat's exit conditions").transform.Find("Confirm"));
            Click(deck.transform.Find("Start"));
            AutoBattle(Playing());
            GameResult_Stage_EventHandler last = PickTheAdditionalReward(120);
            Assert.Equal(0, Count(Stamina));
            Click(last.transform.Find("Result/Panel/Buttons/Lobby"));
            HeroPanelTests.WaitForLobby();
            Assert.Equal("0/30", UI_TopMenu_EventHandler.TOP_MENU_EVENT.transform.Find("Stamina").GetComponent<UILabel>().text);

            // With no stamina, the deck's start is refused by the shortage popup, whose Cancel leaves the deck open.
            deck = OpenDeck(3);
            Click(deck.transform.Find("Start"));
            UI_Not_Enough_Wealth_Popup refusal = WaitFor<UI_Not_Enough_Wealth_Popup>("not enough stamina");
            Assert.Equal("Not enough stamina or tickets", Text(refusal, "Title"));
            Assert.Equal("You do not have enough stamina or tickets to start.", Text(refusal, "Message1"));
            Click(refusal.transform.Find("Cancel"));
            Assert.True(RunUntil(() => refusal == null, 5), "the refusal stayed");
            Assert.True(deck.gameObject.activeInHierarchy && InState(eStateType.E_STATE_TYPE_WORLD_MAP));
            // Again, its OK opens the total shop on its stamina page; Back leaves it.
            Click(deck.transform.Find("Start"));
            refusal = WaitFor<UI_Not_Enough_Wealth_Popup>("not enough stamina");
            Click(refusal.transform.Find("OK"));
            UI_TotalShopEventHandler shop = WaitFor<UI_TotalShopEventHandler>("stamina shop");
            Assert.True(RunUntil(() => System.Array.Exists(shop.GetComponentsInChildren<UI_WealthShopGridItem>(), g => Text(g, "Name") == "Stamina"), 5), "stamina sold");
            Back(shop, () => deck.gameObject.activeInHierarchy);
            Click(deck.transform.Find("Back"));
        }
        finally
        {
            // A repeat left on would play on into the next test; the other tests' plays take stamina.
            RepeatBattle.FlushRepeatData();
            if (Count(Stamina) < 10)
                Make(Stamina, 10);
        }
    }

    /// <summary>
    /// The battle screen's buttons in a play of stage 2 with the mate, the player's master, put into the camp from the deck's
    /// list: the team's order (the mate picked, then a touch on the field sends him there), the masters' auto skills (the
    /// mate casts his), the hero's two skills, the master's call (back into the formation, then its cooldown), the camera's
    /// distance and the x2 speed; each put back as it was, the pause leaves the play unfinished.
    /// </summary>
    [Fact]
    public void TheBattleScreensButtonsOrderTheTeamTurnTheMastersAutoOnCastTheHerosSkillsCallTheMasterAndSpeedTheGame()
    {
        SkillTreeAndMastersTests.OwnedMate();
        CampDataInfo camp = Self.SwapDataInfo.GetCamp(Stage(1, 1, 2).CAMP_INDEX);
        try
        {
            WorldMapDeckSetting_EventHandler deck = OpenDeck(2);
            DeckSetting_MasterGridItem_EventHandler listed = null;
            Assert.True(RunUntil(() => (listed = deck.transform.Find("MasterList/Grid").GetComponentInChildren<DeckSetting_MasterGridItem_EventHandler>()) != null, 5), "the mate in the deck's list");
            Tap(listed);
            Assert.True(deck.transform.Find("Formation/Master1/Master").gameObject.activeSelf);
            Click(deck.transform.Find("Start"));
            GameGUI gui = Playing();
            // The monster holds out (invincible) while the buttons are tried: its 300 HP fall within 3-5 s of the game's
            // clock, which the steps below may outlast on a slow machine (or with the hero's auto left on by an earlier play).
            foreach (HaObject monster in BaseManager<HaObjectManager>.Instance.GetMonster())
                BaseObject.ThrowObject(monster, eThrowEventType.E_THROW_EVENT_TYPE_INVINCIBLE, new stGetCustomData { Temp_Float1 = 600f });
            // A monster has no enhance table: its base life is its grow table's.
            Assert.Equal(300f, Assert.Single(BaseManager<HaObjectManager>.Instance.GetMonster()).FactorTable.GetChaBaseHP());
            BaseSwapCharacter team = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
            GameCharacter hero = team.GetCurrentSwapCharacter(), mate = team.GetSubCharacter()[0];
            BaseAI heroAI = BaseManager<CharacterManager>.Instance.MainCharacter.AI;
            Transform mateBody = mate.Parent.SelfTransform;

            // The order's switch shows the team's slots, the hero's and the mate's; the mate's slot picks him, and a touch
            // on the field (its left) sends him there.
            Assert.Equal(gui.transform.Find("OrderOn").gameObject.activeSelf, gui.transform.Find("Order").gameObject.activeSelf);
            Click(gui.transform.Find("OrderOff"));
            Assert.True(gui.transform.Find("OrderOn").gameObject.activeSelf);
            Assert.Equal(new[] { "Sub1", "Main" }, System.Array.ConvertAll(gui.transform.Find("Order/Grid").GetComponentsInChildren<CharacterOrder_UI>(), s => s.name));
            Click(gui.transform.Find("Order/Grid/Sub1"));
            Assert.True(gui.transform.Find("Order/Grid/Sub1/Check").gameObject.activeSelf);
            Vector3 place = mateBody.position;
            Tap(Object.FindObjectOfType<GameGUI_Touch_EventHandler>(), new Vector2(0f, Screen.height * 0.45f));
            Assert.False(gui.transform.Find("Order/Grid/Sub1/Check").gameObject.activeSelf);
            Assert.True(RunUntil(() => mateBody.position.x < place.x - 1f, 20), "the mate did not go where the touch sent him");

            // The hero's two skills, each cast by its button (the second once the first is over).
            Click(gui.transform.Find("Skill1"));
            Assert.True(RunUntil(() => hero.GetReserveSkill(0).GetRestCooltime() > 0f, 5), "the first skill was not cast");
            Assert.True(RunUntil(() => heroAI.CurrentStatus != eAIStatus.E_AI_STATUS_SKILL, 5), "the first skill did not end");
            Click(gui.transform.Find("Skill2"));
            Assert.True(RunUntil(() => hero.GetReserveSkill(1).GetRestCooltime() > 0f, 5), "the second skill was not cast");

            // The masters' auto, turned on in the auto panel and confirmed: the mate casts his skill.
            Click(gui.transform.Find(gui.transform.Find("AutoOn").gameObject.activeInHierarchy ? "AutoOn" : "AutoOff"));
            Assert.True(gui.transform.Find("Auto/MasterOff").gameObject.activeSelf);
            Click(gui.transform.Find("Auto/Master"));
            Assert.True(gui.transform.Find("Auto/Master/Check").gameObject.activeSelf);
            Assert.False(gui.transform.Find("Auto/MasterOff").gameObject.activeSelf);
            Click(gui.transform.Find("Auto/Confirm"));
            Assert.True(RunUntil(() => mate.GetSocialSkill().GetRestCooltime() > 0f, 5), "the mate did not cast his skill");

            // The master's call brings the mate back into his place in the formation, and shows its cooldown.
            Vector3 formation = team.SWAP_POSITION.GetFormation(0).position;
            System.Func<float> off = () => new Vector2(mateBody.position.x - formation.x, mateBody.position.z - formation.z).magnitude;
            Assert.True(off() > 1f, "the mate stood in his place");
            Click(gui.transform.Find("CallMaster"));
            Assert.True(off() < 0.01f, "the mate was not called back");
            UISprite cooldown = gui.transform.Find("CallMaster/Cooltime").GetComponent<UISprite>();
            Assert.True(RunUntil(() => cooldown.fillAmount > 0f, 5), "the call's cooldown is not shown");

            // The camera's button switches its distance; a second click puts it back (it is saved for the next plays).
            eCameraDistanceMode distance = CameraController.Instance.CAMERA_DISTANCE_MODE;
            Click(gui.transform.Find("Camera"));
            Assert.NotEqual(distance, CameraController.Instance.CAMERA_DISTANCE_MODE);
            Click(gui.transform.Find("Camera"));

            // The x2 speed doubles the game's time scale, and the pause keeps it: its Continue plays on at x2. Off again.
            Click(gui.transform.Find("Speed/Off"));
            Assert.Equal(2f, Time.timeScale);
            Assert.True(gui.transform.Find("Speed/On").gameObject.activeSelf);
            Click(gui.transform.Find("Pause"));
            Click(WaitFor<Pause_Handler>("pause").transform.Find("Continue"));
            Assert.True(RunUntil(() => Object.FindObjectOfType<Pause_Handler>() == null, 5), "the pause stayed");
            Assert.Equal(2f, Time.timeScale);
            Click(gui.transform.Find("Speed/On"));
            Assert.Equal(1f, Time.timeScale);

            // The masters' auto is put off again (it is saved for the next plays); the pause leaves the play.
            Click(gui.transform.Find(gui.transform.Find("AutoOn").gameObject.activeInHierarchy ? "AutoOn" : "AutoOff"));
            Click(gui.transform.Find("Auto/Master"));
            Click(gui.transform.Find("Auto/Confirm"));
            Click(gui.transform.Find("Pause"));
            Click(WaitFor<Pause_Handler>("pause").transform.Find("Exit"));
            Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_WORLD_MAP), 10), "the world map again");
        }
        finally
        {
            // A failed step leaves no play behind, nor the x2 speed or the masters' auto saved on for the hero's next plays: the
            // speed's button puts it off, the masters' auto is saved off, and the pause's Exit leaves the play for the world map.
            // The other plays are the hero's alone.
            GameGUI left = Object.FindObjectOfType<GameGUI>();
            if (left != null && InState(eStateType.E_STATE_TYPE_STAGE))
            {
                if (left.transform.Find("Speed/On").gameObject.activeInHierarchy)
                    left.transform.Find("Speed/On").SendMessage("OnClick");
                AutoOptionSave saved = BaseManager<AutoSkillManager>.Instance.LoadAutoOption();
                if (saved != null && saved.isMasterAuto)
                {
                    saved.isMasterAuto = false;
                    BaseManager<AutoSkillManager>.Instance.SaveAutoOption(saved);
                }
                Pause_Handler pause = Object.FindObjectOfType<Pause_Handler>();
                if (pause == null)
                    left.transform.Find("Pause").SendMessage("OnClick");
                if (RunUntil(() => (pause = Object.FindObjectOfType<Pause_Handler>()) != null, 5))
                {
                    pause.transform.Find("Exit").SendMessage("OnClick");
                    RunUntil(() => InState(eStateType.E_STATE_TYPE_WORLD_MAP), 10);
                }
            }
            camp.ClearSubCharacter();
        }
    }

    [Fact]
    public void TheWholeWorldMapOpensUnderItsCloudsWithEachEpisodesStarsAndGoesBack()
    {
        // From the lobby, or on the world map with its stage info closed.
        WorldMap_StageInfo_EventHandler info = Object.FindObjectOfType<WorldMap_StageInfo_EventHandler>();
        if (info != null && info.gameObject.activeInHierarchy)
            Click(info.transform.Find("Panel/Close"));
        UI_WorldMap_EventHandler map = InState(eStateType.E_STATE_TYPE_WORLD_MAP) ? UI_WorldMap_EventHandler.Instance : OpenWorldMap();
        Click(map.transform.Find("WholeMap"));
        UI_World_AllMap_EventHandler whole = WaitFor<UI_World_AllMap_EventHandler>("whole world map");
        UI_FadeOut_Handler clouds = WaitFor<UI_FadeOut_Handler>("clouds");
        Assert.True(RunUntil(() => clouds == null, 5), "the clouds did not clear");

        // Episode 1: its three stages' nine stars, and what the player won of them; open.
        Transform episode = whole.transform.Find("Episode1");
        Assert.Equal("/09", episode.Find("StarMax").GetComponent<UILabel>().text);
        int stars = Self.STAGE_INFO.CountClearStar(1, 1, 0);
        Assert.Equal(stars.ToString("00"), episode.Find("Stars").GetComponent<UILabel>().text);
        Assert.False(episode.Find("Lock").gameObject.activeSelf);
        Click(whole.transform.Find("Back"));
        Assert.True(RunUntil(() => whole == null || !whole.gameObject.activeInHierarchy, 5), "the whole map stayed");
        Assert.True(UI_WorldMap_EventHandler.Instance.gameObject.activeInHierarchy);
    }
}
