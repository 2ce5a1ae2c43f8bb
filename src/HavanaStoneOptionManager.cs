/*
 * Decides, when a game event happens, whether a character's rank option awards bubbles.
 * CheckRankOptionCondition resolves the event's object to its swap set and main character. It
 * reads that character's factor for the same-named grow-status type as a percent chance and runs
 * the option's condition function with the same arguments. On success it rolls the chance and
 * raises the swap set's bubble count by the amount configured in BubbleSystemManager. The evade
 * and critical checks share m_dicOverlapCheck, so a skill data index passes only once across both
 * while it stays in the dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class HavanaStoneOptionManager : BaseManager<HavanaStoneOptionManager>
{
    private BaseSwapCharacter m_swapCharacter;
    /// <summary>
    /// Indexed by (int)eHavanaStoneRankOptionType.
    /// </summary>
    private CheckOptionCondition[] m_CheckOptionConditionFunc = new CheckOptionCondition[8];
    /// <summary>
    /// Skill data indices already counted by the evade or critical checks, exposed through
    /// DicOverlapCheck.
    /// </summary>
    private Dictionary<int, int> m_dicOverlapCheck = new Dictionary<int, int>();

    public Dictionary<int, int> DicBossSkillCastingCheck = new Dictionary<int, int>();
    private Dictionary<int, int> m_dicBossSkillCastingCheck = new Dictionary<int, int>();
    public Dictionary<int, int> DicOverlapCheck { get { return m_dicOverlapCheck; } }

    public override void Init()
    {
        // Slot n must hold the condition for the option whose enum value is n, because
        // CheckRankOptionCondition indexes by that cast.
        m_CheckOptionConditionFunc[0] = _CheckRankOptionCondition_AutoSkill;

        m_CheckOptionConditionFunc[1] = _CheckRankOptionCondition_WaveClear;

        m_CheckOptionConditionFunc[2] = _CheckRankOptionCondition_MasterDie;

        m_CheckOptionConditionFunc[3] = _CheckRankOptionCondition_EvadeAttack;

        m_CheckOptionConditionFunc[4] = _CheckRankOptionCondition_HitCritical;

        m_CheckOptionConditionFunc[5] = _CheckRankOptionCondition_KillEliteMonster;

        m_CheckOptionConditionFunc[6] = _CheckRankOptionCondition_EvadeSkill;

        m_CheckOptionConditionFunc[7] = _CheckRankOptionCondition_CancelSkill;
    }
    private delegate bool CheckOptionCondition(params object[] param);

    bool _CheckRankOptionCondition_AutoSkill(params object[] param)
    {
        // Takes one argument, the acting GameCharacter, and returns true for any GameCharacter,
        // whether sub category or not.
        if (param.Length > 1)
        {
            return false;
        }
        GameCharacter _gameCharacter = param[0] as GameCharacter;
        if (_gameCharacter == null)
        {
            return false;
        }

        if (_gameCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
        {
            return true;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Reads no argument, so every call passes.
    /// </summary>
    bool _CheckRankOptionCondition_WaveClear(params object[] param)
    {
        //param 0개인경우 정답처리 - 웨이브 전부클리어
        return true;
    }

    /// <summary>
    /// True only when the single argument is a sub-category character.
    /// </summary>
    bool _CheckRankOptionCondition_MasterDie(params object[] param)
    {
        if (param.Length > 1)
        {
            return false;
        }
        GameCharacter _gameCharacter = param[0] as GameCharacter;
        if (_gameCharacter == null)
        {
            return false;
        }

        if (_gameCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    bool _CheckRankOptionCondition_EvadeAttack(params object[] param)
    {
        // Expects the character, an stDamageInfo and the SkillInstance. It passes for a main or
        // sub character on a MISS, but only the first time that skill's data index is seen.
        if (param.Length > 3)
        {
            return false;
        }
        GameCharacter _gameCharacter = param[0] as GameCharacter;
        if (_gameCharacter == null)
        {
            return false;
        }

        if (_gameCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB || _gameCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
        {
            // The cast unboxes, so param[1] must hold an stDamageInfo value.
            stDamageInfo _damageInfo = (stDamageInfo)param[1];
            SkillInstance skillInstance = param[2] as SkillInstance;

            if (_damageInfo.successCheck == eAttackSuccessCheck.MISS)
            {
                if (m_dicOverlapCheck.ContainsKey(skillInstance.SkillDataIndex) == false)
                {
                    m_dicOverlapCheck.Add(skillInstance.SkillDataIndex, 1);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same shape as the evade check, but it passes on a CRITICAL damage type. It records into the
    /// same dictionary, so an index counted by either check blocks the other.
    /// </summary>
    bool _CheckRankOptionCondition_HitCritical(params object[] param)
    {
        if (param.Length > 3)
        {
            return false;
        }
        GameCharacter _gameCharacter = param[0] as GameCharacter;
        if (_gameCharacter == null)
        {
            return false;
        }

        if (_gameCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB || _gameCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
        {
            stDamageInfo _damageInfo = (stDamageInfo)param[1];
            SkillInstance skillInstance = param[2] as SkillInstance;

            if (_damageInfo.damageTypeCheck == eAttackDamageTypeCheck.CRITICAL)
            {
                if (m_dicOverlapCheck.ContainsKey(skillInstance.SkillDataIndex) == false)
                {
                    m_dicOverlapCheck.Add(skillInstance.SkillDataIndex, 1);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the second argument as the killed character and passes for a boss or an elite.
    /// </summary>
    bool _CheckRankOptionCondition_KillEliteMonster(params object[] param)
    {
        if (param.Length > 2)
        {
            return false;
        }
        GameCharacter _killedCharacter = param[1] as GameCharacter;
        if (_killedCharacter == null)
        {
            return false;
        }

        if (_killedCharacter.GradeType == eCharacterGrade.E_CHARACTER_GRADE_BOSS || _killedCharacter.GradeType == eCharacterGrade.E_CHARACTER_GRADE_ELITE)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Passes only when the second argument is a boss.
    /// </summary>
    bool _CheckRankOptionCondition_EvadeSkill(params object[] param)
    {
        if (param.Length > 2)
        {
            return false;
        }
        GameCharacter _gameCharacter = param[1] as GameCharacter;
        if (_gameCharacter == null)
        {
            return false;
        }

        if (_gameCharacter.GradeType == eCharacterGrade.E_CHARACTER_GRADE_BOSS)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Passes when the second argument is a boss or an elite.
    /// </summary>
    bool _CheckRankOptionCondition_CancelSkill(params object[] param)
    {
        if (param.Length > 2)
        {
            return false;
        }
        GameCharacter _gameCharacter = param[1] as GameCharacter;
        if (_gameCharacter == null)
        {
            return false;
        }

        if (_gameCharacter.GradeType == eCharacterGrade.E_CHARACTER_GRADE_BOSS || _gameCharacter.GradeType == eCharacterGrade.E_CHARACTER_GRADE_ELITE)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void CheckRankOptionCondition(eHavanaStoneRankOptionType RankOptionType, params object[] param)
    {
        // The first argument must resolve, through its Parent's custom data, to a swap set and a
        // character; any missing link ends the check with no effect.
        BaseObject _param1 = param[0] as BaseObject;

        if (_param1 == null || _param1.Parent == null)
        {
            return;
        }

        m_swapCharacter = _param1.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SWAP_SET, null, null, null) as BaseSwapCharacter;

        if (m_swapCharacter == null)
        {
            return;
        }

        GameCharacter _gameCharacter = _param1.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null, null) as GameCharacter;
        GameCharacter _mainCharacter = null;
        // The factor is read from the swap set's main character, found from the character that
        // raised the event.
        m_swapCharacter.GetMainCharacter(_gameCharacter, out _mainCharacter);

        if (_mainCharacter == null)
        {
            return;
        }

        if (_mainCharacter.Parent == null)
        {
            return;
        }
        HaObject _gameObject = _mainCharacter.Parent as HaObject;
        if (_gameObject == null)
        {
            return;
        }

        CharacterFactorTable factorTable = _gameObject.FactorTable;//얻어온다

        if (factorTable == null)
        {
            return;
        }

        //개별 명중 클리티컬 회피를 가져오기
        eGrowStatusType _growStatusType = eGrowStatusType.StatusTypeCount;
        try
        {
            // Maps the option to a grow-status type by enum name; an option with no same-named
            // status leaves StatusTypeCount and returns.
            _growStatusType = (eGrowStatusType)Enum.Parse(typeof(eGrowStatusType), RankOptionType.ToString("F"));
        }
        catch
        {
        }

        if (_growStatusType == eGrowStatusType.StatusTypeCount)
        {
            return;
        }

        float Value = factorTable.GetValue(_growStatusType);

        // A zero factor means no chance, so the condition is not even evaluated.
        if (Value == 0)
        {
            return;
        }

        //조건출력 함수호출
        bool IsAnswer = false;
        if (m_CheckOptionConditionFunc[(int)RankOptionType] != null)
        {
            // The whole param array, including the first argument, is passed on to the condition
            // function.
            IsAnswer = m_CheckOptionConditionFunc[(int)RankOptionType].Invoke(param);
        }


        //흭득시도
        if (IsAnswer == true)
        {
            // Integer Random.Range excludes the upper bound, giving 0 to 99. A factor of 30
            // succeeds on 30 of 100 draws, and a factor of 100 or more always succeeds.
            int _random = UnityEngine.Random.Range(0, 100);
            if (_random < Value)
            {
                // Only options with an entry in DicHavanaStoneOptionBubbleCount award bubbles, and
                // that entry gives the amount.
                if (m_swapCharacter != null && BaseManager<BubbleSystemManager>.Instance.DicHavanaStoneOptionBubbleCount.ContainsKey(RankOptionType.ToString("F")))
                {
                    int bubbleCount = BaseManager<BubbleSystemManager>.Instance.DicHavanaStoneOptionBubbleCount[RankOptionType.ToString("F")];
                    // The flag is true when the swap set's name contains the name of the first
                    // world boss camp index, and it is passed to IncreaseBubbleCount.
                    bool isIncreaseBubble = m_swapCharacter.SWAP_NAME.Contains(eCampIndexType.CAMP_INDEX_WORLD_BOSS_1.ToString("F"));
                    m_swapCharacter.IncreaseBubbleCount(bubbleCount, isIncreaseBubble);
                }
            }
        }
    }

    private float GetProbability(GameCharacter _gameCharacter)
    {
        return 0;
    }
}
