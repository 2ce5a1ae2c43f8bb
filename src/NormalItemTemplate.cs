/// <summary>
/// Adds nothing to BaseItemTemplate beyond giving plain items their own type.
/// </summary>
public class NormalItemTemplate : BaseItemTemplate
{
    public NormalItemTemplate()
    {
    }
}
