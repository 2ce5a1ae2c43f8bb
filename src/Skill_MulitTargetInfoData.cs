/*
 * Plain holder for one skill's multi-target settings: type, sub-type, which ranked targets to hit,
 * the stat used to rank them, the sort direction, the target side, and the soldier-type order. It
 * has no logic, and values are set from outside.
 */
using System.Collections.Generic;

public class Skill_MulitTargetInfoData
{
    private string m_strIndex;
    // 스킬 인덱스
    // internal String
    // varchar(12)
    public string SKILL_INDEX { get { return m_strIndex; } set { m_strIndex = value; } }

    private int m_nType;
    // 멀티 타겟 형태(0:웨이브, 1:레이저, 2:빔, 3:수류탄)
    // Int
    public int TYPE { get { return m_nType; } set { m_nType = value; } }

    private eMultiTargetInfoSubType_Property m_eSubType;
    // 멀티 타겟의 하위 분류(0:거리비례 웨이브, 1:적 주변 랜덤)
    // enum
    public eMultiTargetInfoSubType_Property SUB_TYPE { get { return m_eSubType; } set { m_eSubType = value; } }

    // 몬스터 타깃팅 순서의 특정 위치에 대미지를 입힐 때를 사용한다. 아래의 ORDER_TYPE에 의해 몇 순위를 선택할 지 정한다
    // Int
    private List<int> m_listOrder = new List<int>();
    /// <summary>
    /// Read-only reference to a list created with the object; callers fill it in place, and it is
    /// never null.
    /// </summary>
    public List<int> LIST_ORDER { get { return m_listOrder; } }

    private eSkillMultiTarget_StatType m_eStatType;
    // order key에서 [0] 0:HP 1:위치 2:방어력
    // enum
    public eSkillMultiTarget_StatType STAT_TYPE { get { return m_eStatType; } set { m_eStatType = value; } }


    /// <summary>
    /// Used with STAT_TYPE to rank targets before LIST_ORDER picks positions.
    /// </summary>
    private int m_nSortBy;
    // 타깃 설정 순서 (0:오름차순, 1:내림차순)
    // Int
    public int SORT_BY { get { return m_nSortBy; } set { m_nSortBy = value; } }

    private int m_nState;
    // 0 : 상대를 대상으로 1 : 자신을 대상
    public int STATE { get { return m_nState; } set { m_nState = value; } }

    // 군단 타입 순서 (0:범주형, 1:기계형, 2:생체식물형, 3:정신형)
    // Int
    private List<int> m_listSoldierType = new List<int>();
    /// <summary>
    /// Like LIST_ORDER, exposed without a setter and always starts as an empty list.
    /// </summary>
    public List<int> LIST_SOLDIER_TYPE { get { return m_listSoldierType; } }


}
