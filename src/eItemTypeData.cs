/// <summary>
/// Top level item types; the normal to essence values run 0 to 8 in order.
/// </summary>
public enum eItemTypeData
{
    E_ITEM_TYPE_NORMAL = 0,		//! 기본 아이템. 분리 불필요. 섞어도 됨
    /// <summary>
    /// The trailing notes on these members form a small table of action, item and reward.
    /// </summary>
    E_ITEM_TYPE_WEALTH = 1,		//!-- 하는 행동 ------------ 아이템 -------- 얻는 보상
    E_ITEM_TYPE_USABLE = 2,		//!사용/전환 : A,B,C
    E_ITEM_TYPE_EQUIP,		//! 장비 - 로또
    E_ITEM_TYPE_STONE,		//! 용병 강화
    E_ITEM_TYPE_SOUL,		//! 스킬 강화
    E_ITEM_TYPE_POWDER,		//! 후라이팬 강화
    E_ITEM_TYPE_EXP,		//! 장비 강화 재료
    E_ITEM_TYPE_ESSENCE,	//! 속성석

    //! 특별 타입
    E_ITEM_TYPE_NONE = 1000,	//! 타입 없음
}
