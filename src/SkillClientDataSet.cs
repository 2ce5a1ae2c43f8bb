using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;
using System.Globalization;

#region DataSet
/// <summary>
/// 스킬 Client 데이터 테이블 구조체
/// </summary>
public struct SkillClientDataSet
{
    /// <summary>
    /// This is set to true only by Parse with a non-null node. A default-constructed value reads
    /// false.
    /// </summary>
    public bool ValidData;

    /// <summary>
    /// 스킬 애니매이션 종류
    /// </summary>
    public int ANI_TYPE;

    /// <summary>
    /// 스킬 발동 시 카메라 연출 위치 (-3, 3, -6)
    /// </summary>
    public string CAMERA_POSITION;
    /// <summary>
    /// 스킬 발동 시 카메라 연출 포커스 (PrimaryTarget: 공격 대상 중심, Caster: 행위시전자)
    /// </summary>
    public string CAMERA_TARGET;
    /// <summary>
    /// 스킬 발동 시 카메라 연출 시야각
    /// </summary>
    public float CAMERA_FOV;
    /// <summary>
    /// 스킬 사용시 block화이트 밀림 현상 시간
    /// </summary>
    public float CAMERA_BLOOM_INTENSITY;
    /// <summary>
    /// 스킬 사용시 스카이 박스 바뀔 인덱스 번호
    /// </summary>
    public int SKYBOX_MATERIAL;
    //쿠바나 캠 위치값 0 = Assets/Scripts/Actor/Character/Control/MasseuseCoopBehaviour.cs 쿠바에서 보이게 m_vLookPosForHavana            Vector3[] 타입 1 = Assets/Scripts/Actor/Character/Control/HovercraftCoopActor.cs 호버크래프트 //카메라위치 m_vecHavanaCameraPos
    /// <summary>
    /// 스킬 사용시 쿠바뷰 이펙트를 위한 변수 설정값
    /// </summary>
    public int CAMERA_HAVANA_VIEW_TYPE;

    /// <summary>
    /// 스킬 시작 시 발동되는 이펙트 (string으로 구성되나, struct로 변환하여 사용)
    /// 출력에 실패하는 경우를 대비해 List로 운용한다.
    /// </summary>
    public List<stSkillEffectData?> EFFECT_START;
    /// <summary>
    /// 스킬 최종시 발동되는 이펙트 (string으로 구성되나, struct로 변환하여 사용)
    /// 출력에 실패하는 경우를 대비해 List로 운용한다.
    /// </summary>
    public List<stSkillEffectData?> EFFECT_END;
    /// <summary>
    /// 스킬 콤보 적용 시 발동되는 이펙트 (string으로 구성되나, struct로 변환하여 사용)
    /// 출력에 실패하는 경우를 대비해 List로 운용한다.
    /// </summary>
    public List<stSkillEffectData?> EFFECT_COMBO;
    /// <summary>
    /// 스킬의 대상 타격 EFFECT 배열 (string으로 구성되나, struct로 변환하여 사용)
    /// 출력에 실패하는 경우를 대비해 List로 운용한다.
    /// </summary>
    public List<stSkillEffectData?> EFFECT_HIT;
    /// <summary>
    /// 스킬의 대상 지속 타격 EFFECT 배열 (string으로 구성되나, struct로 변환하여 사용)
    /// 출력에 실패하는 경우를 대비해 List로 운용한다.
    /// </summary>
    public List<stSkillEffectData?> EFFECT_DOT_HIT;

    /// <summary>
    /// 스킬의 투사체 EFFECT 배열 (string으로 구성되나, struct로 변환하여 사용)
    /// 출력에 실패하는 경우를 대비해 List로 운용한다.
    /// </summary>
    public List<stSkillEffectData?> EFFECT_MISSILE;
    /// <summary>
    /// 스킬의 광역 EFFECT 배열 (string으로 구성되나, struct로 변환하여 사용)
    /// 출력에 실패하는 경우를 대비해 List로 운용한다.
    /// </summary>
    public List<stSkillEffectData?> EFFECT_AREA;
    /// <summary>
    /// 스킬의 이동 영역 EFFECT 배열 (string으로 구성되나, struct로 변환하여 사용)
    /// 출력에 실패하는 경우를 대비해 List로 운용한다.
    /// </summary>
    public List<stSkillEffectData?> EFFECT_MOVE_AREA;

    /// <summary>
    /// 스킬의 버프 EFFECT 배열 (string으로 구성되나, struct로 변환하여 사용)
    /// 출력에 실패하는 경우를 대비해 List로 운용한다.
    /// </summary>
    public List<stSkillEffectData?> EFFECT_BUFF;

    /// <summary>
    /// 이펙트 조건으로 사용될 effect 배열
    /// </summary>
    public stEffectArray[] Effect_Skill;

    /// <summary>
    /// 스킬의 종료조건0 : 지정이펙트 종료
    /// </summary>
    public int END_CONDITION;

    /// <summary>
    /// 스킬의 종료조건1 : 시간값, END_CONDITION보다 우선된다.
    /// </summary>
    public float END_CONDITION_TIME;

    /// <summary>
    /// 스킬 액션1단계 동작
    /// </summary>
    public int FIRST_SOCIAL_NUMBER;

    /// <summary>
    /// 스킬 액션1단계 동작 종료 조건
    /// </summary>
    public eSkillActionEndType FIRST_SOCIAL_END_TYPE;

    /// <summary>
    /// 스킬 액션1단계 동작 종료시 이동 시작조건
    /// </summary>
    public eSkillActionMoveStart FIRST_SOCIAL_MOVE_TYPE;

    /// <summary>
    /// 스킬 액션1단계 동작 종료시 목표지점
    /// </summary>
    public Vector3 FIRST_SOCIAL_MOVE_POS;

    /// <summary>
    /// 스킬 액션1단계 동작 종료시 시간 딜레이 FIRST_SOCIAL_MOVE_TYPE가 eSkillActionMoveStart.DELAY 인 경우 사용
    /// </summary>
    public float FIRST_SOCIAL_MOVE_DELAY;
    public float FIRST_SOCIAL_MOVE_SPEED;

    /// <summary>
    /// 스킬 액션1단계 동작 종료 시간 ,동작 종료조건이 eSkillActionEndType.Duration 인 경우 사용
    /// </summary>
    public float FIRST_SOCIAL_END_TIME;


    /// <summary>
    /// 스킬 액션2단계 동작
    /// </summary>
    public int LAST_SOCIAL_NUMBER;

    /// <summary>
    /// 스킬 액션2단계 동작 종료 조건
    /// </summary>
    public eSkillActionEndType LAST_SOCIAL_END_TYPE;

    /// <summary>
    /// 스킬 액션2단계 동작 종료시 이동 시작조건
    /// </summary>
    public eSkillActionMoveStart LAST_SOCIAL_MOVE_TYPE;

    /// <summary>
    /// 스킬 액션2단계 동작 종료시 목표지점
    /// </summary>
    public Vector3 LAST_SOCIAL_MOVE_POS;

    /// <summary>
    /// 스킬 액션2단계 동작 종료시 시간 딜레이 LAST_SOCIAL_MOVE_TYPE가 eSkillActionMoveStart.DELAY 인 경우 사용
    /// </summary>
    public float LAST_SOCIAL_MOVE_DELAY;
    public float LAST_SOCIAL_MOVE_SPEED;

    /// <summary>
    /// 스킬 액션2단계 동작 종료 시간 ,동작 종료조건이 eSkillActionEndType.Duration 인 경우 사용
    /// </summary>
    public float LAST_SOCIAL_END_TIME;

    /// <summary>
    /// 스킬 은신에 의해 사라짐 방지 타겟 지역
    /// </summary>
    public eSkillClientDataAreaType DAMAGE_AREA;

    /// <summary>
    /// This allocates empty containers for every effect list and the indexed slot array. Calling it
    /// again drops whatever was parsed before.
    /// </summary>
    private void Init()
    {
        EFFECT_START = new List<stSkillEffectData?>();
        EFFECT_END = new List<stSkillEffectData?>();
        EFFECT_COMBO = new List<stSkillEffectData?>();
        EFFECT_HIT = new List<stSkillEffectData?>();
        EFFECT_DOT_HIT = new List<stSkillEffectData?>();
        EFFECT_MISSILE = new List<stSkillEffectData?>();
        EFFECT_AREA = new List<stSkillEffectData?>();
        EFFECT_MOVE_AREA = new List<stSkillEffectData?>();
        EFFECT_BUFF = new List<stSkillEffectData?>();

        // The array gets one slot for every enum value from EFFECT_SKILL_1 through
        // EFFECT_SPAWN, so slot = property - EFFECT_SKILL_1. Adding, removing or
        // reordering members in that enum range changes both the size and the meaning of each
        // slot.
        Effect_Skill = new stEffectArray[(int)eSkillClientDataProperty.EFFECT_SPAWN - (int)eSkillClientDataProperty.EFFECT_SKILL_1 + 1];
    }

    /// <summary>
    /// This returns the struct's own list, not a copy, so callers that modify it change this data
    /// set. It returns null for any property that is not one of the nine phase lists, and
    /// GetSkillEffectList uses that null to fall through to the indexed slots.
    /// </summary>
    public List<stSkillEffectData?> GetSpecificEffectList(eSkillClientDataProperty effectProperty)
    {
        switch (effectProperty)
        {
            case eSkillClientDataProperty.EFFECT_START:
                return EFFECT_START;

            case eSkillClientDataProperty.EFFECT_END:
                return EFFECT_END;

            case eSkillClientDataProperty.EFFECT_COMBO:
                return EFFECT_COMBO;

            case eSkillClientDataProperty.EFFECT_HIT:
                return EFFECT_HIT;

            case eSkillClientDataProperty.EFFECT_DOT_HIT:
                return EFFECT_DOT_HIT;

            case eSkillClientDataProperty.EFFECT_MISSILE:
                return EFFECT_MISSILE;

            case eSkillClientDataProperty.EFFECT_AREA:
                return EFFECT_AREA;

            case eSkillClientDataProperty.EFFECT_MOVE_AREA:
                return EFFECT_MOVE_AREA;

            case eSkillClientDataProperty.EFFECT_BUFF:
                return EFFECT_BUFF;

            default:
                return null;
        }
    }

    /// <summary>
    /// This returns null outside the indexed range, so GetSkillEffectList can tell "not an indexed
    /// slot" apart from an empty slot.
    /// </summary>
    public stEffectArray? GetIndexedSkillEffect(eSkillClientDataProperty effectProperty)
    {
        if (effectProperty < eSkillClientDataProperty.EFFECT_SKILL_1 || effectProperty > eSkillClientDataProperty.EFFECT_SPAWN)
            return null;

        int index = effectProperty - eSkillClientDataProperty.EFFECT_SKILL_1;

        // The slot struct is copied out, but its EffectData list is the same object held in the
        // array.
        return Effect_Skill[index];
    }

    /// <summary>
    /// The lookup tries the named phase lists first, then the indexed slots. On success arrayData
    /// is replaced by the stored list itself. On failure the caller's list is cleared and reused,
    /// or created if it was null, and false is returned.
    /// </summary>
    public bool GetSkillEffectList(eSkillClientDataProperty effectProperty, ref List<stSkillEffectData?> arrayData)
    {
        List<stSkillEffectData?> specificEffectList = GetSpecificEffectList(effectProperty);
        if (specificEffectList != null)
        {
            arrayData = specificEffectList;
            return true;
        }
        else
        {
            stEffectArray? skillEffectArray = GetIndexedSkillEffect(effectProperty);

            if (skillEffectArray != null)
            {
                // This hands out the stored slot list by reference, the same as the phase-list
                // branch above.
                arrayData = skillEffectArray.Value.EffectData;
                return true;
            }
            else
            {
                // The caller's existing list is cleared rather than replaced, so any other
                // reference to it also sees it empty.
                if (arrayData == null)
                    arrayData = new List<stSkillEffectData?>();
                else
                    arrayData.Clear();
                return false;
            }
        }
    }

    /// <summary>
    /// This is the name-based overload. Enum.Parse is case-sensitive and throws on null, on an
    /// unknown name, or on an empty name. Every such case ends in the catch below.
    /// </summary>
    public bool GetSkillEffectList(string strProperty, ref List<stSkillEffectData?> arrayData)
    {
        try
        {
            eSkillClientDataProperty effectProperty
                = (eSkillClientDataProperty)(Enum.Parse(typeof(eSkillClientDataProperty), strProperty));

            return GetSkillEffectList(effectProperty, ref arrayData);
        }
        catch (Exception)
        {
            // Unlike the enum overload, failure here always assigns a new empty list and leaves
            // the caller's previous list untouched.
            arrayData = new List<stSkillEffectData?>();
            return false;
        }
    }

    public void Parse(JSONNode jsonNode)
    {
        // Init runs before the null check, so all lists and the slot array exist even when there
        // is no node. This lets callers iterate them without null tests.
        Init();

        // With a null node, ValidData keeps its default of false. Everything else stays at
        // defaults plus the empty collections from Init.
        if (jsonNode == null)
            return;

        // ValidData becomes true only when a non-null node was given. This happens before any
        // field is read, so a node missing every key still counts as valid.
        ValidData = true;

        ANI_TYPE = JSONDataStruct.GetDataInt(jsonNode, eSkillClientDataProperty.ANI_TYPE.ToString("F"));

        CAMERA_POSITION = JSONDataStruct.GetDataString(jsonNode, eSkillClientDataProperty.CAMERA_POSITION.ToString("F"));
        CAMERA_TARGET = JSONDataStruct.GetDataString(jsonNode, eSkillClientDataProperty.CAMERA_TARGET.ToString("F"));
        CAMERA_FOV = JSONDataStruct.GetDataFloat(jsonNode, eSkillClientDataProperty.CAMERA_FOV.ToString("F"));
        CAMERA_BLOOM_INTENSITY = JSONDataStruct.GetDataFloat(jsonNode, eSkillClientDataProperty.CAMERA_BLOOM_INTENSITY.ToString("F"));
        SKYBOX_MATERIAL = JSONDataStruct.GetDataInt(jsonNode, eSkillClientDataProperty.SKYBOX_MATERIAL.ToString("F"));
        CAMERA_HAVANA_VIEW_TYPE = JSONDataStruct.GetDataInt(jsonNode, eSkillClientDataProperty.CAMERA_HAVANA_VIEW_TYPE.ToString("F"));
        // One pooled string list is refilled for every key in both loops and goes back to the pool
        // when the using block ends. Nothing that keeps a reference to containArray may outlive
        // this block.
        using (ContainerObject<List<string>> svrContainer = RecycledObjectPool.GetContainer<List<string>>())
        {
            List<string> containArray = svrContainer;

            // This walks the enum by integer value, so every member from EFFECT_START to
            // EFFECT_BUFF must be contiguous. Each one must also have a case in
            // GetSpecificEffectList, or effectArrayData below is null and Add throws.
            for (int i = (int)eSkillClientDataProperty.EFFECT_START; i <= (int)eSkillClientDataProperty.EFFECT_BUFF; i++)
            {
                JSONDataStruct.GetDataArrayString(jsonNode, ((eSkillClientDataProperty)i).ToString("F"), ref containArray, true);

                //이펙트문자배열 검색 (e.g. DEFAULT_SHOW_5LINE|" leftWrist")
                List<stSkillEffectData?> effectArrayData = GetSpecificEffectList((eSkillClientDataProperty)i);
                for (int j = 0; j < containArray.Count; j++)
                {
                    // ParseEffect yields a nullable value, and it is added as-is. Effect lists can
                    // therefore hold null entries, and readers must check HasValue.
                    stSkillEffectData? effectData = SkillManager.ParseEffect(containArray[j]);
                    effectArrayData.Add(effectData);
                }
            }


            // The enum member for a slot's invoke type sits 22 values after the slot's base
            // member. The member for its invoke time sits another 21 after that, 43 in total. For
            // example, base value EFFECT_SKILL_1 + k reads its invoke type from EFFECT_SKILL_1 + k
            // + 22 and its invoke time from EFFECT_SKILL_1 + k + 43. These offsets only hold while
            // the enum keeps that exact layout.
            int TimeOffestValue1 = 22;
            int TimeOffestValue2 = 21;

            for (int i = (int)eSkillClientDataProperty.EFFECT_SKILL_1; i <= (int)eSkillClientDataProperty.EFFECT_SPAWN; ++i)
            {
                eSkillClientDataProperty indexedPropertyBase = (eSkillClientDataProperty)i;

                eSkillClientDataProperty indexedPropertyInvoke = (eSkillClientDataProperty)(i + TimeOffestValue1);
                eSkillClientDataProperty indexedPropertyInvokeTime = (eSkillClientDataProperty)(i + TimeOffestValue1 + TimeOffestValue2);

                int dataIndex = i - (int)eSkillClientDataProperty.EFFECT_SKILL_1;

                // Each slot gets a fresh list on every Parse. Writing through
                // Effect_Skill[dataIndex] changes the array element itself, because array elements
                // of a struct type are addressed in place.
                Effect_Skill[dataIndex].EffectData = new List<stSkillEffectData?>();

                JSONDataStruct.GetDataArrayString(jsonNode, indexedPropertyBase.ToString("F"), ref containArray, true);

                for (int j = 0; j < containArray.Count; j++)
                {
                    stSkillEffectData? effectData = SkillManager.ParseEffect(containArray[j]);
                    Effect_Skill[dataIndex].EffectData.Add(effectData);
                }

                // The int is cast to the enum without a range check. Values outside the enum's
                // defined members pass through unchanged.
                Effect_Skill[dataIndex].InvokeType = (eSkillEffectIvokeType)JSONDataStruct.GetDataInt(jsonNode, indexedPropertyInvoke);
                Effect_Skill[dataIndex].InvokeTime = JSONDataStruct.GetDataFloat(jsonNode, indexedPropertyInvokeTime);
            }
        }

        END_CONDITION = JSONDataStruct.GetDataInt(jsonNode, eSkillClientDataProperty.END_CONDITION.ToString("F"));
        END_CONDITION_TIME = JSONDataStruct.GetDataFloat(jsonNode, eSkillClientDataProperty.END_CONDITION_TIME.ToString("F"));

        FIRST_SOCIAL_NUMBER = JSONDataStruct.GetDataInt( jsonNode, SkillBase.GetString(eSkillClientDataProperty.FIRST_SOCIAL_NUMBER));
        FIRST_SOCIAL_END_TYPE = (eSkillActionEndType)JSONDataStruct.GetDataInt(jsonNode, SkillBase.GetString(eSkillClientDataProperty.FIRST_SOCIAL_END_TYPE));
        FIRST_SOCIAL_MOVE_TYPE = (eSkillActionMoveStart)JSONDataStruct.GetDataInt(jsonNode, SkillBase.GetString(eSkillClientDataProperty.FIRST_SOCIAL_MOVE_TYPE));
        FIRST_SOCIAL_MOVE_POS = JSONDataStruct.GetDataVector3(jsonNode, SkillBase.GetString(eSkillClientDataProperty.FIRST_SOCIAL_MOVE_POS));
        FIRST_SOCIAL_MOVE_DELAY = JSONDataStruct.GetDataFloat(jsonNode, SkillBase.GetString(eSkillClientDataProperty.FIRST_SOCIAL_MOVE_DELAY));
        FIRST_SOCIAL_MOVE_SPEED = JSONDataStruct.GetDataFloat(jsonNode, SkillBase.GetString(eSkillClientDataProperty.FIRST_SOCIAL_MOVE_SPEED));
        FIRST_SOCIAL_END_TIME = JSONDataStruct.GetDataFloat(jsonNode, SkillBase.GetString(eSkillClientDataProperty.FIRST_SOCIAL_END_TIME));
    
        LAST_SOCIAL_NUMBER = JSONDataStruct.GetDataInt(jsonNode, SkillBase.GetString(eSkillClientDataProperty.LAST_SOCIAL_NUMBER));
        LAST_SOCIAL_END_TYPE = (eSkillActionEndType)JSONDataStruct.GetDataInt(jsonNode,SkillBase.GetString(eSkillClientDataProperty.LAST_SOCIAL_END_TYPE));
        LAST_SOCIAL_MOVE_TYPE = (eSkillActionMoveStart)JSONDataStruct.GetDataInt(jsonNode,  SkillBase.GetString(eSkillClientDataProperty.LAST_SOCIAL_MOVE_TYPE));
        LAST_SOCIAL_MOVE_POS = JSONDataStruct.GetDataVector3(jsonNode, SkillBase.GetString( eSkillClientDataProperty.LAST_SOCIAL_MOVE_POS));
        LAST_SOCIAL_MOVE_DELAY = JSONDataStruct.GetDataFloat(jsonNode, SkillBase.GetString( eSkillClientDataProperty.LAST_SOCIAL_MOVE_DELAY));
        LAST_SOCIAL_MOVE_SPEED = JSONDataStruct.GetDataFloat(jsonNode, SkillBase.GetString( eSkillClientDataProperty.LAST_SOCIAL_MOVE_SPEED));
        LAST_SOCIAL_END_TIME = JSONDataStruct.GetDataFloat(jsonNode, SkillBase.GetString( eSkillClientDataProperty.LAST_SOCIAL_END_TIME));
        // The cast is not checked against the defined members of eSkillClientDataAreaType.
        DAMAGE_AREA = (eSkillClientDataAreaType)JSONDataStruct.GetDataInt(jsonNode, eSkillClientDataProperty.DAMAGE_AREA);
    }
}
#endregion DataSet

#region SkillDataStruct

/// <summary>
/// 스킬 데이터 테이블 구조체
/// </summary>
public struct SkillDataSet
{
 
    /// <summary>
    /// 스킬이름
    /// </summary>
    public string NAME;

    /// <summary> 
    /// 스킬종류 
    /// </summary>
    public int TYPE;

    /// <summary>
    /// 스킬 아이콘 PNG path "Assets/UI/icon/Skill/" +ICON+".png"
    /// </summary>
    public string ICON;

    /// <summary>
    /// 스킬사정거리
    /// </summary>
    public float RANGE;

    /// <summary>
    /// 스킬 타겟 정보
    /// </summary>
    public int TARGET;

    /// <summary>
    /// 스킬 쿨타임
    /// 스킬 시전 쿨타임 스킬 시전 후 재 시전까지의 제한 시간
    /// </summary>
    public float COOLTIME;

    /// <summary>
    /// 스킬 시전 조건 스킬
    /// </summary>
    public List<int> SKILL_CONDITION;

    /// <summary>
    /// 스킬 시전 조건 스킬 사용 후 재 시전시 COOLTIME대신 적용되는 쿨타임, -1 인 경우 적용하지 않음
    /// </summary>
    public List<float> CONDITION_COOLTIME;

    /// <summary>
    /// 스킬 시전 조건 액션 Idle 상태에서 시전 가능
    /// </summary>
    public List<int> SKILL_START;

    /// <summary>
    /// 스킬 시전 조건 액션 Idle 상태에서 시전 가능, SKILL_START 와 조합되어 영향을 미침 x 값이 다르면 임의적 선택 출력
    /// </summary>
    public List<int> SKILL_START_B;

    /// <summary>
    /// 스킬 시전 조건 액션 Idle 상태에서 시전 가능, SKILL_START 와 조합되어 영향을 미침 x 값이 다르면 임의적 선택 출력
    /// </summary>
    public List<int> SKILL_START_C;

    /// <summary>
    /// 스킬 시전 조건 버프 해당 버프 활성화 radioactive 출력
    /// </summary>
    public List<int> CONDITION;

    /// <summary>
    /// 스킬 시전 조건 추가정의 2017-03-20 SKILL_START 랑 같은 트리를 공유해서 해당 정의에 추가 항목만 반영되도록 수정함.
    /// </summary>
    public List<int> ADD_TERMS;

    /// <summary>
    /// 스킬 속성
    /// </summary>
    public int TERMS_TYPE;

    /// <summary>
    /// 스킬 설명  
    /// </summary>
    public string TOOLTIP;

    /// <summary>
    /// 스킬 설명  
    /// </summary>
    public string TOOLTIP_2;

    /// <summary>
    /// 스킬 레벨 업 시 향상된 수치 노출
    /// </summary>
    public string LEVEL_UP_TABLE;

    /// <summary>
    /// 스킬의 ClientData Index값
    /// </summary>
    public int CLIENT_DATA_INDEX;

    /// <summary>
    /// 스킬의 속성에 따라 정의
    /// </summary>
    public int SKILL_PROPERTY;

    /// <summary>
    /// 적에게 쏠 수 있는 스킬인지, 아군에게 출 수 있는 스킬인지를 구분
    /// </summary>
    public int INVOKE_TYPE;

    public eSkillDataToggleType TOGGLE_TYPE;

    /// <summary>
    /// 토글의 활성화에 따라 적용되는 뱃지 아이콘, TYPE 기준 정의 변수에 의해서 아이콘 출력됨
    /// </summary>
    public string TOGGLE_TYPE_ICON;

    /// <summary>
    /// TYPE 항목 TT UI 출력용 추가 정의
    /// </summary>
    public string SKILL_TYPE_TOOLTIP;

    /// <summary>
    /// 다중 타겟 트리거 정의 값
    /// 0 미적용
    /// 1 cone
    /// 2 circle
    /// 3 box
    /// </summary>
    public int MULTI_TARGET_INFO;

    /// <summary>
    /// 다중 타겟에 해당하는 필터 정의
    /// 17.01.03 -> 생존여부로 필터링에서 팀원여부로 필터링 변경
    /// </summary>
    public List<int> TARGET_GRADE;

    /// <summary>
    /// 패시브일 경우, 필요한 능력치가 감소하는 경우, 이펙트를 지속 유효 시간
    /// </summary>
    public float PASSIVE_SUSTAIN_TIME;

    /// <summary>
    /// 스킬 습득 - 전투 스킬 tooltip 하단에 출력되는 설명 지역
    /// </summary>
    public string TOOLTIP_NOTICE;

    /// <summary>
    /// Block 스킬 Animator 체크용 추가정의
    /// </summary>
    public int ANI_STOP_CHECK;

    /// <summary>
    /// Block 스킬 Animator 대기 시간
    /// </summary>
    public float ANI_STOP_TIME;

    /// <summary>
    /// NPC 퀘스트 보상 스킬 강제 적용하지 않음
    /// </summary>
    public string PRECONDITION_UNSATISFIED_TOOLTIP;

    /// <summary>
    /// This allocates every list-typed field so Parse can append to them. Calling Init again
    /// discards earlier contents.
    /// </summary>
    private void Init()
    {
        SKILL_CONDITION = new List<int>();
        CONDITION_COOLTIME = new List<float>();
        SKILL_START = new List<int>();
        SKILL_START_B = new List<int>();
        SKILL_START_C = new List<int>();
        CONDITION = new List<int>();
        ADD_TERMS = new List<int>();
        TARGET_GRADE = new List<int>();
    }

    /// <summary>
    /// This returns the live list for the integer-array properties only. CONDITION_COOLTIME is a
    /// float list and is not covered, and any other property yields null.
    /// </summary>
    public List<int> GetPropertyList(eSkillDataProperty property)
    {
        switch (property)
        {
            case eSkillDataProperty.SKILL_CONDITION:
                return SKILL_CONDITION;

            case eSkillDataProperty.SKILL_START:
                return SKILL_START;

            case eSkillDataProperty.SKILL_START_B:
                return SKILL_START_B;

            case eSkillDataProperty.SKILL_START_C:
                return SKILL_START_C;

            case eSkillDataProperty.CONDITION:
                return CONDITION;

            case eSkillDataProperty.ADD_TERMS:
                return ADD_TERMS;

            case eSkillDataProperty.TARGET_GRADE:
                return TARGET_GRADE;

            default:
                return null;
        }
    }

    /// <summary>
    /// The combo mapping covers only the start and condition lists. SKILL_CONDITION, TARGET_GRADE
    /// and anything else return null.
    /// </summary>
    public List<int> GetPropertyList(eSkillComboType comboType)
    {
        switch (comboType)
        {
            case eSkillComboType.SKILL_START:
                return SKILL_START;

            case eSkillComboType.SKILL_START_B:
                return SKILL_START_B;

            case eSkillComboType.SKILL_START_C:
                return SKILL_START_C;

            case eSkillComboType.CONDITION:
                return CONDITION;

            case eSkillComboType.ADD_TERMS:
                return ADD_TERMS;

            default:
                return null;
        }
    }

    /// <summary>
    /// Properties with no integer list in GetPropertyList are skipped silently, so adding a new
    /// list field needs a case there as well as a call here.
    /// </summary>
    private void AddParsedList(JSONNode jsonNode, eSkillDataProperty property)
    {
        List<int> propertyList = GetPropertyList(property);
        if (propertyList == null)
            return;

        // The list is filled through the reference returned by GetPropertyList, so the struct
        // field itself receives the values.
        JSONDataStruct.GetDataArrayInt(jsonNode, property.ToString("F"), ref propertyList, true);
    }

    public void Parse(JSONNode jsonNode)
    {        
        // As in the client data set, the lists exist even when the node is null. Only the list
        // fields are non-null in that case.
        Init();

        if (jsonNode == null)
            return;
        
        NAME = JSONDataStruct.GetDataString(jsonNode, eSkillDataProperty.NAME);
        TYPE = JSONDataStruct.GetDataInt(jsonNode, eSkillDataProperty.TYPE);
        ICON = JSONDataStruct.GetDataString(jsonNode, eSkillDataProperty.ICON);
        RANGE = JSONDataStruct.GetDataFloat(jsonNode, eSkillDataProperty.RANGE);
        TARGET = JSONDataStruct.GetDataInt(jsonNode, eSkillDataProperty.TARGET);
        COOLTIME = JSONDataStruct.GetDataFloat(jsonNode, eSkillDataProperty.COOLTIME);

        AddParsedList(jsonNode, eSkillDataProperty.SKILL_CONDITION);

        // CONDITION_COOLTIME is read as strings and converted here, because AddParsedList only
        // handles integer lists.
        List<string> containStringArray = JSONDataStruct.GetDataArrayString(jsonNode, eSkillDataProperty.CONDITION_COOLTIME.ToString("F"));
        for (int i = 0; i < containStringArray.Count; ++i)
        {
            float cooltime = 0.0f;
            // A value that does not parse adds 0 rather than being skipped, so indices stay
            // aligned with the source array. The value is parsed with the invariant culture, so
            // the decimal separator is a period regardless of the device settings.
            float.TryParse(containStringArray[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out cooltime);

            CONDITION_COOLTIME.Add(cooltime);
        }

        AddParsedList(jsonNode, eSkillDataProperty.SKILL_START);
        AddParsedList(jsonNode, eSkillDataProperty.SKILL_START_B);
        AddParsedList(jsonNode, eSkillDataProperty.SKILL_START_C);
        AddParsedList(jsonNode, eSkillDataProperty.CONDITION);
        AddParsedList(jsonNode, eSkillDataProperty.ADD_TERMS);

        TERMS_TYPE = JSONDataStruct.GetDataInt(jsonNode, eSkillDataProperty.TERMS_TYPE);

        TOOLTIP = JSONDataStruct.GetDataString(jsonNode, eSkillDataProperty.TOOLTIP);
        TOOLTIP_2 = JSONDataStruct.GetDataString(jsonNode, eSkillDataProperty.TOOLTIP_2);
        LEVEL_UP_TABLE = JSONDataStruct.GetDataString(jsonNode, eSkillDataProperty.LEVEL_UP_TABLE);
        CLIENT_DATA_INDEX = JSONDataStruct.GetDataInt(jsonNode, eSkillDataProperty.CLIENT_DATA_INDEX);
        SKILL_PROPERTY = JSONDataStruct.GetDataInt(jsonNode, eSkillDataProperty.SKILL_PROPERTY);
        INVOKE_TYPE = JSONDataStruct.GetDataInt(jsonNode, eSkillDataProperty.INVOKE_TYPE);
        // The raw int is cast to eSkillDataToggleType without checking that it names a defined
        // member.
        TOGGLE_TYPE = (eSkillDataToggleType)JSONDataStruct.GetDataInt(jsonNode, eSkillDataProperty.TOGGLE_TYPE);
        TOGGLE_TYPE_ICON  = JSONDataStruct.GetDataString(jsonNode, eSkillDataProperty.TOGGLE_TYPE_ICON);
        SKILL_TYPE_TOOLTIP = JSONDataStruct.GetDataString(jsonNode, eSkillDataProperty.SKILL_TYPE_TOOLTIP);
        MULTI_TARGET_INFO = JSONDataStruct.GetDataInt(jsonNode, eSkillDataProperty.MULTI_TARGET_INFO);

        AddParsedList(jsonNode, eSkillDataProperty.TARGET_GRADE);

        PASSIVE_SUSTAIN_TIME = JSONDataStruct.GetDataFloat(jsonNode, eSkillDataProperty.PASSIVE_SUSTAIN_TIME);
        TOOLTIP_NOTICE = JSONDataStruct.GetDataString(jsonNode, eSkillDataProperty.TOOLTIP_NOTICE);

        ANI_STOP_CHECK = JSONDataStruct.GetDataInt(jsonNode, eSkillDataProperty.ANI_STOP_CHECK);
        ANI_STOP_TIME = JSONDataStruct.GetDataFloat(jsonNode, eSkillDataProperty.ANI_STOP_TIME);

        PRECONDITION_UNSATISFIED_TOOLTIP = JSONDataStruct.GetDataString(jsonNode, eSkillDataProperty.PRECONDITION_UNSATISFIED_TOOLTIP);
    }
}
#endregion SkillDataStruct
