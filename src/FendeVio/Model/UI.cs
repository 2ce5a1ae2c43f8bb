/*
 * Serializable layout descriptions for UI elements. Each element inherits integer x, y, w and h
 * from Rect and adds its own id and settings. ButtonText is a Text with extra labels for the
 * disabled and completed states, and InputField holds Text entries for its placeholder and typed
 * text.
 */
namespace FendeVio.Model
{
	[System.Serializable]
	public class Rect
	{
		public int x;
		public int y;
		public int w;
		public int h;
		public Rect(){}
	}
	[System.Serializable]
	public class Desc : Rect
	{
		public string id;
		public Desc(){}
	}
	[System.Serializable]
	public class Image : Rect
	{
		public string id;
		public Image(){}
	}
	[System.Serializable]
	public class Button : Rect
	{
		public string id;
		public string actionType;
		public string color;
		public string gradient;
		public string colorDisabled;
		public string colorCompleted;
		public ButtonText text;
		public string status = "Disabled"; // Default status

		public Button(){}
	}
	[System.Serializable]
	public class ButtonText : Text
	{
		public string descDisabled;
		public string descCompleted;
		public ButtonText(){}
	}
	[System.Serializable]
	public class InputField : Rect
	{
		public string id;

		public int characterLimit;
		public Text placeholder;
		public Text text;

		/// <summary>
		/// These settings are stored as plain strings, not enum values, and keep the initial values
		/// shown here unless the data supplies others.
		/// </summary>
		public string characterValidation = "None";
		public string contentType = "Standard";
		public string inputType = "Standard";
		public string lineType = "SingleLine";

		public InputField(){}
	}
	[System.Serializable]
	public class Text : Rect
	{
		public string id;
		public int size;
		public string color;
		public string desc;
		public string outline;
		public string font;

		public bool alignByGeometry;

		/// <summary>
		/// Outline offsets start at 1 on both axes, and alignment starts at MiddleCenter.
		/// </summary>
		public int outlineX = 1;
		public int outlineY = 1;
		public string alignment = "MiddleCenter";
	}
}
