/*
 * Wraps one post template entry read from a JSON node. The constructor copies each field into the
 * base class's typed storage under its ePostTemplateDataType key, and the read-only properties
 * fetch the values back, casting the two type fields to enums. GetDestroyTicks combines the
 * alive-time fields with a start time to produce an expiry in DateTime ticks.
 */
using System;

public class PostTemplateData : BaseTemplateData<ePostTemplateDataType>
{
	public string TEMPLATE_KEY
	{
		get; private set;
	}

	public PostTemplateData(SimpleJSON.JSONNode node, string templateKey)
	{
		TEMPLATE_KEY = templateKey;

		// Each JSON key is the enum member's name, so renaming a member of ePostTemplateDataType
		// changes which key is read.
		AddInteger(ePostTemplateDataType.POST_RECEIVE_TYPE, JSONDataStruct.GetDataInt(node, ePostTemplateDataType.POST_RECEIVE_TYPE.ToString()));
		AddInteger(ePostTemplateDataType.DATA_ID_TYPE, JSONDataStruct.GetDataInt(node, ePostTemplateDataType.DATA_ID_TYPE.ToString()));
		AddString(ePostTemplateDataType.DATA_ID, JSONDataStruct.GetDataString(node, ePostTemplateDataType.DATA_ID.ToString()));
		AddInteger(ePostTemplateDataType.DATA_ID_COUNT, JSONDataStruct.GetDataInt(node, ePostTemplateDataType.DATA_ID_COUNT.ToString()));
		AddString(ePostTemplateDataType.POST_TITLE, JSONDataStruct.GetDataString(node, ePostTemplateDataType.POST_TITLE.ToString()));
		AddString(ePostTemplateDataType.POST_TOOLTIP, JSONDataStruct.GetDataString(node, ePostTemplateDataType.POST_TOOLTIP.ToString()));
		AddString(ePostTemplateDataType.POST_ICON, JSONDataStruct.GetDataString(node, ePostTemplateDataType.POST_ICON.ToString()));
		AddInteger(ePostTemplateDataType.POST_ALIVE_TIME_TYPE,JSONDataStruct.GetDataInt(node, ePostTemplateDataType.POST_ALIVE_TIME_TYPE.ToString()));
		AddInteger(ePostTemplateDataType.POST_ALIVE_TIME_YEAR, JSONDataStruct.GetDataInt(node, ePostTemplateDataType.POST_ALIVE_TIME_YEAR.ToString()));
		AddInteger(ePostTemplateDataType.POST_ALIVE_TIME_MONTH, JSONDataStruct.GetDataInt(node, ePostTemplateDataType.POST_ALIVE_TIME_MONTH.ToString()));
		AddInteger(ePostTemplateDataType.POST_ALIVE_TIME_DAY, JSONDataStruct.GetDataInt(node, ePostTemplateDataType.POST_ALIVE_TIME_DAY.ToString()));
		AddInteger(ePostTemplateDataType.POST_ALIVE_TIME_HOUR, JSONDataStruct.GetDataInt(node, ePostTemplateDataType.POST_ALIVE_TIME_HOUR.ToString()));
		AddInteger(ePostTemplateDataType.POST_ALIVE_TIME_MINUTE, JSONDataStruct.GetDataInt(node, ePostTemplateDataType.POST_ALIVE_TIME_MINUTE.ToString()));
	}

	public int POST_RECEIVE_TYPE
	{
		get { return GetInteger(ePostTemplateDataType.POST_RECEIVE_TYPE); }
	}

	public ePostDataIDType DATA_ID_TYPE
	{
		get { return (ePostDataIDType)GetInteger(ePostTemplateDataType.DATA_ID_TYPE); }
	}

	public string DATA_ID
	{
		get { return GetString(ePostTemplateDataType.DATA_ID); }
	}

	public int DATA_ID_COUNT
	{
		get { return GetInteger(ePostTemplateDataType.DATA_ID_COUNT); }
	}

	public string POST_TITLE
	{
		get { return GetString(ePostTemplateDataType.POST_TITLE); }
	}

	public string POST_TOOLTIP
	{
		get { return GetString(ePostTemplateDataType.POST_TOOLTIP); }
	}

	public string POST_ICON
	{
		get { return GetString(ePostTemplateDataType.POST_ICON); }
	}

	public ePostAliveTimeType POST_ALIVE_TIME_TYPE
	{
		get { return (ePostAliveTimeType)GetInteger(ePostTemplateDataType.POST_ALIVE_TIME_TYPE); }
	}

	public int POST_ALIVE_TIME_YEAR
	{
		get { return GetInteger(ePostTemplateDataType.POST_ALIVE_TIME_YEAR); }
	}

	public int POST_ALIVE_TIME_MONTH
	{
		get { return GetInteger(ePostTemplateDataType.POST_ALIVE_TIME_MONTH); }
	}

	public int POST_ALIVE_TIME_DAY
	{
		get { return GetInteger(ePostTemplateDataType.POST_ALIVE_TIME_DAY); }
	}

	public int POST_ALIVE_TIME_HOUR
	{
		get { return GetInteger(ePostTemplateDataType.POST_ALIVE_TIME_HOUR); }
	}

	public int POST_ALIVE_TIME_MINUTE
	{
		get { return GetInteger(ePostTemplateDataType.POST_ALIVE_TIME_MINUTE); }
	}

	/// <summary>
	/// Uses the local clock as the start time.
	/// </summary>
	public long GetDestroyTicks()
	{
		return GetDestroyTicks(DateTime.Now);
	}

	public long GetDestroyTicks(long startTicks)
	{
		// Treats the value as DateTime ticks; a value outside the DateTime range makes this
		// constructor throw ArgumentOutOfRangeException.
		DateTime tempDateTime = new DateTime(startTicks);
		return GetDestroyTicks(tempDateTime);
	}


	public long GetDestroyTicks(DateTime startTime)
	{
		// START_TIME adds DAY, HOUR and MINUTE as offsets and ignores YEAR and MONTH; for example,
		// a start of 10:00 with 1, 2 and 30 gives 12:30 on the next day. END_TIME ignores the
		// start and builds an absolute date with seconds at 0. Any other type returns 0.
		switch(POST_ALIVE_TIME_TYPE)
		{
		case ePostAliveTimeType.START_TIME:
			startTime = startTime.AddDays(POST_ALIVE_TIME_DAY);
			startTime = startTime.AddHours(POST_ALIVE_TIME_HOUR);
			startTime = startTime.AddMinutes(POST_ALIVE_TIME_MINUTE);
			break;
		case ePostAliveTimeType.END_TIME:
			// 날짜형태로 저장 되어있다.
			try
			{
				// Fields that form no valid date, such as month 13 or day 31 in a 30-day month,
				// throw here and fall to the seven-day default, which is counted from the current
				// clock rather than from startTime.
				startTime = new DateTime(POST_ALIVE_TIME_YEAR, POST_ALIVE_TIME_MONTH, POST_ALIVE_TIME_DAY, POST_ALIVE_TIME_HOUR, POST_ALIVE_TIME_MINUTE, 0);
			}
			catch (ArgumentOutOfRangeException)
			{
				// parameter가 불량이면 그냥 일주일 설정
				startTime = DateTime.Now.AddDays(7);
			}
			return startTime.Ticks;
		default:
			return 0L;
		}

		return startTime.Ticks;
	}
}
