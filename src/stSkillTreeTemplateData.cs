using UnityEngine;

//스킬 트리 각 레벨별 요구값 저장 클래스
public struct stSkillTreeTemplateData
{
    public int LEVEL;
    public int REQUIRE_NEXT_SKILL_POINT;
    public int CON_PARENT_TREE_DATA_LEVEL;
    public int[] ARR_REQUIRE_CONDITION;
    public int[] ARR_REQUIRE_NEXT_ITEM_ID;
    public int[] ARR_REQUIRE_NEXT_ITEM_COUNT;
}
