/*
 * Serializable announcement content: a main section with banner strings and tabs, a notice with a
 * banner and text, and an event section that lists event images by id. Field names act as the
 * serialized keys.
 */
using System.Collections.Generic;

namespace FendeVio.Model
{
	[System.Serializable]
	public class Announcement
	{
		public AnnouncementMain announcementMain;
		public AnnouncementNotice announcementNotice;
		public AnnouncementEvent announcementEvent;
	}
	[System.Serializable]
	public class AnnouncementMain
	{
		public List<string> banners;
		public List<AnnouncementTab> tabs;
	}
	[System.Serializable]
	public class AnnouncementTab
	{
		public string id;
		public string type;
		public string param;
	}
	[System.Serializable]
	public class AnnouncementNotice
	{
		public string id;
		public string banner;
		public string text;
	}
	[System.Serializable]
	public class AnnouncementEvent
	{
		public string id;
		public string banner;
		public List<AnnouncementEventImage> events;
	}
	[System.Serializable]
	public class AnnouncementEventImage
	{
		public string id;
		public string imageId;
	}
}
