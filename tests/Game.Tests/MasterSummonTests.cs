using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>
/// A master summoned with his stones from the masters' panel, by clicks, by a player from the lobby (LobbyFixture) who
/// owns another master (the tower, made for him through the virtual server's summon packet) but not the mate; the
/// tower's skill page and the mate's.
/// </summary>
public class MasterSummonTests : IClassFixture<LobbyFixture>
{
    const int Hero = 1, Tower = 3, Mate = 2, MateStone = 5001, Gold = 1001;

    public MasterSummonTests(LobbyFixture lobby) { }

    /// <summary>The preview of the master picked, made (its making starts on the frame after it is asked for).</summary>
    static void PreviewMade()
    {
        EngineLoop.RunFrame();
        Assert.True(RunUntil(() => !BaseManager<TroopManager>.Instance.DUMMY_CHAR.IsUpdating(), 5), "preview made");
    }

    /// <summary>A master of the panel's list picked by a click, once the preview of the one before is made.</summary>
    static void Pick(DeckSetting_MasterGridItem_EventHandler master)
    {
        PreviewMade();
        Click(master);
        Assert.Same(master.CHARACTER_INSTANCE_DATA, BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA);
    }

    static void OwnedTower()
    {
        if (Self.Character_Instance.GetCharacterData(Tower) == null)
        {
            BaseManager<NetworkManager>.Instance.SendCharacterCreate(Tower, null, body => { });
            Assert.True(RunUntil(() => Self.Character_Instance.GetCharacterData(Tower) != null, 5), "tower");
        }
    }

    /// <summary>The admin's cheat that raises a master to a level (a master's level stays below the account's, the hero's).</summary>
    static void RaiseTo(int treeIndex, int level)
    {
        int now = Self.Character_Instance.GetCharacterData(treeIndex).LEVEL;
        if (now >= level) return;
        BaseManager<NetworkManager>.Instance.SendCheatMessage(new[] { "LEVELUP", treeIndex.ToString(), (level - now).ToString() });
        Assert.True(RunUntil(() => Self.Character_Instance.GetCharacterData(treeIndex).LEVEL == level, 5), "level " + level);
    }

    [Fact]
    public void TheTowersSkillPageRaisesHisSkillToHisLevelForGoldAndTellsTheLevelLimitBeyondIt()
    {
        OwnedTower();
        RaiseTo(Hero, 2);
        RaiseTo(Tower, 2);
        int gold = Self.Item_Instance.GetItemCount(Gold) + 10;
        BaseManager<NetworkManager>.Instance.SendMakeItem_Admin(new Dictionary<int, int> { { Gold, 10 } });
        Assert.True(RunUntil(() => Self.Item_Instance.GetItemCount(Gold) == gold, 5), "gold given");
        CharacterInstanceData tower = Self.Character_Instance.GetCharacterData(Tower);
        Click(Lobby.transform.Find("Master"));
        TroopDetail_BasePanel_EventHandler panel = WaitFor<TroopDetail_BasePanel_EventHandler>("masters' panel");
        Assert.True(RunUntil(() => panel.transform.Find("TroopView").gameObject.activeSelf, 5), "troop view");
        Transform list = panel.transform.Find("TroopView/Grid");
        Assert.True(RunUntil(() => list.GetComponentsInChildren<DeckSetting_MasterGridItem_EventHandler>().Count(m => m.CHARACTER_INSTANCE_DATA.TreeIndex == Tower) == 1, 5), "tower listed once");
        Pick(list.GetComponentsInChildren<DeckSetting_MasterGridItem_EventHandler>().Single(m => m.CHARACTER_INSTANCE_DATA.TreeIndex == Tower));

        // The skill page: the tower's shot at level 1 of his level 2, its next level's ten gold, its level-up button.
        Click(panel.transform.Find("MasterInfo/Tabs/SkillsTab"));
        Transform page = panel.transform.Find("MasterInfo/Tabs/Skills"), skill = page.Find("Active");
        Assert.True(page.gameObject.activeInHierarchy);
        Assert.Equal("Tower shot", Text(page, "Active/Name"));
        Assert.Equal("LV.1", Text(page, "Active/Level"));
        Assert.Equal("10", Text(page, "Active/Cost"));
        Assert.True(skill.Find("LevelUp").gameObject.activeSelf);

        // The skill clicked shows its description; Plus raises the level to reach to 2, for the ten gold.
        Click(skill);
        Transform desc = page.Find("Desc");
        Assert.True(desc.gameObject.activeSelf);
        Assert.Equal("Tower shot", Text(desc, "Name"));
        Assert.Equal("The tower shoots the nearest enemy.", Text(desc, "Description"));
        Assert.Equal("Lv.1", Text(desc, "CurLevel"));
        Click(desc.Find("Plus"));
        Assert.Equal("Lv.2", Text(desc, "ToLevel"));
        Assert.Equal("10", Text(desc, "Cost"));

        // Upgrade raises it for the gold, on the server too; the description and the page show level 2, the page its
        // level limit in place of the level-up.
        Click(desc.Find("Upgrade"));
        Assert.True(RunUntil(() => Text(desc, "CurLevel") == "Lv.2", 5), "upgraded");
        Assert.Equal(2, Self.Skill_Instance.GetSkillDataBySkillTag(tower.UUID, "SKILL_1").SKILL_LEVEL);
        Assert.Equal(2, BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Skill_Instance.GetSkillDataBySkillTag(tower.UUID, "SKILL_1").SKILL_LEVEL);
        Assert.Equal(gold - 10, Self.Item_Instance.GetItemCount(Gold));
        Assert.Equal("LV.2", Text(page, "Active/Level"));
        Click(desc.Find("X"));
        Assert.False(desc.gameObject.activeSelf);

        // Beyond the tower's level the skill is not raised: its button tells the level limit.
        Assert.False(skill.Find("LevelUp").gameObject.activeSelf);
        MessageBox_EventHandler refusal = BoxAfter(() => Click(skill.Find("LevelUpOff")), "Pf_Gui_MessageBox_OK");
        Assert.Equal("The level is not high enough.", refusal.transform.Find("Text").GetComponent<UILabel>().text);
        Click(refusal.transform.Find("OK"));
        Assert.True(RunUntil(() => refusal == null, 5), "refusal closed");
        Assert.Equal(2, Self.Skill_Instance.GetSkillDataBySkillTag(tower.UUID, "SKILL_1").SKILL_LEVEL);
        PreviewMade();
        Back(panel);
    }

    [Fact]
    public void TheMastersPanelShowsTheMateNotOwnedWithTheStonesHisSummonTakesAndSummonsHimByClickOnceTheyAreGiven()
    {
        OwnedTower();
        TroopManager troops = BaseManager<TroopManager>.Instance;
        Click(Lobby.transform.Find("Master"));
        TroopDetail_BasePanel_EventHandler panel = WaitFor<TroopDetail_BasePanel_EventHandler>("masters' panel");
        Assert.True(RunUntil(() => panel.transform.Find("TroopView").gameObject.activeSelf, 5), "troop view");
        Transform list = panel.transform.Find("TroopView/Grid"), top = panel.transform.Find("MasterInfo/TopInfo");
        System.Func<int, DeckSetting_MasterGridItem_EventHandler> listed = tree => list.GetComponentsInChildren<DeckSetting_MasterGridItem_EventHandler>().Single(m => m.CHARACTER_INSTANCE_DATA.TreeIndex == tree);

        // The list holds the tower owned and the mate not owned, with none of the ten stones his summon takes; the
        // player does not own him.
        Assert.True(RunUntil(() => list.GetComponentsInChildren<DeckSetting_MasterGridItem_EventHandler>().Length == 2, 5), "two masters listed");
        DeckSetting_MasterGridItem_EventHandler mate = listed(Mate);
        Assert.False(mate.IS_REAL_MASTER);
        Assert.True(mate.transform.Find("Virtual").gameObject.activeSelf);
        Assert.Equal("0/10", Text(mate, "Virtual/Count"));
        Assert.Null(Self.Character_Instance.GetCharacterData(Mate));

        // Picked, his top info shows his stones and the route to them, no summon.
        Pick(mate);
        Assert.False(troops.IS_REAL_MASTER);
        Assert.True(RunUntil(() => top.Find("Unsummon").gameObject.activeSelf, 5), "mate's top info");
        Assert.False(top.Find("Real").gameObject.activeSelf);
        Assert.Equal("0/10", Text(top, "Unsummon/Count"));
        Assert.True(top.Find("Unsummon/Route").gameObject.activeSelf);
        Assert.False(top.Find("Unsummon/Summon").gameObject.activeSelf);

        // The route opens on his stone (its rows are read by the masters' awakening test); X closes it.
        Click(top.Find("Unsummon/Route"));
        Transform route = panel.transform.Find("Route");
        Assert.Equal("Mate's stone", Text(route, "Name"));
        Click(route.Find("X"));
        Assert.False(route.gameObject.activeSelf);

        // Given the stones, the mate picked again (after the tower, whose top info names him) shows them enough, and Summon.
        BaseManager<NetworkManager>.Instance.SendMakeItem_Admin(new Dictionary<int, int> { { MateStone, 10 } });
        Assert.True(RunUntil(() => Self.Item_Instance.GetItemCount(MateStone) == 10, 5), "stones given");
        Pick(listed(Tower));
        Assert.True(RunUntil(() => top.Find("Real").gameObject.activeSelf, 5), "tower's top info");
        Assert.Equal("Tower", Text(top, "Name"));
        Pick(mate);
        Assert.True(RunUntil(() => top.Find("Unsummon").gameObject.activeSelf, 5), "mate's top info");
        Assert.Equal("10/10", Text(top, "Unsummon/Count"));
        Assert.False(top.Find("Unsummon/Route").gameObject.activeSelf);

        // Summon takes the stones and the player owns the mate, on the server too; the list shows him owned, picked.
        // The summon's effect shows the mate, his model placed as its reveal has played; OK closes it.
        PreviewMade();
        Click(top.Find("Unsummon/Summon"));
        Assert.True(RunUntil(() => Self.Character_Instance.GetCharacterData(Mate) != null, 5), "mate summoned");
        UI_Troop_Summon_EventHandler effect = WaitFor<UI_Troop_Summon_EventHandler>("summon effect");
        Assert.Equal("Mate", Text(effect, "Name"));
        Assert.True(RunUntil(() => effect.transform.Find("Master").GetComponentInChildren<HaObject>() != null, 5), "mate's model revealed");
        Assert.Same(Self.Character_Instance.GetCharacterData(Mate), effect.transform.Find("Master").GetComponentInChildren<HaObject>().InstanceData);
        Click(effect.transform.Find("OK"));
        Assert.True(RunUntil(() => effect == null, 5), "summon effect closed");
        Assert.True(top.Find("Real").gameObject.activeSelf);
        Assert.Equal(0, Self.Item_Instance.GetItemCount(MateStone));
        Assert.NotNull(BaseManager<NetworkManager>.Instance.VIRTUAL_SERVER.DATA_BASE.Character_Instance.GetCharacterData(Mate));
        Assert.Same(Self.Character_Instance.GetCharacterData(Mate), troops.CHARACTER_INST_DATA);
        Assert.True(troops.IS_REAL_MASTER);
        Assert.True(RunUntil(() => list.GetComponentsInChildren<DeckSetting_MasterGridItem_EventHandler>().Length == 2, 5), "list rebuilt");
        mate = listed(Mate);
        Assert.True(mate.IS_REAL_MASTER);
        Assert.True(mate.transform.Find("Real").gameObject.activeSelf);
        Assert.False(mate.transform.Find("Virtual").gameObject.activeSelf);

        // His skill page shows his skill (his skill row's condition, of the level one) at level 1, its next level's ten
        // gold, and the level limit (he is at level 1); clicked, its description.
        Click(panel.transform.Find("MasterInfo/Tabs/SkillsTab"));
        Transform skills = panel.transform.Find("MasterInfo/Tabs/Skills");
        Assert.True(skills.gameObject.activeInHierarchy);
        Assert.Equal("Battle cry", Text(skills, "Active/Name"));
        Click(skills.Find("Active"));
        Assert.Equal("Raises the team's attack for a while.", Text(skills, "Desc/Description"));
        Assert.Equal("LV.1", Text(skills, "Active/Level"));
        Assert.Equal("10", Text(skills, "Active/Cost"));
        Assert.True(skills.Find("Active/LevelUpOff").gameObject.activeSelf);
        PreviewMade();
        Back(panel);
    }
}
