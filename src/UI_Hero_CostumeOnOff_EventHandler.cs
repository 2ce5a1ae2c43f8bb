using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Passes one costume sub type to every loaded model of the selected hero so each one rebuilds its
/// costume parts.
/// </summary>
public class UI_Hero_CostumeOnOff_EventHandler : CacheObject
{
    // ===VARIABLE ZONE START=====================================
    [UnityEngine.SerializeField]
    private List<UI_HeroCostumeOnOffButton> m_listCostumeOnOffButton = null;

    // 캐싱용 변수
    private CharacterInstanceData m_SelectMainCharacter = null;
    // ===VARIABLE ZONE END=======================================
    // ===FUNCTION ZONE START=====================================

    // 캐릭터 경우를 따지자
    // A. 공지용으로 인한 캐릭터 외형 바꿔주기용 => 함수 입력에 의한 캐릭터 정보가 필요하다.
    // B. 실제 유저가 가진 외형 => 장착 스로트 번호로 캐릭터 정보를 얻는다.

    // 함수 입력에 캐릭터 정보를 넣은 경우는 함수 입력으로 처리하도록 하게 했습니다.
    // 캐릭터 정보를 넣지 않은 경우는 스로트 번호로 캐릭터 데이터를 찾아보도록 했습니다
    public CharacterInstanceData CHARACTER_INSTANCE_DATA
    {
        get
        {
            // Caches the hero of the currently selected tree index on first read; a value set from
            // outside, such as a preview hero, takes precedence until it is set back to null.
            if (m_SelectMainCharacter == null)
            {
                int charPropertyTreeIdx = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
                m_SelectMainCharacter = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(charPropertyTreeIdx);
            }

            return m_SelectMainCharacter;
        }
        set
        {
            m_SelectMainCharacter = value;
        }
    }

    void OnEnable()
    {
        if (m_listCostumeOnOffButton != null)
        {
            for (int i = 0; i < m_listCostumeOnOffButton.Count; ++i)
            {
                if (m_listCostumeOnOffButton[i] == null)
                    continue;

                // 부모 설정
                m_listCostumeOnOffButton[i].PARENT = this;
            }
        }
    }

    // 파라미터 인자 필요해서 받아오는 처리 추가
    public void ChangeCostumeOnOff(eItemSubTypeData itemSubType)
    {
        // Returns unless a hero was set or the getter has already run once, because it tests the
        // field and not the property.
        if (m_SelectMainCharacter == null)
        {
            return;
        }

        HaObject[] classHaObject = BaseManager<HaObjectManager>.Instance.GetObject(CHARACTER_INSTANCE_DATA);

        if (classHaObject != null)
        {
            for (int i = 0; i < classHaObject.Length; ++i)
            {
                HaObject pCharacter = classHaObject[i];

                if (pCharacter == null)
                {
                    continue;
                }

                // 코스튬 On Off 버튼들 초기화시 파라미터 넘겨줘야되네.
                stGetCustomData param;
                param = new stGetCustomData();
                param.Temp_Object1 = itemSubType;

                // Sent separately to each model returned for the hero, so every instance of the
                // same character refreshes together.
                BaseObject.ThrowObject(pCharacter, eThrowEventType.E_THROW_EVENT_TYPE_REFRESH_COSTUME_PARTS, param);
            }
        }
    }

    // ===FUNCTION ZONE END=======================================
}
