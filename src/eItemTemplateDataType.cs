/// <summary>
/// Column positions of an item template row; the position is the index, so adding a column in the
/// middle shifts all later values.
/// </summary>
public enum eItemTemplateDataType
{
    NAME = 0,		// 이름
    ICON,
    TYPE,
    SUB_TYPE,
    LV,
    RANK,
    RESOURCE_ID,	// 3D Resource ID
    ASSETBUNDLE_NAME,
    SET_ID,
    GROUP_ID, //! 아이템 그룹 아이디
    POST_TYPE,// 우편 발송 방법
    ARRAY_CLASS,
    MAX_COUNT,
    LOTTERY_ID,
    TOOLTIP,
    SELL_PRICE,
    RESOLUTION_ID,
    RESOLUTION_COUNT,
    RESOLUTION_PRICE_ID,
    RESOLUTION_PRICE_COUNT,
    EXP,
    EXP_FACTOR,
    LEVELUP_TABLE_ID,
    ENHANCE_ID,
    ENHANCE_COST,
    RANKUP_NEXT_ITEM,
    RANKUP_REQUIRE_WEALTH_ID,
    RANKUP_REQUIRE_WEALTH_COUNT,
    MASTER_EQUIP_RANKUP_REQUIRE_ITEM_ID,
    MASTER_EQUIP_RANKUP_REQUIRE_ITEM_COUNT,
    MASTER_TYPE,
    RANKUP_REQUIRE_ITEM_TYPE,
    RANKUP_REQUIRE_ITEM_RANK,
    RANKUP_REQUIRE_ITEM_COUNT,
    REINFORCE_ID,
    MAX_REINFORCE,
    REINFORCE_REQUIRE_ITEM_ID,
    SKILL_LIST,
    S_ABILITY,
    /// <summary>
    /// D fields come in four groups of min count, max count and ability, plus one overall max.
    /// </summary>
    D_ALL_MAX_COUNT,
    D_MIN_COUNT1,
    D_MAX_COUNT1,
    D_ABILITY1,
    D_MIN_COUNT2,
    D_MAX_COUNT2,
    D_ABILITY2,
    D_MIN_COUNT3,
    D_MAX_COUNT3,
    D_ABILITY3,
    D_MIN_COUNT4,
    D_MAX_COUNT4,
    D_ABILITY4,
    ITEM_INFO_ID, //! 아이템 설명표기
    SHORTCUT_DATA_ID, //이동하기 shortcutData 
    RESTRICT_CATEGORY, //사용 제한 
    RUNE_GROUP_TYPE, // 장착 그룹
    COMPOUND_NEXT_ITEM_GROUP_ID, //! 룬 조합시 다음 아이템 그룹 아이디
    COMPOUND_REQUIRE_ITEM_GROUP_ID, //! 룬 조합시 필요 그룹 아이디
    COMPOUND_REQUIRE_ITEM_COUNT, //! 룬 조합시 필요 갯수
    COMPOUND_REQUIRE_GOLD_COST, //! 룬 조합시 필요 골드량
    RANKUP_REQUIRE_ITEM_GROUP_ID, //장비 랭크업시 필요한 그룹아이디
    UNEQUIP_PRICE, //장비 착용해제시필요한 룬 숫자
    /// <summary>
    /// Sets how an item is handled once its count reaches zero.
    /// </summary>
    EMPTY_ITEM_DELETE_TYPE, //! 개수가 0이되었을 때 처리타입
    STACK_TYPE, //! 스택 타입 ( 개별 스택 or 통합 스택 )
    CONVERSION_RATIO, //! 전환 비율.
    RESOURCE_ID_LIST, //! 리소스 아이디 리스트
    REPLACE_SUB_TYPE_LIST, //! 대체 서브 타입 리스트

    //! 장비 전용
    INITIAL_ENHANCE, //! 초기 강화수치
    INITIAL_LEVEL, //! 초기 레벨.

    CATALOGUE_ID, //! 용병 장비 아이템. 도감 아이템

    BOOSTER_ID, //! 부스터 표시

    DROP_MAX_LEVEL, //! 드랍되는 최대 레벨

    BENEFIT_ID, //! 혜택

    DURATION_TYPE, //! 소지 기간 종류
    DURATION_TIME, //! 소지 기간

    LEVELUP_COST, //레벨업 골드
}
