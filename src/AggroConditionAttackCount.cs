using UnityEngine;

/// <summary>
/// Becomes true once the owning enemy has made at least m_ConditionAttackCount attacks since the
/// last reset.
/// </summary>
public class AggroConditionAttackCount : AggroCondition
{
    // 조건으로 정한 공격 횟수
    public int m_ConditionAttackCount;

    // 현재 공격 횟수
    public int m_AttackCount;

    // 조건 초기화
    public override void Initialize(eAggroConditionSubType _eAggroContionSubTYpe, params string[] arrayString)
    {
        AggroConditionSubType = _eAggroContionSubTYpe;
        // The threshold is fixed at 3. arrayString[0] is never read, and only arrayString[1] is
        // used, as the logic operator.
        m_ConditionAttackCount = 3;

        if (arrayString.Length < 2)
        {
            m_LogicOperator = eLogicOperator.NONE;
        }
        else
        {
            m_LogicOperator = (eLogicOperator)System.Enum.Parse(typeof(eLogicOperator), arrayString[1]);
        }
    }

    // 조건 리셋
    public override void ResetCondition()
    {
        m_AttackCount = 0;
    }

    // 공격 횟수 조건 체크
    public override bool IsCondition()
    {
        if (m_AttackCount >= m_ConditionAttackCount)
        {
            return true;
        }

        return false;
    }

    // 공격 횟수 추가
    public void AddAttackCount(GameCharacter gameCharacter)
    {
        // Aggro의 주인과 공격한 몬스터가 같다면 하나 추가
        if (AGGRO_PARENT.PARENT == gameCharacter)
        {
            m_AttackCount++;
        }
    }

    private void OnDisable()
    {
        //이벤트제거
        if(BaseManager<AggroManager>.Instance != null)
            BaseManager<AggroManager>.Instance.AttackCountEvent -= AddAttackCount;
    }
}
