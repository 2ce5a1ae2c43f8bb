/// <summary>
/// 로비에서 넘어왔을 때 Param을 넘기지 않는 경우 
/// "" + "없는타입숫자" 로 처리한다.
/// 이렇게 하지 않았을 때 이전에 있던 Param을 읽어와서 원하지 않는 오류 가 발생할 수 있다.
/// 단, LOBBY_PARAM_TYPE_CAMP_INDEX 타입은 수동으로 조절하는 기능이 있으므로 이 예외처리 대상에서 빠진다.
/// </summary>
public enum eLobbyStateParamType
{
    /// <summary>
    /// Passing none when leaving the lobby keeps an old param from being read again.
    /// </summary>
    NONE = 0,
    /// <summary>
    /// Camp index is left out of the none rule because it can be set by hand.
    /// </summary>
    LOBBY_PARAM_TYPE_CAMP_INDEX,
    LOBBY_PARAM_TYPE_CORPS_MANAGE,
    LOBBY_PARAM_TYPE_EQUIP_PAGE,
    LOBBY_PARAM_TYPE_SKILL_PAGE,
    LOBBY_PARAM_TYPE_MASTER_PAGE,
    LOBBY_PARAM_TYPE_ITEM_SHOP_PAGE,
    LOBBY_PARAM_TYPE_GACHA_SHOP_PAGE,
    LOBBY_PARAM_TYPE_SET_NEXTEPSOIDE,
    LOBBY_PARAM_TYPE_ERROR_STAGERESULT,
}
