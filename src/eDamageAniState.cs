/// <summary>
/// Values of the animator's "Hit" parameter: a plain (or critical) hit, or an advantage hit.
/// </summary>
public enum eDamageAniState
{
    HIT = 1,
    ADVANTAGEHIT = 2,
}
