/*
 * Parses one shop badge entry from JSON into its type, key, UI data name, time type, and start and
 * end times. Numeric type values that the enums do not define fall back to NONE.
 */
using UnityEngine;
using SimpleJSON;

public class ShopBadgeTemplate 
{
	public eShopBadgeType Type { get; private set; } // 배지 타입
	public string Key { get; private set; }
	public string UI_Data { get; private set; }		// 표현 할UI 나누기
	public eShopBadgeTimeType TimeType { get; private set; }
	public System.DateTime StartTime { get; private set; }
	public System.DateTime EndTime { get; private set; }

	public void SetData(JSONObject jData)
	{
		// A null object sets Type to NONE and leaves every other property unchanged.
		if(jData == null)
		{
			Type = eShopBadgeType.NONE;
			return;
		}
		
		// 타입
		var type = JSONDataStruct.GetDataInt(jData, "TYPE");

		if(System.Enum.IsDefined(typeof(eShopBadgeType), type))
		{
			Type = (eShopBadgeType) type;
		}
		else
		{
			Type = eShopBadgeType.NONE;
		}

		// 키
		Key = JSONDataStruct.GetDataString(jData, "BADGE_KEY");

		// UI
		UI_Data = JSONDataStruct.GetDataString(jData, "UI_DATA_NAME");
		
		// 타입
		var timeType = JSONDataStruct.GetDataInt(jData, "TIME_TYPE");
		if(System.Enum.IsDefined(typeof(eShopBadgeTimeType), timeType))
		{
			TimeType = (eShopBadgeTimeType) timeType;
		}
		else
		{
			TimeType = eShopBadgeTimeType.NONE;
		}

		// 시간
		try
		{
			StartTime = System.DateTime.ParseExact(JSONDataStruct.GetDataString(jData, "START_TIME"), @"yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			EndTime = System.DateTime.ParseExact(JSONDataStruct.GetDataString(jData, "END_TIME"), @"yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		}
		catch
		{
			TimeType = eShopBadgeTimeType.NONE;
		}
	}
}
