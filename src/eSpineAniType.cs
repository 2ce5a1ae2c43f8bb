/// <summary>
/// One Spine animation kind, Idle, which is also the enum's default value of 0.
/// </summary>
public enum eSpineAniType
{
    Idle
}
