/// <summary>Color of a DebugCustom log line (its name is the rich-text color name).</summary>
public enum DebugColor
{
	red,
	orange,
	yellow,
	lime,
	green,
	blue,
	purple,
	grey,
	black,
	aqua,
	brown,
	darkblue,
	magenta,
	silver,
}
