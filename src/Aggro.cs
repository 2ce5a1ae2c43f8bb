using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-enemy targeting state. Holds one AggroInfo per player-team character, keyed by that
/// character, and re-picks the target every 0.5 s once the AI has started.
/// </summary>
public class Aggro : GameCharacterComponent
{
    /// <summary>
    /// Seconds a target may keep moving before the enemy looks for another one. It is compared
    /// against moveTime, which grows by 0.5 per tick, so with 1 a switch happens on the third
    /// straight moving tick (1.5 &gt; 1).
    /// </summary>
    public static float s_MoveTime = 1;

    // 이 컴포넌트의 주인 캐릭터
    public GameCharacter PARENT { get; set; }

    // 이 컴포넌트의 타겟 캐릭터
    public GameCharacter TARGET { get { return m_CurrentTarget; } }
    // Aggro 타입에 따른 Aggro 값을 가지고 있는 변수
    public Dictionary<GameCharacter, AggroInfo> m_dicAggroInfo = new Dictionary<GameCharacter, AggroInfo>();

    // 가지고 있는 Aggro의 최대 값
    private float m_MaxAggro = 0;
    // 가지고 있는 Aggro가 제일 높은 GameCharacter
    public GameCharacter m_CurrentTarget = null;

    // Aggro 조건의 리스트
    [SerializeField]
    private List<AggroCondition> m_AggroConditionList = new List<AggroCondition>();

    // 현재 Aggro 타입
    private eAggroType m_eAggroType = eAggroType.MON_ATTACK;
    // 현재 Aggro 타입 프로퍼티
    public eAggroType AggroType
    {
        get
        {
            return m_eAggroType;
        }

        set
        {
            m_eAggroType = value;
        }
    }

    // AggroInfo를 AggroComopent에 추가
    public void AddAggroInfo(AggroInfo aggroInfo)
    {
        // Dictionary.Add throws if the same target is added twice, so each player character may be
        // registered only once per component.
        m_dicAggroInfo.Add(aggroInfo.target, aggroInfo);
    }

    // AggroMananger에서 AggroInfo 정보를 등록하고 Aggro의 어그로 수치 초기화
    public void InitializeAggroInfo()
    {
        // 총 위치 값을 구하고, 총위치 값으로 어그로 수치 초기화
        float totalPositionValue = _GetTotalPositionValue();
        // Every entry gets the same summed position value before the FIRST formula runs, so the
        // sum must be taken over the complete set of infos.
        foreach (KeyValuePair<GameCharacter, AggroInfo> aggroInfo in m_dicAggroInfo)
        {
            aggroInfo.Value.totalPositionAggroValueY = totalPositionValue;
            aggroInfo.Value.aggro = BaseManager<FormulaTableManager>.Instance.CalcAggro(eAggroCalcType.FIRST, aggroInfo.Value);
        }

        // 타겟을 정하고 최대 어그로 수치를 업데이트
        Coroutiner.StartCoroutine(StartUpdate(), gameObject.name);
    }

    // AI 시작 시 업데이트 
    IEnumerator StartUpdate()
    {
        // 시작 할 때 타겟을 최대 어그로 수치 가지고 있는 캐릭터로 설정
        yield return StartCoroutine(_UpdateFindTarget());

        // 타겟을 업데이트
        StartCoroutine(_UpdateTarget());
    }

    // AI 시작 전 최소 거리 값 타겟을 찾는 코루틴
    IEnumerator _UpdateFindTarget()
    {
        // The AI custom data may not be attached yet on the first frames, so the coroutine polls
        // once per frame until it appears.
        BaseAI monsterAI = PARENT.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
        while(monsterAI == null)
        {
            monsterAI = PARENT.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;
            yield return null;
        }

        AggroInfo targetAgroInfo = null;

        // Until the enemy first attacks or uses a skill, the nearest character is the target. The
        // distances are recomputed each frame.
        while (monsterAI.CurrentStatus != eAIStatus.E_AI_STATUS_ATTACK &&
            monsterAI.CurrentStatus != eAIStatus.E_AI_STATUS_SKILL)
        {
            // 최소 거리 임시 저장할 변수
            float minDistance = 100.0f;

            // AggroInfo를 통해 캐릭터간 거리 비교
            foreach (KeyValuePair<GameCharacter, AggroInfo> aggroInfo in m_dicAggroInfo)
            {
                // 소유하고 있는 몬스터 agro의 타겟 없을 때 건너뜀
                if (aggroInfo.Value.target == null)
                {
                    // This check comes before the PARENT check, and both skips leave distance as
                    // it was.
                    continue;
                }

                // 주인 캐릭터가 null일 경우 건너뜀
                if (PARENT == null)
                {
                    continue;
                }

                // pivot이 바닥에 붙어있지 않은 경우 거리가 잘못 나오는 문제가 발생하여 y축 값을 0으로 해주었음
                Vector3 targetPosition = aggroInfo.Value.target.SelfTransform.position;
                Vector3 parentPosition = PARENT.SelfTransform.position;

                // Flattening both positions to the ground plane makes the distance horizontal
                // only. For example, (3,5,4) against (0,0,0) gives 5, not about 7.07.
                targetPosition.y = 0;
                parentPosition.y = 0;

                // 거리 갱신
                aggroInfo.Value.distance = Vector3.Distance(targetPosition, parentPosition);

                // Anything 100 or more units away is never chosen. If every character is that far
                // away, the target is left as it was.
                if (aggroInfo.Value.distance < minDistance)
                {
                    minDistance = aggroInfo.Value.distance;

                    m_CurrentTarget = aggroInfo.Value.target;
                    targetAgroInfo = aggroInfo.Value;
                }
            }

            yield return null;
        }

        // 최대 어그로 초기화
        _UpdateMaxAggro();

        // 최소 거리 갖는 타겟 어그로 수치를 최대로
        if(targetAgroInfo != null)
        {
            // Max + 1 makes the nearest character strictly the highest, so the first
            // _FindMaxAggroTarget keeps it. For example, with aggro values 4 and 7 it gets 8.
            targetAgroInfo.aggro = m_MaxAggro + 1;
        }
    }

    // AI 시작 후 지속적으로 호출하는 타겟 찾기 코루틴
    IEnumerator _UpdateTarget()
    {
        // 타겟 찾는 while문
        while (true)
        {
            // 최대 어그로 업데이트
            _UpdateMaxAggro();

            // 타겟 움직인 시간 업데이트
            _UpdateTargetMoveTime();

            // 타겟이 죽지 않았을 때
            if (!_IsTargetDie())
            {
                // 타겟 찾기
                _FindTarget();
            }

            // The 0.5 s wait must match the 0.5 added to moveTime in _UpdateTargetMoveTime, so
            // that moveTime stays in seconds.
            yield return new WaitForSeconds(0.5f);
        }
    }

    // 최대 어그로 갱신
    private void _UpdateMaxAggro()
    {
        // Dead characters are ignored. If nothing living has positive aggro the result stays 0,
        // and _NoTarget then clears the target.
        m_MaxAggro = 0;
        foreach (KeyValuePair<GameCharacter, AggroInfo> aggroInfo in m_dicAggroInfo)
        {
            // 죽은 캐릭터는 제외
            if(aggroInfo.Value.target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
            {
                continue;
            }

            if (aggroInfo.Value.aggro > m_MaxAggro)
            {
                m_MaxAggro = aggroInfo.Value.aggro;
            }
        }
    }

    // 타겟 움직인 시간 업데이트
    private void _UpdateTargetMoveTime()
    {
        if(m_CurrentTarget == null)
        {
            return;
        }

        AggroInfo aggroInfo = null;

        // 만약 AggroInfo의 정보가 있다면 이동 시간 업데이트
        if (m_dicAggroInfo.TryGetValue(m_CurrentTarget, out aggroInfo))
        {
            BaseAI ai = m_CurrentTarget.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as BaseAI;

            if(ai != null)
            {
                // 0.5초마다 타겟 현재 AI 상태가 Move이면 시간을 더해주고 아닌 경우 초기화
                if (ai.CurrentStatus == eAIStatus.E_AI_STATUS_MOVE)
                {
                    // Time only builds up over consecutive moving ticks. Any tick without movement
                    // sets it back to 0.
                    aggroInfo.moveTime += 0.5f;
                }
                else
                {
                    aggroInfo.moveTime = 0;
                }
            }
        }
    }

    // 타겟이 죽었을 때
    private bool _IsTargetDie()
    {
        // When the target has died, a new search runs right away and the caller's own search is
        // skipped, so there is only one search per tick.
        if (TARGET != null && TARGET.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            _FindTarget();
            return true;
        }

        return false;
    }

    // 타겟 찾기
    private void _FindTarget()
    {
        // 1. 타겟 최대 Aggro 캐릭터 변경 가능
        _FindMaxAggroTarget();
        // 2. 타겟 움직인 시간이 어그로 시간보다 길어질시 타겟 변경 
        _FindMoveTimeOver();
        // 3. 기존 타겟 없을 경우
        _NoTarget();
    }

    // 타겟 최대 Aggro 캐릭터 변경 가능
    private void _FindMaxAggroTarget()
    {
        GameCharacter gameCharacter = null;
        float targetAggro = 0;

        foreach (KeyValuePair<GameCharacter, AggroInfo> aggroInfo in m_dicAggroInfo)
        {
            if (aggroInfo.Value.target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
            {
                continue;
            }

            // The comparison is strict, so on a tie the first entry in dictionary order wins.
            // Characters at 0 or below are never picked, and the target stays the same.
            if (aggroInfo.Value.aggro > targetAggro)
            {
                targetAggro = aggroInfo.Value.aggro;
                gameCharacter = aggroInfo.Value.target;
            }
        }

        if(gameCharacter != null)
        {
            m_CurrentTarget = gameCharacter;
        }
    }

    // 타겟 움직인 시간이 어그로 시간보다 길어질시 타겟 변경
    private void _FindMoveTimeOver()
    {
        bool bChangeTarget = false;

        AggroInfo aggroInfo = null;

        // 타겟이 Null이면 return
        if(m_CurrentTarget == null)
        {
            return;
        }

        // 만약 타겟의 AggroInfo가 있다면 움직인 시간 체크
        if (m_dicAggroInfo.TryGetValue(m_CurrentTarget, out aggroInfo))
        {
            // moveTime is checked only for the current target, and only after it has been updated
            // in the same tick.
            if (aggroInfo.moveTime > s_MoveTime)
            {
                bChangeTarget = true;
            }
        }

        // 타겟 변경이 필요할 때
        if (bChangeTarget)
        {
            // dicAggroInfo에서 변경 가능한 죽지 않고, 나를 타겟으로 하는 캐릭터 찾기
            float positionAggro = 0;
            GameCharacter targetCharacterSoldier = null;
            foreach (KeyValuePair<GameCharacter, AggroInfo> aggroInfo2 in m_dicAggroInfo)
            {
                if (aggroInfo2.Value.target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                {
                    continue;
                }

                // 캐릭터 타겟
                GameCharacter gameCharacterTarget = aggroInfo2.Value.target.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

                // 내가 타겟으로 하고 있는 캐릭터이고, 더 높은 값을 갖는다면
                if (gameCharacterTarget == PARENT && aggroInfo2.Value.positionAggroValue > positionAggro)
                {
                    positionAggro = aggroInfo2.Value.positionAggroValue;
                    targetCharacterSoldier = aggroInfo2.Value.target;
                }
            }

            if (targetCharacterSoldier != null)
            {
                // 타겟 변경
                m_CurrentTarget = targetCharacterSoldier;

                // 변경된 캐릭터 어그로 최대로
                m_dicAggroInfo[targetCharacterSoldier].aggro = m_MaxAggro + 1;
            }
        }
    }

    // 최대 어그로가 없으면 타겟을 비우고, 현재 타겟을 주인에게 전달
    private void _NoTarget()
    {
        // m_MaxAggro is recalculated before each search, so 0 here means no living character has
        // positive aggro.
        if (m_MaxAggro == 0)
        {
            m_CurrentTarget = null;
        }

        // The target is sent even when it is null. With no infos, nothing is sent.
        if (m_dicAggroInfo.Count != 0)
        {
            stGetCustomData getCustomData = new stGetCustomData();
            getCustomData.Temp_Object1 = m_CurrentTarget;
            BaseObject.ThrowObject(PARENT.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_TARGET, getCustomData);
        }
    }

    // 타격을 받았을 때 이벤트 호출
    public void BeHitEvent(GameCharacter attacker, int damage)
    {
        AggroInfo aggroInfo;

        // Hits from characters that are not in the table, and from characters not targeting this
        // enemy, have no effect.
        if (m_dicAggroInfo.TryGetValue(attacker, out aggroInfo))
        {
            // 공격한 캐릭터의 Target과 현재 Aggro 컴포넌트를 비교해 같다면 어그로 주기
            GameCharacter gameCharacterTarget = aggroInfo.target.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TARGET) as GameCharacter;

            // 타격 당함
            if (gameCharacterTarget == PARENT)
            {
                aggroInfo.behitdamage += damage;

                // 몬스터 엘리트
                if (m_eAggroType == eAggroType.MON_ELEIT_ATTACK ||
                    m_eAggroType == eAggroType.MON_ELEIT_DEFENCE ||
                    m_eAggroType == eAggroType.MON_ELEIT_RANGE ||
                    m_eAggroType == eAggroType.MON_ELEIT_SUPPORT)
                {
                    // Elite enemies add the SECOND formula result on every hit, using behitdamage
                    // after it has been raised by this hit.
                    aggroInfo.aggro = aggroInfo.aggro + BaseManager<FormulaTableManager>.Instance.CalcAggro(eAggroCalcType.SECOND, aggroInfo);
                }
                else
                {
                    // 기사인지 체크
                    eAggroType aggroType = BaseManager<AggroManager>.Instance._GetAggroType(attacker);

                    // 기사인 경우 최대 어그로 수치로 처리
                    if (aggroType == eAggroType.MASTER_DEFENCE ||
                        aggroType == eAggroType.PC_KNIGHT)
                    {
                        // Against non-elite enemies, only knight-type attackers change aggro. Any
                        // hit from one of them makes it the highest. Other attackers only add to
                        // behitdamage.
                        aggroInfo.aggro = m_MaxAggro + 1;
                    }
                }

            }            
        }
    }

    // 전체 위치 어그로 값 얻어오기
    private float _GetTotalPositionValue()
    {
        // An empty table gives 0.
        float totalPositionAggroValue = 0.0f;
        foreach (KeyValuePair<GameCharacter, AggroInfo> aggroInfo in m_dicAggroInfo)
        {
            totalPositionAggroValue += aggroInfo.Value.positionAggroValue;
        }

        return totalPositionAggroValue;
    }

    // Aggro 조건 추가
    public void AddAggroCondition(AggroCondition aggroCondition)
    {
        m_AggroConditionList.Add(aggroCondition);
    }
    //event 함수 제거
    private void OnDisable()
    {
        //이벤트제거
        if(BaseManager<AggroManager>.Instance != null)
            BaseManager<AggroManager>.Instance.BeHitMonsterEvent -= BeHitEvent;
    }
    #region
    // 타겟지정을 제외시키는 조건이 있는지 체크
    private bool _IsExceptionFindTarget(AggroInfo aggroInfo)
    {
        if (aggroInfo.target.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
        {
            return true;
        }

        return false;
    }
    #endregion

    #region LEGACY CODE
    // Aggro 조건이 해당 조건종류가 있는지
    public bool IsAggroConditionType(eAggroConditionSubType _eAggroConditionSubType)
    {
        // Returns only the first condition of the requested subtype.
        for (int i = 0; i < m_AggroConditionList.Count; ++i)
        {
            if (m_AggroConditionList[i].AggroConditionSubType == _eAggroConditionSubType)
            {
                return true;
            }
        }

        return false;
    }

    // 해당 Aggro 조건 얻어오기
    public AggroCondition GetAggroCondition(eAggroConditionSubType _eAggroConditionSubType)
    {
        for (int i = 0; i < m_AggroConditionList.Count; ++i)
        {
            if (m_AggroConditionList[i].AggroConditionSubType == _eAggroConditionSubType)
            {
                return m_AggroConditionList[i];
            }
        }

        return null;
    }

    // 컨디션에 맞는 Target 변경
    private void _ChangeTarget()
    {
        _FindTarget();
    }

    // 모든 Condition 리셋
    private void _ResetCondition()
    {
        foreach (AggroCondition aggroCondition in m_AggroConditionList)
        {
            aggroCondition.ResetCondition();
        }
    }

    // bool 값들에 대한 논리 연산 결과를 반환
    private bool _IsConditionChangeTarget(bool[] isCondition, List<AggroCondition> aggroConditionList)
    {
        // bool 값이 없을 시 false 반환
        if (isCondition.Length <= 0)
        {
            return false;
        }

        // 첫번째 값이 최우선
        bool result = isCondition[0];

        // Conditions are combined from left to right with no precedence. The operator stored on
        // condition i-1 joins value i. For example, T,F,T with AND,OR gives (T&&F)||T = true.
        for (int i = 1; i < isCondition.Length; ++i)
        {
            // isCondition must not be longer than aggroConditionList + 1, or the lookup goes out
            // of range.
            switch (aggroConditionList[i - 1].LogicOperator)
            {
                case eLogicOperator.NONE:
                    break;
                case eLogicOperator.AND:
                    result = result && isCondition[i];
                    break;
                case eLogicOperator.OR:
                    result = result || isCondition[i];

                    // OR의 경우 조건 만족하면 바로 반환
                    if (result == true)
                    {
                        // As soon as an OR makes the result true, it returns, so later ANDs are
                        // never applied.
                        return result;
                    }
                    break;
            }
        }

        return result;
    }

    #endregion

    // AggroInfo Target 리스트 체크 (수성전 -> 스킬 등)
    public void SetAggroTarget(GameCharacter target)
    {
        if (target == null)
        {
            return;
        }

        AggroInfo aggroInfo = null;

        // Characters that are not in the table are ignored. The forced value takes effect at the
        // next max-aggro pick.
        if (m_dicAggroInfo.TryGetValue(target, out aggroInfo))
        {
            // 타겟 강제 세팅해준다
            aggroInfo.aggro = m_MaxAggro + 1;
        }
    }


}
