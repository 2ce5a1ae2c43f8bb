using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LobbyFixture;

/// <summary>A battle's characters made on the stage's scene, and their clean-up, for BattleTests and BattleRulesTests.</summary>
public abstract class BattleTestBase : IDisposable
{
    protected readonly List<GameObject> m_made = new List<GameObject>();

    public virtual void Dispose()
    {
        Time.timeScale = 1f;
        StageScene.Unload();
        BaseManager<TriggerManager>.Instance.RemoveTriggerAll();
        BaseManager<SkillManager>.Instance.ClearSkill();
        BaseManager<SkillManager>.Instance.ClearSkillStat();
        foreach (GameObject go in m_made)
            if (go != null) UnityEngine.Object.Destroy(go);
        EngineLoop.RunFrame();
        BaseManager<CharacterManager>.Instance.ClearCharacter();
    }

    /// <summary>The character's prefab, placed as a stage scene places it.</summary>
    protected GameObject Place(string prefab, Vector3 position)
    {
        GameObject asset = AssetBundleManager.LoadAssetAsync("character", prefab, typeof(GameObject)).GetAsset<GameObject>();
        GameObject go = UnityEngine.Object.Instantiate(asset, position, Quaternion.identity);
        m_made.Add(go);
        return go;
    }

    /// <summary>Made from its template at level 1, as HaObjectManager makes a character from its prefab.</summary>
    protected HaObject Make(string prefab, Vector3 position, eHavanaTeamType team, eAIType ai)
    {
        HaObject haObject = Place(prefab, position).GetComponent<HaObject>();
        CharacterFactorTable factorTable = BaseManager<CharacterManager>.Instance.GetGrowFactor(haObject.CharacterTemplateID, 1);
        haObject.InitObject(factorTable, haObject.CharacterTemplateID, team,
            team == eHavanaTeamType.E_TEAM_PLAYER ? eLanlefenObjectType.E_OBJECT_TYPE_CHARACTER : eLanlefenObjectType.E_OBJECT_TYPE_MONSTER, ai);
        BaseManager<HaObjectManager>.Instance.AddObject(haObject);
        return haObject;
    }

    protected static int HP(HaObject haObject) { return haObject.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP); }

    /// <summary>A grow row of one stat, to add to a character's factor table.</summary>
    protected static GrowTemplateData Stat(eGrowStatusType type, float value)
    {
        GrowTemplateData data = new GrowTemplateData();
        data.SetValue(type, value);
        return data;
    }

    /// <summary>One hit of the attacker's normal attack on the target; the HP it took.</summary>
    protected static int Hit(HaObject attacker, HaObject target)
    {
        SkillInstance attack = attacker.OBJECT_DATA.GetNormalAttackSkill(1);
        stGetCustomData hit = new stGetCustomData();
        hit.Temp_Object1 = attacker.OBJECT_DATA;
        hit.Temp_Object2 = BaseManager<SkillManager>.Instance.GetTemplateData(attack.DataSet.Value.SKILL_START[0]);
        hit.Temp_Object3 = attack;
        int before = HP(target);
        BaseObject.ThrowObject(target, eThrowEventType.E_THROW_EVENT_TYPE_SKILL_HIT, hit);
        return before - HP(target);
    }
}

/// <summary>The battle of a stage: characters from their templates, their AI and skills, damage, death, spawn and game triggers; time runs faster.</summary>
public class BattleTests : BattleTestBase
{
    public BattleTests()
    {
        // The skill objects are pooled a few frames after the start.
        RunUntil(() => BaseManager<SkillManager>.Instance.INIT_LOADED, 5);
        BaseManager<FormulaTableManager>.Instance.MakeDamage0 = false;
    }

    [Fact]
    public void ASpawnGroupTriggerSpawnsItsWaveAndEndsWhenTheWaveIsDead()
    {
        // The stage's spawn group: the trigger with its monster beneath it, spawned at once.
        int monstersBefore = BaseManager<HaObjectManager>.Instance.GetMonster().Count;
        GameObject spawn = StageScene.Load();
        m_made.Add(spawn);
        HaObject hero = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_MAIN_CHARACTER);
        GameObject group = spawn.transform.Find("Wave1").gameObject;
        SpawnGroupTrigger trigger = group.GetComponent<SpawnGroupTrigger>();
        HaObject monster = group.transform.Find("Monster").GetComponent<HaObject>();

        Assert.True(RunUntil(() => monster.OBJECT_DATA != null, 5f), "the spawn group did not spawn its monster");
        Assert.Equal(eHavanaTeamType.E_TEAM_MONSTER, monster.TeamType);
        Assert.Equal(300, HP(monster));
        Assert.IsType<DefaultAI>(monster.GetAI());    // MONSTER_TEMPLATE's AI_INDEX 1
        Assert.Contains(monster, BaseManager<HaObjectManager>.Instance.GetMonster());
        Assert.Equal(monstersBefore + 1, BaseManager<HaObjectManager>.Instance.GetMonster().Count);
        Assert.True(group.activeInHierarchy);

        // The trigger waits while its wave lives and ends (destroying itself) once it is dead.
        PlayFor(0.3f);
        Assert.True(trigger != null);
        while (monster.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
            Hit(hero, monster);
        Assert.True(RunUntil(() => trigger == null, 5f), "the spawn group did not end after its wave died");
    }

    [Fact]
    public void ASkillHitTakesTheDamageOfCombatFormula()
    {
        HaObject hero = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_NONE);
        // (Its AI is what dies when the HP runs out; no frame runs here, so it does nothing else.)
        HaObject monster = Make("pf_monster", new Vector3(1f, 0f, 0f), eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_DEFAULT);

        // Attack 100 x the skill's 100 % / 1 combo, against a defence of 1000 (1000 / 1000 = 1).
        Assert.Equal(100, Hit(hero, monster));
        Assert.Equal(50, Hit(monster, hero));

        // Twice the defence halves the damage.
        CharacterFactorTable monsterStats = monster.FactorTable;
        monsterStats.AddGrowTemplateData("TEST", Stat(eGrowStatusType.CHA_DEFENSE, 1000f));
        Assert.Equal(50, Hit(hero, monster));
        monsterStats.RemoveGrowTemplateData("TEST");

        // A sure evade makes a normal attack miss: no damage.
        monsterStats.AddGrowTemplateData("TEST", Stat(eGrowStatusType.CHA_PER_EVADE, 100f));
        Assert.Equal(0, Hit(hero, monster));
        monsterStats.RemoveGrowTemplateData("TEST");

        // A sure critical multiplies the damage by 1 + the critical damage percent.
        CharacterFactorTable heroStats = hero.FactorTable;
        GrowTemplateData critical = Stat(eGrowStatusType.CHA_PER_CRITICAL, 100f);
        critical.SetValue(eGrowStatusType.CHA_PER_CRITICAL_DAMAGE, 50f);
        heroStats.AddGrowTemplateData("TEST", critical);
        Assert.Equal(150, HP(monster));
        Assert.Equal(150, Hit(hero, monster));
        heroStats.RemoveGrowTemplateData("TEST");
        Assert.Equal(eBaseObjectState.E_OBJECT_STATE_DIE, monster.ObjectState);
    }

    [Fact]
    public void AFireSkillDoesMoreDamageToANatureCharacter()
    {
        HaObject hero = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_NONE);
        HaObject monster = Make("pf_monster", new Vector3(1f, 0f, 0f), eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_NONE);
        HaObject natureMonster = Make("pf_nature_monster", new Vector3(-1f, 0f, 0f), eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_NONE);

        // The hero's attack is of fire: x1.5 against nature; the monster's has no property.
        Assert.Equal(100, Hit(hero, monster));
        Assert.Equal(150, Hit(hero, natureMonster));
        Assert.Equal(50, Hit(natureMonster, hero));
    }

    [Fact]
    public void TheStageIsWonWhenTheMonsterItMustClearIsDead()
    {
        // The wave and the game trigger, cleared once the wave is done.
        GameObject spawn = StageScene.Load();
        m_made.Add(spawn);
        HaObject hero = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_MAIN_CHARACTER);
        HaObject monster = spawn.transform.Find("Wave1/Monster").GetComponent<HaObject>();
        Assert.True(RunUntil(() => monster.OBJECT_DATA != null, 5f), "the wave was not spawned");
        Assert.Equal(1000, HP(hero));
        Assert.Equal(300, HP(monster));

        // The hero fights by itself once auto battle is on; the monster's AI always does.
        hero.GetAI().SetAuto(eAIAutoType.E_AI_AUTO_ENABLE);
        Time.timeScale = 4f;
        PlayFor(1.2f);
        Assert.False(BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear);
        Assert.True(RunUntil(() => BaseManager<UserManager>.Instance.PlayStageInfo.m_bStageClear, 20f), "the stage was not cleared; the monster's HP is " + HP(monster));
        Assert.Equal(eBaseObjectState.E_OBJECT_STATE_DIE, monster.ObjectState);
        Assert.False(BaseManager<UserManager>.Instance.PlayStageInfo.m_bCountTime);

        // Three hits of 100 killed the monster; the hero, who closed in, took the monster's hits of 50 meanwhile.
        Assert.Equal(0, HP(monster));
        Assert.Equal(eBaseObjectState.E_OBJECT_STATE_ACTIVE, hero.ObjectState);
        Assert.InRange(HP(hero), 1, 999);
        Assert.Equal(0, (1000 - HP(hero)) % 50);
        Assert.True(Vector3.Distance(hero.SelfTransform.position, monster.SelfTransform.position) < 4f, "the hero did not close in on the monster");
    }

    [Fact]
    public void ACharacterStopTriggerWithNoWaitEnds()
    {
        HaObject monster = Make("pf_monster", Vector3.zero, eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_NONE);
        CharacterStopTrigger stop = monster.gameObject.AddComponent<CharacterStopTrigger>();
        stop.InvokeType = eHavanaTriggerInvokeType.E_HAVANA_TRIGGER_INVOKE_IMMEDIATELY;
        Assert.True(RunUntil(() => stop == null, 2f), "the trigger did not end");
    }

    [Fact]
    public void ANormalAttackWithNoClientDataStillHits()
    {
        HaObject hero = Make("pf_hero", Vector3.zero, eHavanaTeamType.E_TEAM_PLAYER, eAIType.E_AI_TYPE_NONE);
        HaObject monster = Make("pf_monster", new Vector3(1f, 0f, 0f), eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_NONE);
        SkillInstance attack = hero.OBJECT_DATA.GetNormalAttackSkill(1);
        attack.SkillClientDataIndex = 0;    // a row SKILL_CLIENT_DATA lacks
        attack.ClientDataSet = null;
        BaseManager<SkillManager>.Instance.CreateSkill(eSkillComboType.SKILL_START, attack, attack.DataSet.Value.SKILL_START[0], monster.OBJECT_DATA);
        Assert.True(RunUntil(() => HP(monster) == 200, 2f), "the attack did not hit; the monster's HP is " + HP(monster));
    }

    [Fact]
    public void TheGoldBossesActionSocialWithNoSelectedSkillEnds()
    {
        HaObject boss = Make("pf_monster", Vector3.zero, eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_GOLD_BOSS_AI);
        GoldBossAI ai = (GoldBossAI)boss.GetAI();
        ai.m_socialType = eSocialType.E_SOCIAL_TYPE_ACTION;
        Assert.False(ai.SocialProcess().MoveNext());
    }

    [Fact]
    public void AMiniGameUnitsReservedSkillKeepsTheTargetOfItsAttack()
    {
        GameObject unit = new GameObject("Unit"), enemy = new GameObject("Enemy");
        m_made.Add(unit);
        m_made.Add(enemy);
        MiniGameAI ai = unit.AddComponent<MiniGameAI>();
        MiniGameObject self = unit.AddComponent<MiniGameObject>();
        MiniGameObject target = enemy.AddComponent<MiniGameObject>();
        ai.m_nReservationSkill = 2;
        ai.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, new stGetCustomData { Temp_Object1 = target });
        Assert.True(RunUntil(() => ai.CurrentStatus == eAIStatus.E_AI_STATUS_SKILL, 1f), "the reserved skill was not cast");
        Assert.Same(target, self.TargetObject);
    }

    [Fact]
    public void AMiniGameUnitKeepsItsReservedSkillWhenItMovesToAFarTarget()
    {
        GameObject unit = new GameObject("Unit"), enemy = new GameObject("Enemy");
        m_made.Add(unit);
        m_made.Add(enemy);
        enemy.transform.position = new Vector3(20f, 0f, 0f);
        MiniGameAI ai = unit.AddComponent<MiniGameAI>();
        unit.AddComponent<NavMeshMove>();
        MiniGameObject self = unit.AddComponent<MiniGameObject>();
        enemy.AddComponent<NavMeshMove>();
        self.TargetObject = enemy.AddComponent<MiniGameObject>();
        ai.m_nReservationSkill = 2;
        Assert.True(RunUntil(() => ai.CurrentStatus == eAIStatus.E_AI_STATUS_MOVE, 1f), "the unit did not move to its target");
        Assert.Equal(2, ai.m_nReservationSkill);
    }

    [Fact]
    public void ADisabledCharactersSummonCircleFadesAndIsRemoved()
    {
        HaObject monster = Make("pf_monster", Vector3.zero, eHavanaTeamType.E_TEAM_MONSTER, eAIType.E_AI_TYPE_NONE);
        CharacterDecal circle = BaseManager<CharacterDecalManager>.Instance.SummonCircle.AddDecal("Lobby/Pf_Shadow", Vector3.zero, Vector3.zero, 1f);
        monster.SUMMON_CIRCLE_DECAL = circle;
        BaseObject.ThrowObject(monster, eThrowEventType.E_THROW_EVENT_TYPE_DISABLE, new stGetCustomData());
        Assert.False(monster.gameObject.activeSelf);
        Assert.True(RunUntil(() => circle == null, 2f), "the circle was not removed; its alpha is " + circle.Alpha);
    }
}

/// <summary>Story stage 1-1-1's scene and spawn prefab as the stage state loads them.</summary>
static class StageScene
{
    public static void LoadScene()
    {
        StageBaseTemplateData stage = VirtualJobsTests.Stage(1, 1, 1);
        BaseManager<UserManager>.Instance.BeginStage(stage);
        Host.RegisterScenes();
        EngineLoop.LoadSceneNow(stage.TERRAIN_NAME);
    }

    public static GameObject Load()
    {
        LoadScene();
        StageBaseTemplateData stage = VirtualJobsTests.Stage(1, 1, 1);
        GameObject spawn = AssetBundleManager.LoadAssetAsync(stage.SPAWN_BUNDLE_ID, stage.SPAWN_ID, typeof(GameObject)).GetAsset<GameObject>();
        return UnityEngine.Object.Instantiate(spawn);
    }

    /// <summary>The stage's end: its result goes, the play info is left for the next stage, the scene is emptied.</summary>
    public static void Unload()
    {
        foreach (GameResult_Base_EventHandler result in UnityEngine.Object.FindObjectsOfType<GameResult_Base_EventHandler>())
            UnityEngine.Object.Destroy(result.gameObject);
        BaseManager<UserManager>.Instance.BeginStage(null);
        Host.RegisterScenes();
        EngineLoop.LoadSceneNow("EmptyScene");
    }
}
