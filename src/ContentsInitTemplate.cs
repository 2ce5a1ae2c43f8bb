/*
 * Parses one content-reset row from JSON into the base template's typed storage and computes the
 * next reset time and the season start time from it. The constructor stores each field under its
 * ContentsInitDataType key. GetNextInitTime and GetSeasonStartTime read those values back and
 * share GetNextTime, which picks a monthly, weekly or daily schedule relative to the local clock.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class ContentsInitTemplate : BaseTemplateData<ContentsInitDataType>
{
    /// <summary>
    /// Holds STAGE_TYPE_COUNT only until the constructor overwrites it from the node's integer.
    /// </summary>
    public eStageTemplateTypeData STAGE_TYPE = eStageTemplateTypeData.STAGE_TYPE_COUNT;

    public ContentsInitTemplate(JSONNode node)
    {
        STAGE_TYPE = (eStageTemplateTypeData) JSONDataStruct.GetDataInt(node, ContentsInitDataType.STAGE_TYPE.ToString());

        List< String > tempList = new List<string>();
        JSONDataStruct.GetDataArrayString(node, ContentsInitDataType.SEASON_CYCLE.ToString(), ref tempList);
        AddListString(ContentsInitDataType.SEASON_CYCLE, tempList);

        AddString(ContentsInitDataType.CONTENTS_TERM_REWARD, JSONDataStruct.GetDataString(node, ContentsInitDataType.CONTENTS_TERM_REWARD.ToString()));
        AddInteger(ContentsInitDataType.INIT_DAY_OF_MONTH, JSONDataStruct.GetDataInt(node, ContentsInitDataType.INIT_DAY_OF_MONTH.ToString()));
        AddInteger(ContentsInitDataType.INIT_DAY_OF_WEEK, JSONDataStruct.GetDataInt(node, ContentsInitDataType.INIT_DAY_OF_WEEK.ToString()));
        AddInteger(ContentsInitDataType.WEEK_TYPE, JSONDataStruct.GetDataInt(node, ContentsInitDataType.WEEK_TYPE.ToString()));
        AddInteger(ContentsInitDataType.INIT_HOUR, JSONDataStruct.GetDataInt(node, ContentsInitDataType.INIT_HOUR.ToString()));
        AddInteger(ContentsInitDataType.INIT_MIN, JSONDataStruct.GetDataInt(node, ContentsInitDataType.INIT_MIN.ToString()));

        AddInteger(ContentsInitDataType.SEASON_START_TYPE, JSONDataStruct.GetDataInt(node, ContentsInitDataType.SEASON_START_TYPE.ToString()));
        AddInteger(ContentsInitDataType.SEASON_START_MONTH, JSONDataStruct.GetDataInt(node, ContentsInitDataType.SEASON_START_MONTH.ToString()));
        AddInteger(ContentsInitDataType.SEASON_START_DAY_OF_WEEK, JSONDataStruct.GetDataInt(node, ContentsInitDataType.SEASON_START_DAY_OF_WEEK.ToString()));
        AddInteger(ContentsInitDataType.SEASON_START_HOUR, JSONDataStruct.GetDataInt(node, ContentsInitDataType.SEASON_START_HOUR.ToString()));
        AddInteger(ContentsInitDataType.SEASON_START_MIN, JSONDataStruct.GetDataInt(node, ContentsInitDataType.SEASON_START_MIN.ToString()));

    }

    public ContentsSeasonStartType GetSeasonStartType()
    {
        return (ContentsSeasonStartType)GetInteger(ContentsInitDataType.SEASON_START_TYPE);
    }

    public DateTime GetNextInitTime()
    {
        int nDayOfMonth = GetInteger(ContentsInitDataType.INIT_DAY_OF_MONTH);
        int nDayOfWeek = GetInteger(ContentsInitDataType.INIT_DAY_OF_WEEK);
        int nHour = GetInteger(ContentsInitDataType.INIT_HOUR);
        int nMin = GetInteger(ContentsInitDataType.INIT_MIN);

        return GetNextTime(nDayOfMonth, nDayOfWeek, nHour, nMin);
    }

    public DateTime? GetSeasonStartTime()
    {
        // Start types other than the two handled here return null.
        switch (GetSeasonStartType())
        {
            case ContentsSeasonStartType.START_IMMEDIATE:
                {
                    // START_IMMEDIATE starts the season at the next regular reset.
                    return GetNextInitTime();
                }
            case ContentsSeasonStartType.USE_SEASON_START_TIME:
                {
                    int nMonth = GetInteger(ContentsInitDataType.SEASON_START_MONTH);
                    int nDayOfWeek = GetInteger(ContentsInitDataType.SEASON_START_DAY_OF_WEEK);
                    int nHour = GetInteger(ContentsInitDataType.SEASON_START_HOUR);
                    int nMin = GetInteger(ContentsInitDataType.SEASON_START_MIN);

                    return GetNextTime(nMonth, nDayOfWeek, nHour, nMin);
                }
        }

        return null;
    }

    private DateTime GetNextTime(int dayOfMonth, int dayOfWeek, int hour, int minute)
    {
        DateTime nextMonth;
        // Monthly mode: a nonzero day of month is used in the current month, and if that moment
        // has passed it moves one month later. Example: on the 20th, day 15 gives the 15th of next
        // month. A day that the current month lacks makes the DateTime constructor throw.
        if (dayOfMonth != 0)
        {
            nextMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, dayOfMonth, hour, minute, 0);
            if (DateTime.Now > nextMonth)
            {
                nextMonth = nextMonth.AddMonths(1);
            }
        }
        else if (dayOfWeek != -1)
        {
            // Weekly mode, used when dayOfWeek is not -1: shifts today to that weekday within the
            // current Sunday-based week. Example: on Wednesday (3) with dayOfWeek 1, AddDays(-2)
            // gives this Monday, which has passed, so EVERY_WEEK adds 7 days and EVERY_OTHER_WEEK
            // adds 14.
            nextMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, minute, 0);
            nextMonth = nextMonth.AddDays(dayOfWeek - (int)nextMonth.DayOfWeek);
            if (DateTime.Now > nextMonth)
            {
                // WEEK_TYPE is read from this template for both the reset time and the season
                // time. Any other week type leaves a time that has passed unchanged.
                ContentsInitWeekType nWeekType = (ContentsInitWeekType)GetInteger(ContentsInitDataType.WEEK_TYPE);
                switch (nWeekType)
                {
                    case ContentsInitWeekType.EVERY_WEEK:
                        {
                            nextMonth = nextMonth.AddDays(7);
                        }
                        break;
                    case ContentsInitWeekType.EVERY_OTHER_WEEK:
                        {
                            nextMonth = nextMonth.AddDays(7 + 7);
                        }
                        break;
                }
            }
        }
        else
        {
            // Daily mode: today at the given time, or tomorrow once that time has passed.
            nextMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, minute, 0);
            if (DateTime.Now > nextMonth)
            {
                nextMonth = nextMonth.AddDays(1);
            }
        }

        return nextMonth;
    }

    public string[] GetSeasonCycle()
    {
        // Returns a new array copied from the stored list.
        return GetListString(ContentsInitDataType.SEASON_CYCLE).ToArray();
    }
}
