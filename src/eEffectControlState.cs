/// <summary>
/// Values of the "State" parameter of an effect's animator: 0 is the animator's resting state,
/// SHOW plays the effect.
/// </summary>
public enum eEffectControlState
{
    NONE = 0,
    SHOW,
}
