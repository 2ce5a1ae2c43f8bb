/// <summary>
/// Three log kinds valued 1 to 3; zero, the default, matches no member.
/// </summary>
public enum eStoryLogType
{
	StoryStart = 1,
	StoryEnd,
	Revival
}
