/*
 * Loads aggro tuning tables from JSON, sorts registered characters into player and enemy lists,
 * and attaches an Aggro component to each enemy. Registration order matters: an enemy's component
 * gets one AggroInfo for each player already in m_PlayerTeamList. A player registered after an
 * enemy is not among that enemy's targets until ResetAggro rebuilds every enemy's component
 * against the current player list. Each Aggro subscribes to BeHitMonsterEvent, so one raise of
 * that event reaches all enemies, and each one ignores attackers missing from its own dictionary.
 * _GetAggroType maps a character to the enum used both as the data-table key and by Aggro's hit
 * handling.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class AggroManager : BaseManager<AggroManager>
{
    // Aggro
    // 타입에 따른 Aggro 데이터
    public Dictionary<eAggroType, AggroDataInfo> m_dicAggroData = new Dictionary<eAggroType, AggroDataInfo>();

    // 조건 종류별 AggroCondition 데이터
    public Dictionary<eAggroConditionType, List<string>> m_dicAggroConditionType = new Dictionary<eAggroConditionType, List<string>>();

    // 플레이어 팀
    public List<GameCharacter> m_PlayerTeamList = new List<GameCharacter>();
    // 적팀
    public List<GameCharacter> m_EnemyTeamList = new List<GameCharacter>();

    // 몬스터가 맞았을 때 이벤트 액션
    public System.Action<GameCharacter, int> BeHitMonsterEvent = delegate (GameCharacter a, int b) { };

    // 공격을 했을 때 이벤트 액션
    public System.Action<GameCharacter> AttackCountEvent = delegate (GameCharacter a) { };

    /// <summary>
    /// LoadData is the callback for this file; until it has filled m_dicAggroData, every position
    /// value lookup falls back to -1.
    /// </summary>
    public override void Init()
    {
        // Aggro 데이터 불러오기
        LoadDataFile("AGGRO_TEMPLATE", LoadData, eLoadDataPriority.NORMAL);
    }

    // AggroComponent가 있는 게임캐릭터 Manager에 추가
    public void AddGameCharacter(GameCharacter gameCharacter)
    {
        // 연출용 캐릭터는 어그로를 적용시키지 않는다
        HaObject obj = gameCharacter.Parent as HaObject;
        // Movie actors return before reaching either list, so they get no Aggro component and
        // never become anyone's target.
        if (obj != null && obj.IS_MOVIE_ACTOR)
        {
            return;
        }
            
        // 공성전 상황에는 어그로를 적용시키지 않는다
        if (gameCharacter.GradeType == eCharacterGrade.E_CHARACTER_GRADE_SIEGE)
        {
            // Siege-grade characters are likewise kept out of both lists.
            return;
        }

        // Only PLAYER grade counts as the player team; NONE, BOSS, ELITE and any other non-siege
        // grade go to the enemy list and get an Aggro component.
        if (_IsPlayerTeam(gameCharacter))
        {
            m_PlayerTeamList.Add(gameCharacter);
        }
        else
        {
            m_EnemyTeamList.Add(gameCharacter);
            // Targets come from m_PlayerTeamList as it stands at this call; a player added later
            // is not inserted into this enemy's dictionary.
            InitializeAggro(gameCharacter);
        }
    }

    // AggroComponent를 제거
    public void RemoveGameCharacter(GameCharacter gameCharacter)
    {
        // Unlike AddGameCharacter, this method accepts a null character and does nothing.
        if (gameCharacter == null)
        {
            return;
        }

        // Only the list changes here: existing enemies' Aggro dictionaries keep their AggroInfo
        // for this character, and a removed enemy's component and its BeHitMonsterEvent
        // subscription stay in place.
        if (_IsPlayerTeam(gameCharacter))
        {
            m_PlayerTeamList.Remove(gameCharacter);
        }
        else
        {
            m_EnemyTeamList.Remove(gameCharacter);
        }
    }

    // 팀 리스트 초기화
    public void ClearGameCharacter()
    {
        // Clearing the lists leaves Aggro components, their dictionaries and BeHitMonsterEvent
        // subscribers as they are.
        m_PlayerTeamList.Clear();
        m_EnemyTeamList.Clear();
    }

    #region
    // 몬스터 AggroComponent 초기화
    private void InitializeAggro(GameCharacter gameCharacter)
    {
        // gameObject에 Aggro 컴포넌트 추가
        Aggro aggroCom = gameCharacter.AddGameCharacterComponent<Aggro>();

        // If no component is returned, the character stays in m_EnemyTeamList with no aggro data
        // and no event subscription.
        if(aggroCom == null)
        {
            return;    
        }

        // The enemy's own type is set first because it is the row key for every position value
        // looked up below.
        aggroCom.AggroType = _GetAggroType(gameCharacter);

        // 타겟 리스트의 갯수만큼 AggroComponent에 AggroInfo를 추가
        for (int i = 0; i < m_PlayerTeamList.Count; ++i)
        {
            // There is one entry for each player, keyed by that player, and Dictionary.Add throws
            // if the same player is in the list twice. PARENT is assigned only after this loop and
            // before InitializeAggroInfo, whose coroutine reads it.
            AggroInfo aggroInfo = new AggroInfo();
            aggroInfo.target = m_PlayerTeamList[i];
            // The enemy's type picks the row and the player's type picks the column: for a
            // MON_ATTACK enemy and a knight-class player this reads
            // m_dicAggroData[MON_ATTACK].GetFloat(PC_KNIGHT).
            aggroInfo.positionAggroValue = GetPositionAggroValue(aggroCom.AggroType, _GetAggroType(m_PlayerTeamList[i]));

            // 컴포넌트에 추가
            aggroCom.AddAggroInfo(aggroInfo);
        }

        // AggroComponent의 주인 몬스터 설정
        aggroCom.PARENT = gameCharacter;

        // 추가된 AllAggroInfo 리스트를 토대로 AggroComponent 초기화
        aggroCom.InitializeAggroInfo();

        // 몬스터의 맞았을 경우 이벤트 추가
        BeHitMonsterEvent += aggroCom.BeHitEvent;
    }

    // Aggro 초기화
    public void ResetAggro()
    {
        // 어그로 컨디션 초기화
        AttackCountEvent = delegate (GameCharacter a) { };

        // 모든 Enemy 팀 리셋
        for (int i = 0; i < m_EnemyTeamList.Count; ++i)
        {
            // 딜리트 해주고
            m_EnemyTeamList[i].RemoveGameCharacterComponent<Aggro>();

            // 다시 추가
            m_EnemyTeamList[i].AddGameCharacterComponent<Aggro>();

            // 다시 Init
            InitializeAggro(m_EnemyTeamList[i]);
        }
    }

    // 특정 조건에 대한 초기화
    private void InitializeAggroCondition(Aggro aggroCom)
    {
        // temp value
        eAggroConditionType conditionType = eAggroConditionType.TIME;

        // The condition type is fixed to TIME; the indexer throws KeyNotFoundException when
        // LoadData found no TIME entry under AGGRO_CONDITION_TEMPLATE.
        AggroCondition.CreateAggroCondition(aggroCom, m_dicAggroConditionType[conditionType]);

        AddAggroConditionEvent(aggroCom);
    }

    // 어그로 컨디션에 대한 함수 액션 이벤트 추가
    private void AddAggroConditionEvent(Aggro aggroCom)
    {
    }
    #endregion

    // 위치 Aggro 값 받아오기
    private float GetPositionAggroValue(eAggroType selfType, eAggroType attackerType)
    {
        // key 체크
        if (!m_dicAggroData.ContainsKey(selfType))
        {
            // A missing row yields -1, which Aggro adds into its total position value; two players
            // with no row for the enemy's type give a total of -2.
            return -1;
        }

        return m_dicAggroData[selfType].GetFloat(attackerType);
    }

    // GameCharacter의 Aggro 타입 알아내기
    public eAggroType _GetAggroType(GameCharacter gameCharacter)
    {
        // Class is checked first, so a knight, archer or mage maps to PC_* whatever its grade; a
        // player-grade character gets a MASTER_* type only when its class maps to NONE.
        eCharacterClass eCharacterClassType = gameCharacter.ClassType;
        if(_GetAggrotypeOfCharacterClass(eCharacterClassType) != eAggroType.NONE)
        {
            return _GetAggrotypeOfCharacterClass(eCharacterClassType);
        }
        else// 만약 캐릭터 직업 종류가 없다면 몬스터 종류 반환
        {
            // Without a mapped class, grade and soldier type together pick the monster or master
            // type.
            eCharacterGrade eCharacterGradeType = gameCharacter.GradeType;
            eCharacterSoldier eCharacterSoldierType = gameCharacter.SoldierType;
        
            switch (eCharacterGradeType)
            {
                case eCharacterGrade.E_CHARACTER_GRADE_NONE:
                    switch (eCharacterSoldierType)
                    {
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE:
                            return eAggroType.MON_DEFENCE;
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK:
                            return eAggroType.MON_ATTACK;
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_RANGE:
                            return eAggroType.MON_RANGE;
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_SUPPORT:
                            return eAggroType.MON_SUPPORT;
                        default:
                            return eAggroType.NONE;
                    }
                // Bosses map to MON_BOSS regardless of soldier type.
                case eCharacterGrade.E_CHARACTER_GRADE_BOSS:
                    return eAggroType.MON_BOSS;
                case eCharacterGrade.E_CHARACTER_GRADE_PLAYER:
                    switch (eCharacterSoldierType)
                    {
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE:
                            return eAggroType.MASTER_DEFENCE;
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK:
                            return eAggroType.MASTER_ATTACK;
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_RANGE:
                            return eAggroType.MASTER_RANGE;
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_SUPPORT:
                            return eAggroType.MASTER_SUPPORT;
                        default:
                            return eAggroType.NONE;
                    }
                // These elite types are the ones for which Aggro.BeHitEvent adds the
                // SECOND-formula aggro to the attacker's entry.
                case eCharacterGrade.E_CHARACTER_GRADE_ELITE:
                    switch (eCharacterSoldierType)
                    {
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE:
                            return eAggroType.MON_ELEIT_DEFENCE;
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK:
                            return eAggroType.MON_ELEIT_ATTACK;
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_RANGE:
                            return eAggroType.MON_ELEIT_RANGE;
                        case eCharacterSoldier.E_CHARACTER_SOLDIER_SUPPORT:
                            return eAggroType.MON_ELEIT_SUPPORT;
                        default:
                            return eAggroType.NONE;
                    }
                // Other grades, siege among them, fall through to NONE.
                default:
                    break;
            }
        }

        // 예외처리
        return eAggroType.NONE;
    }

    // AggroType 알아내기
    private eAggroType _GetAggrotypeOfCharacterClass(eCharacterClass _eCharacterClass)
    {
        switch(_eCharacterClass)
        {
            case eCharacterClass.E_CHARACTER_CLASS_KNIGHT:
                return eAggroType.PC_KNIGHT;
            case eCharacterClass.E_CHARACTER_CLASS_ARCHER:
                return eAggroType.PC_ARCHER;
            case eCharacterClass.E_CHARACTER_CLASS_MAGE:
                return eAggroType.PC_MAGE;
            default:
                return eAggroType.NONE;
        }
    }

    // 플레이어 팀 체크
    private bool _IsPlayerTeam(GameCharacter gameCharacter)
    {
        if (gameCharacter.GradeType == eCharacterGrade.E_CHARACTER_GRADE_PLAYER)
        {
            return true;
        }

        return false;
    }

    // JSON 데이터 읽어오기
    public  void LoadData(JSONNode root)
    {
        // A root that is not a JSON object loads nothing, leaving both dictionaries empty.
        JSONObject classObject = root as JSONObject;

        if (classObject == null)
        {
            return;
        }

        foreach (var classInfo in classObject)
        {
            // 몬스터 종류 및 캐릭터 직업에 따른 Aggro 데이터
            if (classInfo.Key == "AGGRO_CLASS_INFO")
            {
                // Each child key names an eAggroType, and its value holds one float per master or
                // PC type; Enum.Parse throws on an unknown name, and Add throws if the same type
                // is loaded twice.
                JSONObject monsterTagetClass = classInfo.Value as JSONObject;

                foreach (var monsterTagetIter in monsterTagetClass)
                {
                    AggroDataInfo aggroDataInfo = new AggroDataInfo(monsterTagetIter.Value, monsterTagetIter.Key);
                    m_dicAggroData.Add((eAggroType)System.Enum.Parse(typeof(eAggroType), monsterTagetIter.Key), aggroDataInfo);
                }
            }
            // 특정 조건에 대한 초기화
            else if (classInfo.Key == "AGGRO_CONDITION_TEMPLATE")
            {
                JSONObject conditionClass = classInfo.Value as JSONObject;

                foreach (var conditionIter in conditionClass)
                {
                    // Each array is stored as strings for CreateAggroCondition, which reads them
                    // in triples: a sub-type name, a value neither Initialize override reads, and
                    // a logic operator name.
                    JSONArray valueClass = conditionIter.Value as JSONArray;
                    List<string> value = new List<string>();

                    for (int i = 0; i < valueClass.Count; i++)
                    {
                        value.Add((string)valueClass[i]);
                    }

                    m_dicAggroConditionType.Add((eAggroConditionType)System.Enum.Parse(typeof(eAggroConditionType), conditionIter.Key), value);
                }
            }
        }

    }
}
