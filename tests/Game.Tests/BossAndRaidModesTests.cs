using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>
/// The boss and raid modes from the lobby's mode button, as a player plays them by clicks under auto battle: the world
/// boss's weekly boss (its list, its stage info, the world boss deck, the battle against the boss and its result, the
/// used entry bought back) and the emergence raid's screens.
/// </summary>
public class BossAndRaidModesTests : IClassFixture<LobbyFixture>
{
    const int Crystal = 1002, WeeklyBoss = 400;

    public BossAndRaidModesTests(LobbyFixture lobby)
    {
        // A gacha of an earlier player in this process leaves a market review pending, which ends a play.
        BaseManager<MarketReviewManager>.Instance.SAVEDKEY = false;
    }

    static int Count(int templateID) { return Self.Item_Instance.GetItemCount(templateID); }

    /// <summary>What the game's admin tool makes for the player.</summary>
    static void Give(int templateID, int count)
    {
        int before = Count(templateID);
        BaseManager<NetworkManager>.Instance.SendMakeItem_Admin(new Dictionary<int, int> { { templateID, count } });
        Assert.True(RunUntil(() => Count(templateID) == before + count, 5), "the item was not made");
    }

    static bool InState(eStateType state)
    {
        return StateManager.Instance.GetCurrentStateType() == state && !StateManager.Instance.IS_SCENE_CHANING;
    }

    static UI_ModeList_EventHandler OpenModeList()
    {
        if (!InState(eStateType.E_STATE_TYPE_MODE_LIST))
            Click(Lobby.transform.Find("ModeList"));
        UI_ModeList_EventHandler list = null;
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && (list = Object.FindObjectOfType<UI_ModeList_EventHandler>()) != null
            && list.gameObject.activeInHierarchy, 10), "mode list");
        return list;
    }

    /// <summary>The world boss's screen, its weekly bosses and the first one's stage info.</summary>
    static UI_WeeklyWorldBoss_StageInfo_EventHandler OpenWeeklyBoss()
    {
        UI_WeeklyWorldBoss_SelectMode_Eventhandler select = Object.FindObjectOfType<UI_WeeklyWorldBoss_SelectMode_Eventhandler>();
        if (select == null || !select.gameObject.activeInHierarchy)
        {
            Click(OpenModeList().transform.Find("ScrollView/WorldBossRenewal"));
            select = WaitFor<UI_WeeklyWorldBoss_SelectMode_Eventhandler>("world boss");
        }
        Click(select.transform.Find("Weekly"));
        UI_WeeklyWorldBoss_Eventhandler weekly = WaitFor<UI_WeeklyWorldBoss_Eventhandler>("weekly bosses");
        Assert.True(weekly.transform.Find("Boss1").GetComponent<UIButton>().isEnabled);
        Click(weekly.transform.Find("Boss1"));
        UI_WeeklyWorldBoss_StageInfo_EventHandler info = WaitFor<UI_WeeklyWorldBoss_StageInfo_EventHandler>("weekly boss's stage info");
        Assert.Equal(WeeklyBoss, info.STAGE_TEMPLATE.GRADE_ID);
        return info;
    }

    /// <summary>The stage's scene is up and its play has begun; the player turns on the hero's auto battle.</summary>
    static void PlayUnderAutoBattle()
    {
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_STAGE) && BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation
            && BaseManager<CharacterManager>.Instance.MainCharacter != null, 10), "the stage's play did not begin");
        GameGUI gui = Object.FindObjectOfType<GameGUI>();
        Click(gui.transform.Find(gui.transform.Find("AutoOn").gameObject.activeInHierarchy ? "AutoOn" : "AutoOff"));
        if (!gui.transform.Find("Auto/HeroOn").gameObject.activeInHierarchy)
            Click(gui.transform.Find("Auto/Hero"));
        Click(gui.transform.Find("Auto/Confirm"));
        Assert.True(BaseManager<AutoSkillManager>.Instance.HeroAuto);
    }

    [Fact]
    public void TheWeeklyWorldBossIsFoughtFromTheModeListUnderAutoBattleItsDamageKeptAndItsUsedEntryBoughtBackForCrystals()
    {
        // The world boss's weekly boss: its stage info opens the world boss's deck, whose start enters the battle.
        UI_WeeklyWorldBoss_StageInfo_EventHandler info = OpenWeeklyBoss();
        Click(info.transform.Find("DeckSetting"));
        UI_WorldBoss_Decksetting_EventHandler deck = WaitFor<UI_WorldBoss_Decksetting_EventHandler>("world boss deck");
        Assert.Equal(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1, deck.CAMP_INDEX);
        Click(deck.transform.Find("Start"));
        PlayUnderAutoBattle();
        Assert.Equal(1, Self.STAGE_INFO.GetTotalWeeklyBossJoinCount(WeeklyBoss));

        // The boss outlasts the hero: the result keeps the boss's HP left, which the end sends and the server keeps.
        GameResult_WorldBoss_EventHandler result = WaitFor<GameResult_WorldBoss_EventHandler>("world boss result", 30);
        Transform panel = result.transform.Find("Result/Panel");
        Assert.True(RunUntil(() => panel.gameObject.activeInHierarchy, 10), "the result was not shown");
        Assert.True(result.transform.Find("Result/Fail").gameObject.activeSelf);
        float left = BaseManager<WorldBossManager>.Instance.WorldBossCurrentHPRatio;
        Assert.InRange(left, 1f, 99.99f);
        Assert.Equal(left, Self.WorldBoss_Instance_Manager.REMAIN_BOSS_HP_PER);

        // The result's stage button goes back to the world boss; the week's one entry is used, so the deck button offers
        // to buy it back. Without the crystals it costs, the buy is refused with its message.
        Click(panel.Find("Buttons/StageSelect"));
        Assert.True(RunUntil(() => InState(eStateType.E_STATE_TYPE_MODE_LIST) && Object.FindObjectOfType<UI_WeeklyWorldBoss_SelectMode_Eventhandler>() != null, 10), "the world boss again");
        info = OpenWeeklyBoss();
        int crystals = Count(Crystal);
        Assert.True(crystals < 10);
        Click(info.transform.Find("DeckSetting"));
        UI_Buy_Recovery_Ticket_Popup buy = WaitFor<UI_Buy_Recovery_Ticket_Popup>("the entry's buy-back popup");
        Assert.Equal("Buy back an entry", buy.transform.Find("Title").GetComponent<UILabel>().text);
        Assert.Equal("x 10", buy.transform.Find("Count").GetComponent<UILabel>().text);
        Assert.Equal("Buys left this week: 1 / 1", buy.transform.Find("Limit").GetComponent<UILabel>().text);
        Click(buy.transform.Find("OK"));
        UI_Flexible_LabelPopup shortage = WaitFor<UI_Flexible_LabelPopup>("not enough crystals");
        Assert.Equal("Not enough crystals", shortage.transform.Find("Label").GetComponent<UILabel>().text);
        Assert.Equal(0, Self.STAGE_INFO.GetTotalWeeklyBossInitCount(WeeklyBoss));

        // With the crystals the entry is bought back, and the deck opens again.
        Give(Crystal, 10 - crystals);
        Click(buy.transform.Find("OK"));
        Assert.True(RunUntil(() => Self.STAGE_INFO.GetTotalWeeklyBossInitCount(WeeklyBoss) == 1, 5), "the entry was not bought back");
        Assert.Equal(0, Count(Crystal));
        Assert.True(buy == null);
        Click(info.transform.Find("DeckSetting"));
        WaitFor<UI_WorldBoss_Decksetting_EventHandler>("world boss deck again");
    }
}
