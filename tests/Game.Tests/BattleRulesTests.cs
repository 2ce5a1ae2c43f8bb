using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>The rest of a stage's battle: aggro, a master's buff and cool time, the swap team and the auto switch.</summary>
public class BattleRulesTests : BattleTestBase
{
    public BattleRulesTests()
    {
        // The skill objects are pooled and the boards' data set is loaded a few frames after the start.
        RunUntil(() => BaseManager<SkillManager>.Instance.INIT_LOADED && BaseManager<BoardManager>.Instance.INIT_LOADED, 5);
        BaseManager<FormulaTableManager>.Instance.MakeDamage0 = false;
    }

    /// <summary>The stage's scene, with its game camera rig.</summary>
    static void CameraRig() { StageScene.LoadScene(); }

    static GameCharacter AggroTarget(HaObject monster) { return BaseManager<CharacterManager>.Instance.GetAggroTargetCharacter(monster.OBJECT_DATA); }

    static AggroInfo AggroOf(HaObject monster, HaObject player) { return monster.OBJECT_DATA.GetGameCharacterComponent<Aggro>().m_dicAggroInfo[player.OBJECT_DATA]; }

    // ---------------------------------------------------------------- aggro

    [Fact]
    public void AMonsterGoesForTheNearestAndTurnsToTheKnightThatHitsIt()
    {
        HaObject hero = Make("pf_hero", new Vector3(2f, 0f, 0f), eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_MAIN_CHARACTER);
        HaObject knight = Make("pf_knight", new Vector3(-4f, 0f, 0f), eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_MAIN_CHARACTER);
        HaObject monster = Make("pf_monster", Vector3.zero, eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_DEFAULT);
        // A monster that takes 10 a hit lives long enough to change its mind.
        monster.FactorTable.AddGrowTemplateData("TEST", Stat(eGrowStatusType.CHA_DEFENSE, 9000f));
        // (At the time scale of 1: a faster one takes the game's time in steps that a slow frame makes too long for a blow.)

        // Before its first blow the monster goes for the nearest player.
        Assert.True(RunUntil(() => HP(hero) < 1000, 20f), "the monster did not hit the hero");
        Assert.Same(hero.OBJECT_DATA, AggroTarget(monster));
        Assert.Equal(1000, HP(knight));

        // A defence master's hit takes the monster's aggro.
        knight.GetAI().SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
        Assert.True(RunUntil(() => AggroTarget(monster) == knight.OBJECT_DATA, 20f), "the monster did not turn to the knight");
        int heroHP = HP(hero);
        Assert.True(RunUntil(() => HP(knight) <= 900, 20f), "the monster did not hit the knight");
        Assert.Equal(heroHP, HP(hero));
    }

    [Fact]
    public void AggroStartsFromTheTablesShareAndMovesOnlyAsItsRulesSay()
    {
        // (The players' AI stands still until auto battle is on; it is what dies when the HP runs out.)
        HaObject hero = Make("pf_hero", new Vector3(1f, 0f, 0f), eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_MAIN_CHARACTER);
        HaObject knight = Make("pf_knight", new Vector3(-3f, 0f, 0f), eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_MAIN_CHARACTER);
        HaObject monster = Make("pf_monster", Vector3.zero, eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_DEFAULT);
        monster.FactorTable.AddGrowTemplateData("TEST", Stat(eGrowStatusType.CHA_DEFENSE, 9000f));

        // The attack monster's row: the hero (Kei, a knight) 3, a defence master 1, so 10 x 3/4 and 10 x 1/4.
        Assert.Equal(7.5f, AggroOf(monster, hero).aggro);
        Assert.Equal(2.5f, AggroOf(monster, knight).aggro);

        // Its first blow falls on the nearest, which then leads by one.
        Assert.True(RunUntil(() => HP(hero) < 1000, 5f), "the monster did not hit the hero");
        Assert.Equal(8.5f, AggroOf(monster, hero).aggro);

        // The hits of a player that is not aiming at the monster count for nothing.
        Hit(knight, monster);
        Assert.Equal(0f, AggroOf(monster, knight).behitdamage);
        Assert.Equal(2.5f, AggroOf(monster, knight).aggro);

        // Aimed at it, a hit is counted, and a knight's (the knight hero's, a defence master's) takes the lead.
        BaseObject.ThrowObject(hero, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, new stGetCustomData { Temp_Object1 = monster.OBJECT_DATA });
        BaseObject.ThrowObject(knight, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, new stGetCustomData { Temp_Object1 = monster.OBJECT_DATA });
        Hit(hero, monster);
        Assert.Equal(10f, AggroOf(monster, hero).behitdamage);
        Assert.Equal(9.5f, AggroOf(monster, hero).aggro);
        PlayFor(0.7f);
        Assert.Same(hero.OBJECT_DATA, AggroTarget(monster));
        Hit(knight, monster);
        PlayFor(0.7f);
        Assert.Same(knight.OBJECT_DATA, AggroTarget(monster));

        // A dead target is dropped for the living one of most aggro.
        BaseObject.ThrowObject(knight, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, new stGetCustomData { Temp_Int1 = 0 });
        Assert.True(RunUntil(() => knight.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE, 5f), "the knight did not die");
        Assert.True(RunUntil(() => AggroTarget(monster) == hero.OBJECT_DATA, 5f), "the monster kept its dead target");
    }

    // ---------------------------------------------------------------- buffs and master skills

    [Fact]
    public void AMastersBuffSkillRaisesItsStatUntilItsTimeEndsAndGoesOnCoolTime()
    {
        CameraRig();
        HaObject knight = Make("pf_knight", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_MAIN_CHARACTER);
        SkillInstance buff = knight.OBJECT_DATA.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL, 1);
        Assert.Equal(0f, buff.GetRestCooltime());
        Assert.Equal(100f, knight.FactorTable.GetValue(eGrowStatusType.CHA_DAMAGE));

        // Fired as its skill button fires it: the buff's 100 for its 2 seconds.
        BaseManager<SkillManager>.Instance.SkillImmediateFire(buff);
        Assert.True(RunUntil(() => knight.FactorTable.GetValue(eGrowStatusType.CHA_DAMAGE) == 200f, 3f), "the buff did not raise the attack");
        Assert.Equal(eSkillStatType.E_SKILL_STAT_TYPE_BUFF, BaseManager<SkillManager>.Instance.GetSkillStat(knight.OBJECT_DATA)[0].Skill_Stat_Type);
        Assert.True(buff.GetRestCooltime() > 8.5f && buff.GetRestCooltime() <= 10f, "cool time " + buff.GetRestCooltime());
        float raised = Time.time;
        Assert.True(RunUntil(() => knight.FactorTable.GetValue(eGrowStatusType.CHA_DAMAGE) == 100f, 30f), "the buff did not end");
        Assert.InRange(Time.time - raised, 1.5f, 2.5f);
        Assert.Empty(BaseManager<SkillManager>.Instance.GetSkillStat(knight.OBJECT_DATA));
        Assert.InRange(buff.GetRestCooltime(), 7f, 9f);
    }

    [Fact]
    public void ACoolTimeIsShortenedByPassivesAndByTheHitsItsTableRowNames()
    {
        HaObject hero = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_NONE);
        HaObject knight = Make("pf_knight", new Vector3(1f, 0f, 0f), eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_NONE);
        HaObject monster = Make("pf_monster", new Vector3(-1f, 0f, 0f), eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_NONE);
        SkillInstance knightSkill = knight.OBJECT_DATA.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL, 1);
        SkillInstance heroSkill = hero.OBJECT_DATA.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL, 1);

        // A passive that cuts cool times by 20 % makes the 10 seconds 8.
        Assert.Equal(10f, knightSkill.GetCooltime());
        knight.FactorTable.AddGrowTemplateData("TEST", Stat(eGrowStatusType.SKILL_PER_PASSIVE_COOLTIME_REDUCE, 20f));
        Assert.Equal(8f, knightSkill.GetCooltime());
        knight.FactorTable.RemoveGrowTemplateData("TEST");

        // Each hit of the monster's attack (its row names a cool time row) takes 2 seconds off a master's skills, nothing off a main character's.
        knightSkill.UseSkill();
        heroSkill.UseSkill();
        SkillInstance attack = monster.OBJECT_DATA.GetNormalAttackSkill(1);
        stGetCustomData decrease = new stGetCustomData { Temp_Object1 = BaseManager<SkillManager>.Instance.GetTemplateData(attack.DataSet.Value.SKILL_START[0]) };
        BaseObject.ThrowObject(knight, eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME, decrease);
        BaseObject.ThrowObject(hero, eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME, decrease);
        Assert.InRange(knightSkill.GetRestCooltime(), 7.9f, 8f);
        Assert.InRange(heroSkill.GetRestCooltime(), 9.9f, 10f);

        // A row of a skill that is not listed decreases nothing.
        decrease.Temp_Object1 = BaseManager<SkillManager>.Instance.GetTemplateData(1001);
        BaseObject.ThrowObject(knight, eThrowEventType.E_THROW_EVENT_TYPE_DECREASE_SKILL_COOLTIME, decrease);
        Assert.InRange(knightSkill.GetRestCooltime(), 7.9f, 8f);
    }

    [Fact]
    public void AWholeTeamBuffOfASideCharacterReachesTheSideCharacters()
    {
        HaObject knight = Make("pf_knight", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_NONE);
        BaseSwapCharacter team = BaseManager<SwapCharacterManager>.Instance.AddSwapCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID, eSwapType.E_SWAP_TYPE_RANDOM);
        try
        {
            team.SetSubCharacter(knight.OBJECT_DATA, 0);
            // A party buff of the whole team (range type 1001), made as SkillManager.CreateSkill makes one.
            GameObject go = new GameObject("Buff");
            m_made.Add(go);
            SkillPartyBuff buff = go.AddComponent<SkillPartyBuff>();
            buff.Template = new Skill_TemplateData(SimpleJSON.JSON.Parse("{\"TYPE\": 8, \"RANGE_TYPE\": 1001, \"COMBO\": 1, \"DOT_TIME\": 2, \"ABILITY\": [ \"2\" ]}"), "9001");
            buff.Owner = knight.OBJECT_DATA;
            buff.Skill_Instance = knight.OBJECT_DATA.GetSkillByIndex(eSkillInstanceType.E_SKILL_INSTANCE_SKILL, 1);
            buff.Init();
            Assert.Equal(eSkillUpdateResult.E_SKILL_UPDATE_RESULT_END, buff.UpdateSkill());
            Assert.True(RunUntil(() => knight.FactorTable.GetValue(eGrowStatusType.CHA_DAMAGE) == 200f, 2f), "the side character got no buff");
        }
        finally
        {
            BaseManager<SwapCharacterManager>.Instance.Clear();
        }
    }

    [Fact]
    public void AHealConditionTakesTheLoneAllyUnderAThirdOfItsHPFirst()
    {
        HaObject hero = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_NONE);
        HaObject knight = Make("pf_knight", new Vector3(1f, 0f, 0f), eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_NONE);
        BaseObject.ThrowObject(hero, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, new stGetCustomData { Temp_Int1 = 100 });
        BaseObject.ThrowObject(knight, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, new stGetCustomData { Temp_Int1 = 500 });
        // A heal of the knight's whose condition tries the defence soldiers (the knight, at half its HP) before the attackers.
        SkillInstance heal = new SkillInstance(null);
        heal.ListConditionNode.Add(new SkillInstance.stConditionNodeData { nIndex = 9001, nodeData = SimpleJSON.JSON.Parse("[{\"TYPE\": [\"22\"], \"SOLDIER_TYPE\": [\"2\", \"1\"]}]") });
        SkillConditionSkill condition = new SkillConditionSkill { skillInstance = heal };
        Assert.True(condition.IsConditionActiveSkill(knight.OBJECT_DATA, eConditionSkillCheckData.E_CONDITION_ACTIVE_SKILL, heal));
        Assert.Same(hero.OBJECT_DATA, heal.m_Target);
    }

    [Fact]
    public void AMultiTargetOfTheBossSubTypeTakesTheBossAmongTheEnemies()
    {
        HaObject hero = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_NONE);
        Make("pf_monster", new Vector3(1f, 0f, 0f), eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_NONE);
        HaObject boss = Make("pf_monster", new Vector3(2f, 0f, 0f), eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_NONE);
        boss.OBJECT_DATA.GradeType = eCharacterGrade.E_CHARACTER_GRADE_BOSS;
        // The enemies of the boss sub type, the lowest current HP first: the boss alone, not the normal monster.
        Skill_MulitTargetInfoData bosses = new Skill_MulitTargetInfoData { TYPE = (int)eSkillMultiTarget_Type.ENEMY, SUB_TYPE = eMultiTargetInfoSubType_Property.Enemy_Boss,
            STAT_TYPE = eSkillMultiTarget_StatType.TARGET_INFO_STAT_TYPE_CURRENT_HP };
        bosses.LIST_ORDER.Add((int)eSkillMultiTarget_OrderType.STAT_TYPE);
        Assert.Same(boss.OBJECT_DATA, BaseManager<CharacterManager>.Instance.GetMultiTargetCharacter(hero.OBJECT_DATA, bosses));
    }

    // ---------------------------------------------------------------- the swap team, death and the stage lost

    /// <summary>The player's team, with the calls CampDataInfo.Apply makes.</summary>
    BaseSwapCharacter Team(params HaObject[] mains)
    {
        BaseSwapCharacter swap = BaseManager<SwapCharacterManager>.Instance.AddSwapCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID, eSwapType.E_SWAP_TYPE_RANDOM);
        foreach (HaObject main in mains)
            swap.AddSwapCharacter(main.OBJECT_DATA);
        BaseManager<StateManager>.Instance.StartCoroutine(swap.ApplySwapPrefab());
        PlayFor(0.1f);
        return swap;
    }

    [Fact]
    public void WhenTheMainCharacterDiesTheNextComesInAndWithNoneLeftTheStageIsLost()
    {
        // The stage's trigger: won when the wave is done, lost when the team is dead.
        GameObject spawn = StageScene.Load();
        m_made.Add(spawn);
        HaObject monster = spawn.transform.Find("Wave1/Monster").GetComponent<HaObject>();
        HaObject hero = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_MAIN_CHARACTER);
        HaObject hero2 = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_MAIN_CHARACTER);
        stPlayStageInfo stage = BaseManager<UserManager>.Instance.PlayStageInfo;
        try
        {
            BaseSwapCharacter team = Team(hero, hero2);
            Assert.Same(hero.OBJECT_DATA, team.GetCurrentSwapCharacter());
            Assert.Same(team, hero.OBJECT_DATA.SwapObject);
            // A waiting slot of the game GUI, with its swap cool time.
            GameObject slot = new GameObject("MainInfo");
            m_made.Add(slot);
            UILabel cool = slot.AddComponent<UILabel>();
            MainInfo_EventHandler info = slot.AddComponent<MainInfo_EventHandler>();
            typeof(MainInfo_EventHandler).GetField("m_spriteCool", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(info, slot.AddComponent<UISprite>());
            typeof(MainInfo_EventHandler).GetField("m_labelCool", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(info, cool);
            PlayFor(0.2f);
            Assert.True(stage.m_bCountTime);

            // The next living one comes in (the death handler's swap to the first living index); the stage goes on.
            BaseObject.ThrowObject(hero, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, new stGetCustomData { Temp_Int1 = 0 });
            Assert.True(RunUntil(() => team.IsDieCheck(hero.OBJECT_DATA), 5f), "the team did not mark its main character dead");
            Assert.Equal(eBaseObjectState.E_OBJECT_STATE_DIE, hero.ObjectState);
            Assert.False(team.IsMainAllDie());
            BaseManager<SwapCharacterManager>.Instance.NextSwapCharacter(team, team.GetValidCharacterIndex());
            Assert.Same(hero2.OBJECT_DATA, team.GetCurrentSwapCharacter());
            Assert.Same(hero2, BaseManager<CharacterManager>.Instance.MainCharacter);
            // The slot shows the living one's swap cool time now.
            team.GLOBAL_SWAP_COOLTIME = 1.5f;
            PlayFor(0.3f);
            Assert.True(stage.m_bCountTime);
            Assert.True(cool.enabled, "the slot kept the dead main character");

            BaseObject.ThrowObject(hero2, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, new stGetCustomData { Temp_Int1 = 0 });
            Assert.True(RunUntil(() => !stage.m_bCountTime, 3f), "the stage was not lost");
            Assert.True(team.IsMainAllDie());
            Assert.False(stage.m_bStageClear);
            Assert.Equal(eBaseObjectState.E_OBJECT_STATE_ACTIVE, monster.ObjectState);
        }
        finally
        {
            BaseManager<SwapCharacterManager>.Instance.Clear();
            BaseManager<CharacterManager>.Instance.MainCharacter = null;
        }
    }

    // ---------------------------------------------------------------- the auto battle switch

    [Fact]
    public void TheAutoSwitchTurnsTheMainCharactersOwnSkillUseOnAndOff()
    {
        CameraRig();
        HaObject hero = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_MAIN_CHARACTER);
        HaObject hero2 = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_MAIN_CHARACTER);
        AutoSkillManager auto = BaseManager<AutoSkillManager>.Instance;
        try
        {
            BaseSwapCharacter team = Team(hero, hero2);
            MainCharacterAI ai = (MainCharacterAI)hero2.GetAI();
            ai.SetAutoSkill(true);

            // A main character coming in takes the saved auto option: none is saved, so auto is off.
            BaseManager<SwapCharacterManager>.Instance.NextSwapCharacter(team, 0);
            Assert.Same(hero2, BaseManager<CharacterManager>.Instance.MainCharacter);
            Assert.False(ai.IsAuto);
            Assert.False(auto.IsUsingAuto());

            auto.HeroAuto = true;
            Assert.True(ai.IsAuto);
            Assert.True(auto.IsUsingAuto());
            auto.HeroAuto = false;
            Assert.False(ai.IsAuto);
            Assert.False(auto.IsUsingAuto());
        }
        finally
        {
            BaseManager<SwapCharacterManager>.Instance.Clear();
            BaseManager<CharacterManager>.Instance.MainCharacter = null;
        }
    }
}
