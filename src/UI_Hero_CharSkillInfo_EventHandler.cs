using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 영웅 액티브 / 패시브 정보 정보 담는 이벤트 핸들러
/// </summary>
public class UI_Hero_CharSkillInfo_EventHandler : UI_Hero_BasePage_EventHandler
{
    [SerializeField]
    private UISprite m_Equipment_Skill_1_Sprite = null;
    [SerializeField]
    private UISprite m_Equipment_Skill_2_Sprite = null;
    [SerializeField]
    private UISprite m_HavanaSkill_Sprite = null;
    [SerializeField]
    private UISprite[] m_arrTagSkill_Sprite = null;

    System.Nullable<SkillDataSet> m_LanlefenSkillData;
    CharacterSkillData m_skillData = null;//영웅의 스킬 관련정보
    List<SkillDataSet> m_listReserveSkill = new List<SkillDataSet>();//가질 수 있는 스킬
    //UI 초기화
    private void _Init()
    {
        //장비 스킬SpriteName
        if (m_Equipment_Skill_1_Sprite != null) m_Equipment_Skill_1_Sprite.spriteName = string.Empty;
        if (m_Equipment_Skill_2_Sprite != null) m_Equipment_Skill_2_Sprite.spriteName = string.Empty;
        //하바나 스킬SpriteName
        if (m_HavanaSkill_Sprite != null) m_HavanaSkill_Sprite.spriteName = string.Empty;
        //Tag발동 스킬 수에 따른 Sprite 갱신 초기화
        if (m_arrTagSkill_Sprite != null)
        {
            for (int i = 0; i < m_arrTagSkill_Sprite.Length; i++)
            {
                // Elements are not null-checked here, so an empty slot in the tag sprite array
                // throws, unlike the final loop below.
                m_arrTagSkill_Sprite[i].gameObject.SetActive(false);
            };
        }
    }
    //UI 갱신
    public override void Refresh()
    {
        // Clears all icons first so a hero with no data or no skill table shows nothing instead of
        // the previous hero's icons.
        _Init();

        if (INSTANCE_DATA == null)
            return;

        //아이템 스킬 가져오기
        List<ItemInstanceInfo> equippedItemInstanceList = INSTANCE_DATA.ListItemInfo;   //영웅이 장착한 아이템 리스트
        List<stItemSkillData> listDataArmEquip = new List<stItemSkillData>();    //영웅의 장착한 장비 스킬 리스트

        // Collects every skill from every equipped item; each one's ID is looked up below.
        for (int i = 0; i < equippedItemInstanceList.Count; i++)
        {
            //ItemInstance가 스킬 갖고있는지 확인
            if (equippedItemInstanceList[i].HasSkill())
            {
                //아이템 스킬의 갯수
                for (int skillCount = 0; skillCount < equippedItemInstanceList[i].GetSkillCount(); skillCount++)
                {
                    stItemSkillData tmpItemSkillData = new stItemSkillData();
                    //아이템 스킬을 가져왔을 경우
                    if (equippedItemInstanceList[i].GetSkill(skillCount, ref tmpItemSkillData))
                    {
                        listDataArmEquip.Add(tmpItemSkillData);
                    }
                }
            }
        }

        //영웅 스킬 정보 가져오기
        string characterSkillName = INSTANCE_DATA.CharacterTemplate.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        m_skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(characterSkillName);

        if (m_skillData == null)
            return;

        List<string> listStrMakeTagSkillID = m_skillData.GetListString(eCharacterSkillProperty.SPECIAL_ATTACK_OPTION);  //태그스킬 리스트
        int nLanlefenSkillID = m_skillData.GetInteger(eCharacterSkillProperty.LANLEFEN_SKILL);    //하바나 스킬

        //장착 가능한 스킬 리스트 만들기(영웅스킬이 들어감)
        m_listReserveSkill.Clear(); //초기화
        // Adds one data set per equipment skill, each looked up by the item skill's ID; with
        // three skills found only the first two icons are shown.
        for (int i = 0; i < listDataArmEquip.Count; i++)
        {
            SkillDataSet tmpSkillDataSet;
            if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(System.Convert.ToInt32(listDataArmEquip[i].SKILL_ID), out tmpSkillDataSet))
                m_listReserveSkill.Add(tmpSkillDataSet);
        }

        // Reset so a failed lookup leaves no icon from the previous refresh.
        m_LanlefenSkillData = null;
        SkillDataSet tmpLanlefenSkillDataSet;
        if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nLanlefenSkillID, out tmpLanlefenSkillDataSet))
            m_LanlefenSkillData = tmpLanlefenSkillDataSet;

        
        //장비스킬 SpriteName 대입
        if (m_Equipment_Skill_1_Sprite != null && m_listReserveSkill.Count >= 1)
            m_Equipment_Skill_1_Sprite.spriteName = m_listReserveSkill[0].ICON;
        else if(m_Equipment_Skill_1_Sprite != null)
            m_Equipment_Skill_1_Sprite.spriteName = null;

        if (m_Equipment_Skill_2_Sprite != null && m_listReserveSkill.Count >= 2)
            m_Equipment_Skill_2_Sprite.spriteName = m_listReserveSkill[1].ICON;
        else if (m_Equipment_Skill_2_Sprite != null)
            m_Equipment_Skill_2_Sprite.spriteName = null;

        //하바나 SpriteName 대입
        if (m_HavanaSkill_Sprite != null && m_LanlefenSkillData != null)
            m_HavanaSkill_Sprite.spriteName = m_LanlefenSkillData.Value.ICON;
        else if (m_HavanaSkill_Sprite != null)
            m_HavanaSkill_Sprite.spriteName = null;


        //Tag스킬 SpriteName 대입
        int nIconIndex = 0; //아이콘 카운팅 변수

        // Tag skill IDs are stored as strings and parsed with Convert.ToInt32, which throws on
        // non-numeric text.
        for (int i = 0; i < listStrMakeTagSkillID.Count; i++)
        {
            //tag스킬 데이터 가져오기
            SkillInstance tmpSkillInstance = BaseManager<SkillManager>.Instance.MakeInstanceSkill(System.Convert.ToInt32(listStrMakeTagSkillID[i]));

            if (tmpSkillInstance == null)
                continue;

            // Only skills whose conditions currently hold take a slot, so icons are packed left
            // with no gaps.
            bool isActivateCondition = IsConditionTagSkill(tmpSkillInstance);

            //발동조건이 true일 경우 -> 스킬아이콘 대입
            if (isActivateCondition)
            {
                //Sprite 근거로 활성화
                m_arrTagSkill_Sprite[nIconIndex].gameObject.SetActive(true);
                //SpriteName 대입
                if (tmpSkillInstance.DataSet != null)
                    m_arrTagSkill_Sprite[nIconIndex].spriteName = tmpSkillInstance.DataSet.Value.ICON;
                //다음 Sprite로 넘기기
                nIconIndex += 1;
                //Sprite 탐색완료 시 종료
                if (nIconIndex >= m_arrTagSkill_Sprite.Length)
                    break;
            }
        }

        //루프 탈출 시, 남은 Sprite 처리(isActivate가 false인 경우)
        for (int i = nIconIndex; i < m_arrTagSkill_Sprite.Length; i++)
        {
            // Hides slots left unused after packing, for example 3 slots and 1 qualifying skill
            // hides slots 1 and 2.
            if (m_arrTagSkill_Sprite[i] != null)
                m_arrTagSkill_Sprite[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Tag스킬 발동조건 여부 확인 함수(발동조건이 person일 경우 true)
    /// </summary>
    /// <param name="skillInstance"> 스킬 InstanceData </param>
    /// <returns> 발동조건이 테이머일 경우 true </returns>
    public bool IsConditionTagSkill(SkillInstance skillInstance)
    {
        //엔진에서 null 처리를 잘 못해줌. 100%확인할 수 있을 때까지 염두해야 함.
        if (skillInstance == null)
            return false;

        // These lists are reused across every node and array element, so each fill relies on
        // GetDataArrayString replacing the contents.
        List<string> listStrUserCondition = new List<string>();
        List<string> listStrTypeCondition = new List<string>();

        //발동조건(만족한 횟수) 검사
        int nCountMatchCondition = 0;

        // All condition nodes must pass; any failing entry returns false at once, and a skill with
        // no nodes passes.
        for (int i = 0; i < skillInstance.ListConditionNode.Count; i++)
        {
            SkillInstance.stConditionNodeData tmpConditionNodeData = skillInstance.ListConditionNode[i];
            SimpleJSON.JSONArray jsonArray = tmpConditionNodeData.nodeData as SimpleJSON.JSONArray;

            //tmpConditionNodeData.nodeData가 null -> 발동조건이 없는 Node
            //  -> 하지만 항상 발동 조건을 가질 것이라 판단하여 nCountMatchCondition증가
            if (jsonArray == null)
            {
                // A node whose data is not a JSON array counts as matched.
                nCountMatchCondition += 1;
                continue;
            }

            SimpleJSON.JSONNode data = null;
            for (int j = 0; j < jsonArray.Count; j++)
            {
                data = jsonArray[j];

                JSONDataStruct.GetDataArrayString(data, SkillBase.GetString(eSkillConditionProperty.USER_CONDITION), ref listStrUserCondition);
                JSONDataStruct.GetDataArrayString(data, SkillBase.GetString(eSkillConditionProperty.TYPE), ref listStrTypeCondition);

                //* type : 2의 경우 장비조건이 아닌 캐릭터 조건
                for (int k = 0; k < listStrTypeCondition.Count; k++)
                {
                    //* 타입(type) 20 -> 테이머, 21 -> 몬스터
                    if (System.Convert.ToInt32(listStrTypeCondition[k]) != 20)
                    {
                        // Any condition type other than 20 rejects the skill.
                        return false;
                    }
                    //타입 20(테이머)만 대상으로
                    else
                    {
                        // Reads the user condition at the same index as its type, so both lists
                        // must be the same length or this indexes out of range.
                        int id = System.Convert.ToInt32(listStrUserCondition[k]);

                        bool isSatisfy = BaseManager<ConditionManager>.Instance.CheckCondition(id);
                        if (isSatisfy)
                            continue;
                        else
                            return false;
                    }
                }
            }
        }
            // nCountMatchCondition is never read; the result depends only on the early returns.
            return true;
    }
}
