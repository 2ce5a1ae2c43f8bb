/*
 * Plays the world boss and emergence raid modes through UI clicks from the lobby's mode list,
 * checking labels, item counts and the state kept on the Self side after each play. Each test
 * first returns to the lobby with BackToLobby, so it does not depend on where the previous test
 * stopped. The helpers OpenWeeklyBoss, WeeklyBossHP, RepeatStage3 and ListedRaid are internal
 * static so other test classes can reuse them. Several steps use values captured earlier in the
 * same test, such as tickets, left, damage and played, so the steps must run in the order shown.
 * The raid test leaves repeat play on along the way, and its finally block clears it before the
 * next test starts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;
using static ModesTests;
using static StoryStageTests;

/// <summary>The boss and raid modes from the lobby's mode button, played by clicks under auto battle.</summary>
public class BossAndRaidModesTests : IClassFixture<LobbyFixture>
{
    /// <summary>
    /// These are item template ids for Count and VirtualJobsTests.Make, plus the weekly boss's
    /// grade id. The posts check builds strings from them, for example Crystal and 50 give "1002
    /// x50", so changing an id changes the expected text.
    /// </summary>
    const int Gold = 1001, Crystal = 1002, Stamina = 1003, BossTicket = 1004, WeeklyBoss = 420;

    /// <summary>
    /// xUnit creates a new instance of the class for every test, so this flag is cleared before
    /// each test runs.
    /// </summary>
    public BossAndRaidModesTests(LobbyFixture lobby)
    {
        // An earlier gacha's pending market review would end a play.
        BaseManager<MarketReviewManager>.Instance.SAVEDKEY = false;
    }

    /// <summary>
    /// Always returns Boss1's stage info, checked by grade id 420. It reuses a world boss select
    /// screen that is already active and only goes through the mode list when there is none. The
    /// second call in the weekly test follows a wait for that select screen, so the mode list step
    /// is skipped there.
    /// </summary>
    internal static UI_WeeklyWorldBoss_StageInfo_EventHandler OpenWeeklyBoss()
    {
        UI_WeeklyWorldBoss_SelectMode_Eventhandler select = Object.FindObjectOfType<UI_WeeklyWorldBoss_SelectMode_Eventhandler>();
        // A select screen that exists but is hidden counts as absent, so the WorldBossRenewal
        // entry is clicked again.
        if (select == null || !select.gameObject.activeInHierarchy)
        {
            Click(OpenModeList().transform.Find("Scroll/WorldBossRenewal"));
            select = WaitFor<UI_WeeklyWorldBoss_SelectMode_Eventhandler>("world boss");
        }
        Assert.Equal("World Boss Season 1", Text(select, "Title"));
        Click(select.transform.Find("Weekly"));
        UI_WeeklyWorldBoss_Eventhandler weekly = WaitFor<UI_WeeklyWorldBoss_Eventhandler>("weekly bosses");
        Assert.True(weekly.transform.Find("Boss1").GetComponent<UIButton>().isEnabled);
        Assert.Equal("Weekly Boss", Text(weekly, "Boss1/Name"));
        Assert.Equal("Its HP stays down all week", Text(weekly, "Boss1/ToolTip"));
        Click(weekly.transform.Find("Boss1"));
        UI_WeeklyWorldBoss_StageInfo_EventHandler info = WaitFor<UI_WeeklyWorldBoss_StageInfo_EventHandler>("weekly boss's stage info");
        Assert.Equal(WeeklyBoss, info.STAGE_TEMPLATE.GRADE_ID);
        return info;
    }

    /// <summary>The weekly boss's HP in the play, in percent of its most as the result reckons it.</summary>
    internal static float WeeklyBossHP()
    {
        // Casting to float before dividing avoids integer division. For example, 3,000 of 10,000
        // gives 30f, where int division would give 0.
        HaObject boss = (HaObject)BaseManager<HaObjectManager>.Instance.GetWorldBossMonster().Parent;
        return (float)boss.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP) / boss.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP) * 100f;
    }

    [Fact]
    public void TheWeeklyWorldBossShowsEachGradesRewardIsFoughtFromTheModeListWithTheTowersBuffUnderAutoBattleItsDamageKeptAndItsUsedEntryBoughtBackForCrystals()
    {
        BackToLobby();
        UI_WeeklyWorldBoss_StageInfo_EventHandler info = OpenWeeklyBoss();
        // The stage name may fill in later, so it is waited for; the other labels are read
        // directly.
        Assert.Equal("Entries reset every day at 5:00", Text(info, "RestTime"));
        Assert.True(RunUntil(() => Text(info, "StageName") == "Weekly Boss", 5), "the stage info's name");
        Assert.Equal("Every play takes the boss HP lower.", Text(info, "Tip"));
        // The ticket count is read before the play, so later checks can expect exactly one fewer.
        int tickets = Count(BossTicket);
        Assert.Equal(tickets + "/5", Text(info, "ChallengeCount"));

        // The reward tab: each season grade's reward, the highest first.
        Click(info.transform.Find("RewardTab"));
        // The rewards are listed highest grade first. The second grade has only one reward, so its
        // Reward2 slot must be inactive.
        UI_WorldBoss_RewardPopup_GridItem_EventHandler[] grades = info.GetComponentsInChildren<UI_WorldBoss_RewardPopup_GridItem_EventHandler>();
        Assert.Equal(2, grades.Length);
        Assert.Equal("Season ranks 1 to 10", Text(grades[0], "Tooltip"));
        Assert.Equal("100", Text(grades[0], "Reward1/Count"));
        Assert.Equal("5,000", Text(grades[0], "Reward2/Count"));
        Assert.Equal("Every other player of the season", Text(grades[1], "Tooltip"));
        Assert.Equal("1,000", Text(grades[1], "Reward1/Count"));
        Assert.False(grades[1].transform.Find("Reward2").gameObject.activeSelf);
        Click(info.transform.Find("DeckSetting"));
        UI_WorldBoss_Decksetting_EventHandler deck = WaitFor<UI_WorldBoss_Decksetting_EventHandler>("world boss deck");
        Assert.Equal(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1, deck.CAMP_INDEX);
        // The deck shows the boss tickets held and the one that the play takes.
        Assert.Equal(new[] { tickets + "/5", "-1" }, new[] { Text(deck, "TicketCount"), Text(deck, "Start/Cost") });
        Click(deck.transform.Find("Start"));
        GameGUI gui = StoryStageTests.Playing();

        // The ally tower's buff panel offers its three buffs; the attack one is cast by the tower.
        Transform buffs = gui.transform.Find("WorldBossSkillHelper");
        // The buff panel appears only after the play starts, so the test waits for it before
        // clicking Attack.
        Assert.True(RunUntil(() => buffs.gameObject.activeSelf, 5), "the tower's buffs were not offered");
        GameCharacter tower = BaseManager<CharacterManager>.Instance.GetTower();
        Assert.Equal("weekly_attack_buff", buffs.Find("Attack").GetComponent<UISprite>().spriteName);
        Click(buffs.Find("Attack"));
        // The cast counts as done once the tower's CHA_DAMAGE factor reads exactly 200.
        Assert.True(RunUntil(() => ((HaObject)tower.Parent).FactorTable.GetValue(eGrowStatusType.CHA_DAMAGE) == 200f, 5), "the attack buff was not cast");
        StoryStageTests.AutoBattle(gui);
        // The join count and the spent ticket are already set once AutoBattle returns, before the
        // result screen appears.
        Assert.Equal(1, Self.STAGE_INFO.GetTotalWeeklyBossJoinCount(WeeklyBoss));
        Assert.Equal(tickets - 1, Count(BossTicket));

        // The boss outlasts the hero: the boss's HP left is kept by the server.
        GameResult_WorldBoss_EventHandler result = WaitFor<GameResult_WorldBoss_EventHandler>("world boss result", 30);
        Transform panel = result.transform.Find("Result/Panel");
        Assert.True(RunUntil(() => panel.gameObject.activeInHierarchy, 10), "the result was not shown");
        Assert.True(result.transform.Find("Result/Fail").gameObject.activeSelf);
        // A value between 1 and 99.99 means the boss took damage but was not killed. It must also
        // equal the value kept by Self's instance manager.
        float left = BaseManager<WorldBossManager>.Instance.WorldBossCurrentHPRatio;
        Assert.InRange(left, 1f, 99.99f);
        Assert.Equal(left, Self.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER);

        // The day's one entry is used, so the deck button offers to buy it back, refused without its crystals.
        Click(panel.Find("Buttons/StageSelect"));
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && Object.FindObjectOfType<UI_WeeklyWorldBoss_SelectMode_Eventhandler>() != null, 10), "the world boss again");
        info = OpenWeeklyBoss();
        int crystals = Count(Crystal);
        // The buy-back costs 10 crystals, as shown below, so holding fewer makes OK show the
        // shortage popup, and the bought-entry count stays 0.
        Assert.True(crystals < 10);
        Click(info.transform.Find("DeckSetting"));
        UI_Buy_Recovery_Ticket_Popup buy = WaitFor<UI_Buy_Recovery_Ticket_Popup>("the entry's buy-back popup");
        Assert.Equal("Buy back an entry", buy.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal(new[] { "Today's entry is used.", "Buy it back to fight the boss once more." }, new[] { Text(buy, "Tooltip1"), Text(buy, "Tooltip2") });
        Assert.Equal("x 10", buy.transform.Find("Count").GetComponent<UILabel>().text);
        Assert.Equal("Buys left today: 1 / 1", buy.transform.Find("Limit").GetComponent<UILabel>().text);
        Click(buy.transform.Find("OK"));
        UI_Flexible_LabelPopup shortage = WaitFor<UI_Flexible_LabelPopup>("not enough crystals");
        Assert.Equal("Not enough crystals", shortage.transform.Find("Label").GetComponent<UILabel>().text);
        Assert.Equal(0, Self.STAGE_INFO.GetTotalWeeklyBossInitCount(WeeklyBoss));

        // Tops the crystals up to exactly the cost. For example, 3 held means 7 are made, giving
        // 10; the purchase then leaves the 0 that is asserted below.
        VirtualJobsTests.Make(Crystal, 10 - crystals);
        // Boss2 (420-2), never played, has no record of the player's yet: its own screen buys back the grade's entry.
        Click(buy.transform.Find("Cancel"));
        // Unity's == treats a destroyed object as null, so this waits until the popup is
        // destroyed, not merely hidden.
        Assert.True(RunUntil(() => buy == null, 5), "Boss1's buy-back popup stayed");
        UI_WeeklyWorldBoss_Eventhandler weekly = null;
        // The lambda stores the weekly list it finds in weekly as a side effect, so weekly can be
        // used once Back returns.
        Back(info, () => (weekly = Object.FindObjectOfType<UI_WeeklyWorldBoss_Eventhandler>()) != null);
        Click(weekly.transform.Find("Boss2"));
        Assert.True(RunUntil(() => info.gameObject.activeInHierarchy && info.STAGE_TEMPLATE.EPISODE_ID == 2, 5), "Boss2's stage info");
        Click(info.transform.Find("DeckSetting"));
        buy = WaitFor<UI_Buy_Recovery_Ticket_Popup>("Boss2's buy-back popup");
        Click(buy.transform.Find("OK"));
        // The bought count is kept per grade id (420), not per boss. Buying from Boss2's screen
        // therefore also frees Boss1's entry, which the later Boss1 play relies on.
        Assert.True(RunUntil(() => Self.STAGE_INFO.GetTotalWeeklyBossInitCount(WeeklyBoss) == 1, 5), "the entry was not bought back");
        Assert.Equal(0, Count(Crystal));
        Assert.True(RunUntil(() => Text(UI_TopMenu_EventHandler.TOP_MENU_EVENT, "Crystal") == "0", 5), "the top menu's crystals");
        // The popup closes itself after a successful buy, so no wait is needed here.
        Assert.True(buy == null);
        Click(info.transform.Find("DeckSetting"));
        deck = WaitFor<UI_WorldBoss_Decksetting_EventHandler>("Boss2's deck");
        // Boss1's entry is free again too.
        Back(deck, () => info.gameObject.activeInHierarchy);
        Back(info, () => weekly.gameObject.activeInHierarchy);
        Click(weekly.transform.Find("Boss1"));
        Assert.True(RunUntil(() => info.gameObject.activeInHierarchy && info.STAGE_TEMPLATE.EPISODE_ID == 1, 5), "Boss1's stage info");
        Click(info.transform.Find("DeckSetting"));

        // The bought entry's play: its boss starts with the HP that the first play left, and ends lower.
        Click(WaitFor<UI_WorldBoss_Decksetting_EventHandler>("world boss deck again").transform.Find("Start"));
        gui = StoryStageTests.Playing();
        // This is exact float equality. The boss's starting percent, computed by WeeklyBossHP,
        // must match the ratio stored after the first play.
        Assert.Equal(left, WeeklyBossHP());
        StoryStageTests.AutoBattle(gui);
        panel = WaitFor<GameResult_WorldBoss_EventHandler>("the second play's result", 30).transform.Find("Result/Panel");
        Assert.True(RunUntil(() => panel.gameObject.activeInHierarchy, 10), "the second result was not shown");
        // The upper bound of left minus 0.01 requires the second play to remove at least 0.01
        // percent. The lower bound of 0 allows the boss to be killed.
        Assert.InRange(Self.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER, 0f, left - 0.01f);
        Click(panel.Find("Buttons/Lobby"));
        HeroPanelTests.WaitForLobby();
    }

    [Fact]
    public void TheModeListsOlderWorldBossScreenFindsItsSeasonOverShowsTheResetsMessageAndClosesBackToTheModeList()
    {
        // No season is ever set for the older world boss screen: it answers a season already over.
        BackToLobby();
        UI_ModeList_EventHandler list = OpenModeList();
        // BoxAfter looks for the message box by its prefab name, which is the OK-only box.
        MessageBox_EventHandler box = BoxAfter(() => Click(list.transform.Find("Scroll/WorldBoss")), "Pf_Gui_MessageBox_OK");
        Assert.Equal("The world boss season is being reset. Try again later.", box.transform.Find("Text").GetComponent<UILabel>().text);
        // A non-positive remaining time and a season grade of 0 both hold, matching the reset
        // message.
        Assert.True(BaseManager<WorldBossManager>.Instance.RemainingTime <= 0);
        Assert.Equal(0, BaseManager<WorldBossManager>.Instance.SeasonStageGrade);
        Click(box.transform.Find("OK"));
        Assert.True(RunUntil(() => box == null, 5), "the reset's box stayed");
        UI_WorldBoss_EventHandler season = Object.FindObjectOfType<UI_WorldBoss_EventHandler>();
        // This passes whether the season screen was never created or is only inactive.
        Assert.True(season == null || !season.gameObject.activeInHierarchy, "the season screen stayed");
        Assert.True(RunUntil(() => list.gameObject.activeInHierarchy, 5), "the mode list again");
        BackToLobby();
    }

    [Fact]
    public void OnceThePrisonsFirstFloorIsClearedTheRaidListIsEmptyUntilAStageDiscoversAnEmergenceRaidWhoseInfoListsItsRewardsWhoseBossIsFoughtFromTheRaidListAndWhosePauseEndsThePlayWithNoDamage()
    {
        BackToLobby();
        // The try starts before the first play, so the finally clears repeat data even when an
        // early assert fails.
        try
        {
            // The raid's discover condition: the underground prison's first floor cleared; before it the raid list is refused.
            MessageBox_EventHandler refused = BoxAfter(() => Click(OpenModeList().transform.Find("Scroll/EmergenceRaid")), "Pf_Gui_MessageBox_OK");
            Assert.Equal("You do not meet the conditions for this yet.", Text(refused, "Text"));
            Click(refused.transform.Find("OK"));
            BackToLobby();
            // Clearing the prison's first floor meets the raid's discover condition, so the same
            // mode list entry opens the raid list next time.
            Click(OpenModeList().transform.Find("Scroll/Infinity"));
            Click(WaitFor<UI_InfiniteDungeon_EventHandler>("underground prison").transform.Find("StageInfo/DeckSetting"));
            Click(WaitFor<UnderGround_Prison_Decksetting_EventHandler>("prison's deck").transform.Find("Start"));
            StoryStageTests.AutoBattle(StoryStageTests.Playing());
            GameResult_Stage_EventHandler floor = WaitFor<GameResult_Stage_EventHandler>("the floor's result", 30);
            // The result buttons appear later than the result object, so the test waits for Lobby
            // before reading Success.
            Assert.True(RunUntil(() => floor.transform.Find("Result/Panel/Buttons/Lobby").gameObject.activeInHierarchy, 15), "the floor's result buttons");
            Assert.True(floor.transform.Find("Result/Success").gameObject.activeSelf);
            Click(floor.transform.Find("Result/Panel/Buttons/Lobby"));

            Click(OpenModeList().transform.Find("Scroll/EmergenceRaid"));
            UI_Emergence_Raid_EventHandler raids = WaitFor<UI_Emergence_Raid_EventHandler>("the emergence raids");
            // Right after the condition is met, the list is empty and says a discovery is possible
            // now.
            Assert.True(RunUntil(() => raids.transform.Find("Empty").gameObject.activeSelf, 5), "the empty list");
            Assert.Equal("No raid is open. Clear stages to discover one.", Text(raids, "Empty/Tooltip"));
            Assert.Equal("A raid can be discovered now.", Text(raids, "DiscoverTime"));
            Assert.Equal("A raid stays open for 60 minutes after it is discovered.", Text(raids, "ResetTime"));
            BackToLobby();

            // Story stage 1-1-3 on repeat: its first win's result shows the raid's discovery (which ends the repeat).
            RepeatStage3();
            UI_Emergence_Raid_Direction_Eventhandler discovery = WaitFor<UI_Emergence_Raid_Direction_Eventhandler>("the raid's discovery", 30);
            Assert.True(RunUntil(() => discovery.transform.Find("BossName").GetComponent<UILabel>().text == "Raid boss Lv.1", 5), "the discovered boss");
            Click(discovery.transform.Find("OK"));
            UI_Emergence_Raid_StageGridItem_EventHandler raid = ListedRaid();
            Assert.Equal("Raid boss Lv.1", Text(raid, "BossName"));
            // A new raid starts at full HP, shown with one decimal and a space before the percent
            // sign.
            Assert.Equal("100.0 %", Text(raid, "RemainHP"));
            Assert.Equal(Nickname, Text(raid, "Discoverer"));
            // The time left must be under an hour (00:mm:ss), and the next discovery under 30
            // minutes, since its minutes must be 00 to 29.
            Assert.Matches("^00:[0-5][0-9]:[0-5][0-9]$", Text(raid, "RemainTime"));
            Assert.Matches("^Next discovery in 00:[0-2][0-9]:[0-5][0-9]$", Text(Object.FindObjectOfType<UI_Emergence_Raid_EventHandler>(), "DiscoverTime"));
            Click(raid.transform.Find("Info"));
            UI_Emergence_Raid_Info_EventHandler info = WaitFor<UI_Emergence_Raid_Info_EventHandler>("raid's info");
            Assert.Equal("Raid ranking", Text(info, "Title"));
            // No one has played the raid yet, so the ranking has no rows.
            Assert.Empty(info.GetComponentsInChildren<UI_Emergence_Raid_Info_RankingGridItem_EventHandler>());

            // Its rewards, the top damage's then the discoverer's; a reward's click opens its item's info.
            UI_Emergence_Raid_Info_Reward_GridItem_EventHandler[] rewards = info.GetComponentsInChildren<UI_Emergence_Raid_Info_Reward_GridItem_EventHandler>();
            Assert.Equal(2, rewards.Length);
            Assert.Equal("Most damage", Text(rewards[0], "Tooltip"));
            Assert.Equal("x50", Text(rewards[0], "Count"));
            Assert.Equal("Discoverer", Text(rewards[1], "Tooltip"));
            Assert.Equal("x100", Text(rewards[1], "Count"));
            // The discoverer's reward (x100) is the one that opens Gold's info. This matches the
            // Gold x100 post expected after the kill.
            Click(rewards[1].transform);
            StageInfo_ItemPopupInfo_EventHandler item = WaitFor<StageInfo_ItemPopupInfo_EventHandler>("the reward's info");
            Assert.Equal("Gold", Text(item, "Name"));
            Click(item.transform.Find("Close"));
            Assert.True(RunUntil(() => item == null, 5), "the reward's info stayed");
            Click(info.transform.Find("Close"));
            Assert.True(RunUntil(() => info == null || !info.gameObject.activeInHierarchy, 5), "the raid's info stayed");

            // The boss outlasts the hero; the result sends its damage and pays the stage's gold.
            int gold = Count(Gold);
            Click(raid.transform.Find("DeckSetting"));
            EmergenceRaid_Decksetting_EventHandler raidDeck = WaitFor<EmergenceRaid_Decksetting_EventHandler>("raid's deck");
            // The deck shows a cost of 5. The later Make(Stamina, 5) calls cover this cost for
            // each extra play.
            Assert.Equal("-5", Text(raidDeck, "Start/Cost"));
            Click(raidDeck.transform.Find("Start"));
            StoryStageTests.AutoBattle(StoryStageTests.Playing());
            GameResult_Emergence_EventHandler result = WaitFor<GameResult_Emergence_EventHandler>("raid's result", 30);
            Transform panel = result.transform.Find("Result/Panel");
            Assert.True(RunUntil(() => panel.gameObject.activeInHierarchy, 10), "the raid's result was not shown");
            EmergenceRaidInfo played = BaseManager<EmergenceRaid_Manager>.Instance.PlayedEmergenceRaidInfo;
            int damage = BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaidBoss_Damage;
            // The damage must be at least 1 but below the boss's max, so the boss was hit and not
            // killed.
            Assert.InRange(damage, 1, played.MaxBossHP - 1);
            // The damage is the play's: what the team's hits took from the boss, the hero's at his level's attack (above a
            // new hero's).
            Assert.Equal(BaseManager<SwapCharacterManager>.Instance.GetSwapCharacterByName(BaseManager<UserManager>.Instance.SELF_LOGIN_ID)
                .GetAllCharacterArray().Sum(c => c.m_Result_ViewFactor.TotalDamage), damage);
            HaObject hero = BaseManager<CharacterManager>.Instance.MainCharacter;
            Assert.True(hero.FactorTable.LEVEL > 1);
            Assert.True(hero.FactorTable.GetValue(eGrowStatusType.CHA_DAMAGE)
                > BaseManager<CharacterManager>.Instance.GetGrowFactor(hero.CharacterTemplateID, 1).GetValue(eGrowStatusType.CHA_DAMAGE));
            // For example, max 50,000 and damage 12,345 leave 37,655, and the label must read
            // "37,655/50,000".
            Assert.Equal(played.MaxBossHP - damage, played.CurrentBossHP);
            Assert.Equal(string.Format("{0:#,##0}/{1:#,##0}", played.CurrentBossHP, played.MaxBossHP), panel.Find("BossHP").GetComponent<UILabel>().text);
            Assert.Equal("Raid boss Lv.1", Text(panel, "BossName"));
            Assert.Equal("Emergence Raid", Text(panel, "StageName"));
            // The play pays exactly 100 gold, even though the boss survived.
            Assert.Equal(gold + 100, Count(Gold));

            Click(panel.Find("Buttons/StageSelect"));
            raid = ListedRaid();
            // For example, 37,655 of 50,000 is 75.31 percent, which formats as "75.3 %". This
            // string is checked again after the exit and after the refused play.
            string left = string.Format("{0:f1} %", played.CurrentBossHP * 100f / played.MaxBossHP);
            Assert.Equal(left, Text(raid, "RemainHP"));
            Click(raid.transform.Find("Info"));
            info = WaitFor<UI_Emergence_Raid_Info_EventHandler>("raid's info");
            // Assert.Single fails unless exactly one ranking row exists, and returns that row.
            UI_Emergence_Raid_Info_RankingGridItem_EventHandler row = Assert.Single(info.GetComponentsInChildren<UI_Emergence_Raid_Info_RankingGridItem_EventHandler>());
            Assert.Equal("Share of damage", Text(info, "AttributionHeader"));
            Assert.Equal(Nickname, Text(row, "Name"));
            // The share is damage over max HP with one decimal and no space before the percent
            // sign, unlike the RemainHP format.
            Assert.Equal(string.Format("{0:f1}%", damage * 100f / played.MaxBossHP), Text(row, "Attribution"));
            Click(info.transform.Find("Close"));
            Assert.True(RunUntil(() => info == null || !info.gameObject.activeInHierarchy, 5), "the raid's info stayed");

            // Played again, the pause's exit ends the play with no damage.
            Click(raid.transform.Find("DeckSetting"));
            Click(WaitFor<EmergenceRaid_Decksetting_EventHandler>("raid's deck").transform.Find("Start"));
            // The start animation must finish before Pause is clicked and the boss is read.
            Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_STAGE) && BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation, 10), "the raid's play did not begin");
            // The play's boss is the raid's, with the raid's HP left.
            Assert.Equal(played.CurrentBossHP, ((HaObject)BaseManager<HaObjectManager>.Instance.GetRaidBossMonster().Parent).GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP));
            Click(Object.FindObjectOfType<GameGUI>().transform.Find("Pause"));
            EmergenceRaid_Pause_Handler pause = WaitFor<EmergenceRaid_Pause_Handler>("raid's pause");
            MessageBox_EventHandler leave = BoxAfter(() => Click(pause.transform.Find("Exit")), "Pf_Gui_MessageBox_OKCANCEL");
            Assert.Equal("Leave the raid", leave.transform.Find("Title").GetComponent<UILabel>().text);
            Click(leave.transform.Find("OK"));
            raid = ListedRaid();
            // Leaving through the pause changes nothing. The tile and the manager's start info
            // still show the HP from the first play.
            Assert.Equal(left, Text(raid, "RemainHP"));
            Assert.Equal(played.MaxBossHP - damage, BaseManager<EmergenceRaid_Manager>.Instance.GetStartEmergenceRaidInfo(played.EmergenceID).CurrentBossHP);
            // The tile's countdown, at its end (moved to now for the hour to pass), shows no time left.
            raid.transform.Find("RemainTime").GetComponent<TimeChecker>().SetTimeChecker(System.DateTime.Now.Ticks);
            Assert.True(RunUntil(() => Text(raid, "RemainTime") == "0m 0s left", 5), "the tile's time left: " + Text(raid, "RemainTime"));

            // Played once more, the play loses its hold on the raid before its end (the friend side's stored raid unlocked, as
            // another player's start unlocks it once the play's lock time has passed): the play's end is refused with its notice,
            // and the result tells that its damage does not count (the play's stamina made).
            System.Type stored = typeof(EmergenceRaidInfo).Assembly.GetType("EmergenceInstanceManager");
            System.Func<EmergenceRaidInfo> storedRaid = () => (EmergenceRaidInfo)stored.GetMethod("GetEmergenceRaidInfo")
                .Invoke(stored.BaseType.GetProperty("Instance").GetValue(null), new object[] { played.EmergenceID });
            VirtualJobsTests.Make(Stamina, 5);
            Click(raid.transform.Find("DeckSetting"));
            Click(WaitFor<EmergenceRaid_Decksetting_EventHandler>("raid's deck").transform.Find("Start"));
            StoryStageTests.AutoBattle(StoryStageTests.Playing());
            // The lock is released after the play starts but before its result, so the end of this
            // play is refused.
            storedRaid().UnlockRaid();
            WaitFor<GameResult_Emergence_EventHandler>("raid's result", 30);
            MessageBox_EventHandler[] boxes = null;
            // Exactly two OK boxes must appear. The notice is chosen by its Title and the other
            // box by elimination, and Single throws if the titles do not split that way.
            Assert.True(RunUntil(() => (boxes = Object.FindObjectsOfType<MessageBox_EventHandler>().Where(b => b.name == "Pf_Gui_MessageBox_OK").ToArray()).Length == 2, 10), "the end's boxes");
            MessageBox_EventHandler notice = boxes.Single(b => Text(b, "Title") == "Notice"), lost = boxes.Single(b => b != notice);
            Assert.Equal("This raid is over or cannot be joined.", Text(notice, "Text"));
            Assert.Equal(new[] { "Play not counted", "The raid ended or was taken by another player during your play. Its damage does not count." },
                new[] { Text(lost, "Title"), Text(lost, "Text") });
            Click(notice.transform.Find("OK"));
            Click(lost.transform.Find("OK"));
            raid = ListedRaid();
            // The refused play's damage was not applied, so the remaining HP is still left.
            Assert.Equal(left, Text(raid, "RemainHP"));

            // The friend side's stored raid (its manager is internal to the game) down to 1 HP: the next play kills the boss, and
            // the player, its discoverer and its most damage, gets one post for each reward its info showed, with its count (the
            // play's stamina made, for the repeat below).
            storedRaid().CurrentBossHP = 1;
            // The UUIDs of existing posts are saved, so only posts created by the kill are
            // compared.
            string[] posts = Self.PostBox_Instance.GetPostBoxList().Select(p => p.UUID).ToArray();
            VirtualJobsTests.Make(Stamina, 5);
            Click(raid.transform.Find("DeckSetting"));
            Click(WaitFor<EmergenceRaid_Decksetting_EventHandler>("raid's deck").transform.Find("Start"));
            StoryStageTests.AutoBattle(StoryStageTests.Playing());
            result = WaitFor<GameResult_Emergence_EventHandler>("the kill's result", 30);
            panel = result.transform.Find("Result/Panel");
            Assert.True(RunUntil(() => panel.gameObject.activeInHierarchy, 10), "the kill's result was not shown");
            Assert.True(RunUntil(() => Self.PostBox_Instance.GetPostBoxList().Count > posts.Length, 10), "the raid's rewards were not posted");
            // Assert.Equal compares the two sequences in order, so the Crystal x50 post must come
            // before the Gold x100 post. This is the same order as the rewards in the raid's info.
            Assert.Equal(new[] { Crystal + " x50", Gold + " x100" },
                Self.PostBox_Instance.GetPostBoxList().Where(p => !posts.Contains(p.UUID)).Select(p => p.ITEM_TID + " x" + p.ITEM_COUNT));
            Click(panel.Find("Buttons/StageSelect"));
            raids = WaitFor<UI_Emergence_Raid_EventHandler>("the emergence raids after the kill");
            // The killed raid must be gone. The list shows Empty and no active raid tile remains.
            Assert.True(RunUntil(() => raids.transform.Find("Empty").gameObject.activeSelf, 5), "the killed raid is still listed");
            Assert.Null(Object.FindObjectsOfType<UI_Emergence_Raid_StageGridItem_EventHandler>().FirstOrDefault(r => r.gameObject.activeInHierarchy));

            // The discovery shows once: 1-1-3 on repeat again (in the discovery's cooldown) wins with no discovery, and the
            // repeat plays it a second time.
            BackToLobby();
            RepeatStage3();
            // The first play's GUI is saved so the wait can tell a new play from the old one.
            // Because && binds tighter than ||, the condition means either a discovery appears or
            // the old GUI is destroyed and a new one exists.
            GameGUI firstPlay = Object.FindObjectOfType<GameGUI>();
            WaitFor<GameResult_Stage_EventHandler>("the stage's result", 30);
            Assert.True(RunUntil(() => Object.FindObjectOfType<UI_Emergence_Raid_Direction_Eventhandler>() != null
                || firstPlay == null && Object.FindObjectOfType<GameGUI>() != null, 40), "the stage was not played again");
            // If the wait ended because of a discovery, this fails, since the discovery must not
            // show a second time within its cooldown.
            Assert.Null(Object.FindObjectOfType<UI_Emergence_Raid_Direction_Eventhandler>());
            Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_STAGE) && BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation, 10), "the second play did not begin");
            GameGUI gui = Object.FindObjectOfType<GameGUI>();
            // The test waits for the second play to start, then clicks Repeat/On and exits through
            // Pause, which must bring the world map back.
            Click(gui.transform.Find("Repeat/On"));
            Click(gui.transform.Find("Pause"));
            Click(WaitFor<Pause_Handler>("pause").transform.Find("Exit"));
            Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_WORLD_MAP), 10), "the world map again");

            // The raid's time runs out (its stored end time moved back by its hour): the friend side's raid loop (every 5 s)
            // ends it, and the list, asked again a minute later, no longer holds it.
            string player = Self.User_Instance.PLAYER_ID;
            FriendServerMessage.Instance.SendFriendMessage(player, eFriendMessageType.EMERGENCE_SET_TIME,
                "{\"UUID\":\"" + played.EmergenceID + "\",\"PLAYER_UUID\":\"" + player + "\",\"ADD_TIME\":-60}", null);
            // 5.5 s covers one 5 s pass of the friend side's raid loop, with half a second to
            // spare.
            PlayFor(5.5f);
            // Moving the refresh time back one minute (TicksPerMinute ticks) makes the list load
            // again instead of showing the cached raid.
            BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaidListRefreshTime -= System.TimeSpan.TicksPerMinute;
            BackToLobby();
            Click(OpenModeList().transform.Find("Scroll/EmergenceRaid"));
            raids = WaitFor<UI_Emergence_Raid_EventHandler>("the emergence raids");
            Assert.True(RunUntil(() => raids.transform.Find("Empty").gameObject.activeSelf, 5), "the raid past its time is listed");
            BackToLobby();
        }
        finally
        {
            // A repeat left on would play on into the next test.
            RepeatBattle.FlushRepeatData();
        }
    }

    /// <summary>Story stage 1-1-3 played on repeat from the lobby, under auto battle.</summary>
    internal static void RepeatStage3()
    {
        // Starts from the lobby's WorldMap button and waits until the world map's handler exists
        // and is active before clicking a stage.
        Click(Lobby.transform.Find("WorldMap"));
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_WORLD_MAP) && UI_WorldMap_EventHandler.Instance != null
            && UI_WorldMap_EventHandler.Instance.gameObject.activeInHierarchy, 10), "world map");
        Click(WorldMapManager.Instance.transform.Find("Episode1/Stage3"));
        WorldMap_StageInfo_EventHandler stageInfo = WaitFor<WorldMap_StageInfo_EventHandler>("stage info");
        // DeckSetting is clicked only after the boss image has loaded, since the stage info counts
        // as open only at that point.
        Assert.True(RunUntil(() => stageInfo.IsLoadBossImageEnd(), 5), "the stage info did not open");
        Click(stageInfo.transform.Find("Panel/DeckSetting"));
        WorldMapDeckSetting_EventHandler storyDeck = WaitFor<WorldMapDeckSetting_EventHandler>("deck");
        // Clicking RepeatOff opens the repeat's exit conditions, and their Confirm is pressed
        // before Start.
        Click(storyDeck.transform.Find("RepeatOff"));
        Click(WaitFor<Ui_Repeat_EventHandler>("repeat's exit conditions").transform.Find("Confirm"));
        Click(storyDeck.transform.Find("Start"));
        StoryStageTests.AutoBattle(StoryStageTests.Playing());
    }

    /// <summary>
    /// The lambda stores the tile it finds in raid, so the returned tile is the active one found in
    /// mode list state. Waits up to 15 s because the list comes back after a result or popup.
    /// </summary>
    internal static UI_Emergence_Raid_StageGridItem_EventHandler ListedRaid()
    {
        UI_Emergence_Raid_StageGridItem_EventHandler raid = null;
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && (raid = Object.FindObjectOfType<UI_Emergence_Raid_StageGridItem_EventHandler>()) != null
            && raid.gameObject.activeInHierarchy, 15), "the raid is not listed");
        return raid;
    }
}
