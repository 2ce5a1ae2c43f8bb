using UnityEngine;
using System.Collections.Generic;

// Aggro를 수행하는 조건 클래스
[System.Serializable]
public abstract class AggroCondition : MonoBehaviour
{
    // 조건이 붙는 Aggro
    protected Aggro AGGRO_PARENT { get; set; }

    // 현재 Condition의 조건 서브 종류
    public eAggroConditionSubType AggroConditionSubType { get; set; }

    // 다른 조건과의 논리연산자
    protected eLogicOperator m_LogicOperator;

    // 두번째 조건과의 논리 연산자 프로퍼티
    public eLogicOperator LogicOperator
    {
        get
        {
            return m_LogicOperator;
        }
    }

    /// <summary>
    /// The list is read as a flat sequence of groups: a subtype name followed by two values.
    /// Enum.Parse throws on an unknown name, and indexing throws if a group is cut short.
    /// </summary>
    static public void CreateAggroCondition(Aggro aggroCom, List<string> conditionValueList)
    {
        int iIdx = 0;

        while (iIdx < conditionValueList.Count)
        {
            AggroCondition aggroCondition = null;

            // An unknown subtype that still parses leaves aggroCondition null, and the assignment
            // below then throws.
            switch ((eAggroConditionSubType)System.Enum.Parse(typeof(eAggroConditionSubType), conditionValueList[iIdx++]))
            {
                // 시간 조건
                case eAggroConditionSubType.TIME:
                    aggroCondition = aggroCom.gameObject.AddComponent<AggroConditionTime>();
                    // C# evaluates arguments from left to right, so the two values are taken in
                    // list order and the index moves forward by 3 in total.
                    aggroCondition.Initialize(eAggroConditionSubType.TIME, conditionValueList[iIdx++], conditionValueList[iIdx++]);
                    break;
                // 공격 횟수 조건
                case eAggroConditionSubType.ATTACKCOUNT:
                    aggroCondition = aggroCom.gameObject.AddComponent<AggroConditionAttackCount>();
                    aggroCondition.Initialize(eAggroConditionSubType.ATTACKCOUNT, conditionValueList[iIdx++], conditionValueList[iIdx++]);
                    break;
            }

            // 조건이 붙는 Aggro
            aggroCondition.AGGRO_PARENT = aggroCom;

            // 리셋 해준 후에
            aggroCondition.ResetCondition();

            // Aggro에 AggroCondition 추가
            aggroCom.AddAggroCondition(aggroCondition);
        }
    }

    // 조건 초기화
    public abstract void Initialize(eAggroConditionSubType _eAggroContionSubTYpe, params string[] arrayString);

    // 조건 리셋
    public abstract void ResetCondition();

    // 조건 체크
    public abstract bool IsCondition();
}
