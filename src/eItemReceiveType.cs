/// <summary>
/// Whether a granted item goes to the post box or straight to the player; post box is zero, the
/// default.
/// </summary>
public enum eItemReceiveType
{
    E_ITEM_RECEIVE_TYPE_POSTBOX = 0,    //! 우편함으로 보낸다.
    E_ITEM_RECEIVE_TYPE_DIRECT,         //! 직접 받는다.
}
