/*
 * Measures the time since the last reset with a per-frame coroutine, and reports the condition met
 * once that time exceeds a fixed one-second threshold.
 */
using System.Collections;
using UnityEngine;

public class AggroConditionTime : AggroCondition
{
    // 조건으로 정한 시간
    public float m_ConditionTime;

    // 현재 흐른 시간
    public float m_Time;

    // 초기화
    public override void Initialize(eAggroConditionSubType _eAggroContionSubTYpe, params string[] arrayString)
    {
        AggroConditionSubType = _eAggroContionSubTYpe;
        m_ConditionTime = 1.0f;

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
        m_Time = 0;

        // Stopping by name first keeps a repeated reset from running two loops that would each add
        // deltaTime every frame.
        StopCoroutine("UpdateTime");
        StartCoroutine("UpdateTime");
    }

    // 시간 조건 체크
    public override bool IsCondition()
    {
        if (m_Time > m_ConditionTime)
        {
            return true;
        }

        return false;
    }

    // 시간 갱신 코루틴
    IEnumerator UpdateTime()
    {
        // The loop ends just past the threshold, so m_Time stops there and IsCondition stays true
        // until the next reset.
        while (m_Time <= m_ConditionTime)
        {
            m_Time += Time.deltaTime;

            yield return null;
        }
    }
}
