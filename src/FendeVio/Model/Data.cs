/*
 * Serializable content data: announcements and a list of event layouts.
 */
using System.Collections.Generic;

namespace FendeVio.Model
{
	[System.Serializable]
	public class Data
	{
		public Announcement announcement;
		public List<EventMain> events;
	}
	[System.Serializable]
	public class EventMain
	{
		public string id;
		public string tab;
		public Desc desc;
		public List<Image> descImage;
		public List<Button> buttons;
		public List<InputField> inputFields;
		public List<Text> texts;
		/// <summary>
		/// isNew starts as true on every new EventMain unless the serialized data sets it.
		/// </summary>
		public bool isNew = true;
	}
}
