/// <summary>
/// Shared marker values of the battle code.
/// </summary>
public enum BaseDefine
{
    /// <summary>No damage worked out (an evade, or another client works out the hit).</summary>
    VALUE_CANT_CHECK = -9999,
}
