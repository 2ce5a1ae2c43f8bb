/// <summary>
/// Modes for merging package entries: normal keeps each entry apart, the others add counts when
/// item or group ids match.
/// </summary>
public enum eItemPackageMode
{
    E_ITEM_PACKAGE_MODE_NORMAL = 0,		///일반 모드
    E_ITEM_PACKAGE_MODE_SAME_CHECK,		///아이템 아이디가 같으면 수량추가 모드
    E_ITEM_PACKAGE_MODE_GROUP_SAME_CHECK,	///아이템 그룹 아이디가 같으면 수량 추가 모드 1
    E_ITEM_PACKAGE_MODE_GROUP_SAME_CHECK_2,	///아이템 그룹 아이디가 같으면 수량 추가 모드 2
    E_ITEM_PACKAGE_MODE_GROUP_SAME_CHECK_3,	///아이템 그룹 아이디가 같으면 수량 추가 모드 3
    E_ITEM_PACKAGE_MODE_GROUP_SAME_CHECK_4,	///아이템 그룹 아이디가 같으면 수량 추가 모드 4
    E_ITEM_PACKAGE_MODE_GROUP_SAME_CHECK_5,	///아이템 그룹 아이디가 같으면 수량 추가 모드 5
    /// <summary>
    /// Marks the end of the group modes; a range check against it must be updated when a group mode
    /// is added.
    /// </summary>
    E_ITEM_PACKAGE_MODE_GROUP_SAME_CHECK_END,
    E_ITEM_PACKAGE_MODE_MAX_2,		///up to 2 picks per group id (the next value 3, ...)
}
