/// <summary>
/// E_SOCIAL_TYPE_NORMAL = 0 and E_SOCIAL_TYPE_ACTION = 1, with E_SOCIAL_TYPE_REST set apart at 99.
/// </summary>
public enum eSocialType
{
    E_SOCIAL_TYPE_NORMAL,
    E_SOCIAL_TYPE_ACTION,
    E_SOCIAL_TYPE_REST = 99
}
