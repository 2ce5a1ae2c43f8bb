/// <summary>
/// Values of the "State" parameter of a social-skill chat balloon's animator: hidden, opening to
/// its shown state, and closing once its time is up.
/// </summary>
public enum eSocialSkillChatBalloonAnimation
{
    NONE = 0,
    NONE_TO_IDLE,
    NONE_TO_END,
}
