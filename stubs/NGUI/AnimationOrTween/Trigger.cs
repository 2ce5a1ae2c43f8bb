// Stands in for NGUI (AnimationOrTween.Trigger): the event that makes a UIPlayTween play.
namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick,
    }
}
