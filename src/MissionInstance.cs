/// <summary>
/// Keeps a player's missions in lists grouped by mission category and runs the daily, weekly and
/// monthly cycles that refill them. MakeMission records the start of the current period in ticks,
/// passes the old missions' UUIDs to the base deletion list, and refills the list from the
/// category's static templates and shuffled dynamic templates. AllCheck and MissionTimeValidCheck
/// call MakeMission when TimeValidCheck finds a stamp missing or expired. Game events come in
/// through the Apply* wrappers, each of which builds one stMissionApplyData and hands it to every
/// non-null stored mission. The period stamps and max-clear flags are saved through ToDictionary
/// and restored through Parse; the mission lists are not part of that data.
/// </summary>
[System.Serializable]
public class MissionInstance : BaseInstanceManager
{
    [UnityEngine.SerializeField]
    private long m_lDailyDate;
    [UnityEngine.SerializeField]
    private long m_lWeekDate;
    [UnityEngine.SerializeField]
    private long m_lMonthDate;
    [UnityEngine.SerializeField]
    private bool m_bMaxClearDaily;
    [UnityEngine.SerializeField]
    private bool m_bMaxClearWeek;
    [UnityEngine.SerializeField]
    private bool m_bMaxClearMonth;
    /// <summary>
    /// Missions grouped by category. The key is the eMissionInfoType name from ToString("F"), so
    /// every lookup must format the enum the same way. GetMissionList adds an empty list for a
    /// missing key, and ClearData sets the whole field to null.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<global::MissionInstanceData>> m_dicMission = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<global::MissionInstanceData>>();
    /// <summary>
    /// Scratch list reused by GetCurrentCompleteMissionList. Every call clears and refills it, so a
    /// reference a caller keeps changes on the next call.
    /// </summary>
    private System.Collections.Generic.List<global::MissionInstanceData> TempCompleteList = new System.Collections.Generic.List<global::MissionInstanceData>();
    public MissionInstance()
    {
    }
    /// <summary>
    /// Identifies this manager to the base class as the mission manager.
    /// </summary>
    public override global::eInstanceManagerType MANAGER_TYPE
    {
        get
        {
            return eInstanceManagerType.MISSION;
        }
    }
    /// <summary>
    /// The tick stamps and flags are exposed as plain properties without checks. Parse and
    /// ToDictionary go through these properties.
    /// </summary>
    public long DAILY_DATE
    {
        get
        {
            return this.m_lDailyDate;
        }
        set
        {
            this.m_lDailyDate = value;
        }
    }
    public long WEEK_DATE
    {
        get
        {
            return this.m_lWeekDate;
        }
        set
        {
            this.m_lWeekDate = value;
        }
    }
    public long MONTH_DATE
    {
        get
        {
            return this.m_lMonthDate;
        }
        set
        {
            this.m_lMonthDate = value;
        }
    }
    /// <summary>
    /// The three flag properties read the same fields that IsCurrentComplateMaxClear and
    /// IsMaxClearRewardCompalte switch on.
    /// </summary>
    public bool MAX_CLEAR_DAILY
    {
        get
        {
            return this.m_bMaxClearDaily;
        }
        set
        {
            this.m_bMaxClearDaily = value;
        }
    }
    public bool MAX_CLEAR_WEEK
    {
        get
        {
            return this.m_bMaxClearWeek;
        }
        set
        {
            this.m_bMaxClearWeek = value;
        }
    }
    public bool MAX_CLEAR_MONTH
    {
        get
        {
            return this.m_bMaxClearMonth;
        }
        set
        {
            this.m_bMaxClearMonth = value;
        }
    }
    /// <summary>
    /// Calls ClearData on every mission, empties each list and then the dictionary, and finally
    /// sets the dictionary to null. After this, GetMissionList returns null. A second call does
    /// nothing because of the null check.
    /// </summary>
    public override void ClearData()
    {
        if (this.m_dicMission != null) {
            for (System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<global::MissionInstanceData>>.Enumerator enumerator = this.m_dicMission.GetEnumerator(); enumerator.MoveNext(); ) {
                System.Collections.Generic.List<global::MissionInstanceData> list = enumerator.Current.Value;
                if (list == null)
                    continue;
                // Each mission gets its own ClearData before its list is emptied, so per-mission
                // cleanup runs while the references are still held.
                for (int i = 0; i < list.Count; i++) {
                    list[i].ClearData();
                }
                list.Clear();
            }
            this.m_dicMission.Clear();
            this.m_dicMission = null;
        }
    }
    /// <summary>
    /// Appends a mission to the list for its INFO_TYPE, creating that list on first use. A null
    /// argument is ignored. Nothing here stops the same instance or UUID from being added twice.
    /// </summary>
    public void AddData(global::MissionInstanceData instanceData)
    {
        if (instanceData == null)
            return;
        System.Collections.Generic.List<global::MissionInstanceData> list = null;
        // INFO_TYPE is cast to eMissionInfoType and formatted by name so the key matches the keys
        // GetMissionList uses. A value with no named member formats as its number and gets a key
        // of its own.
        if (this.m_dicMission.TryGetValue(((eMissionInfoType)instanceData.INFO_TYPE).ToString("F"), out list) == false) {
            list = new System.Collections.Generic.List<global::MissionInstanceData>();
            this.m_dicMission.Add(((eMissionInfoType)instanceData.INFO_TYPE).ToString("F"), list);
        }
        list.Add(instanceData);
        this.m_dicMission[((eMissionInfoType)instanceData.INFO_TYPE).ToString("F")] = list;
    }
    /// <summary>
    /// Returns true only when the category key exists and its list holds at least one entry, null
    /// entries included. Unlike GetMissionList, it does not create a missing key.
    /// </summary>
    public bool HasMission(eMissionInfoType missionInfo)
    {
        if (this.m_dicMission.ContainsKey(missionInfo.ToString("F")) == false)
            return false;
        if (this.m_dicMission[missionInfo.ToString("F")] != null && this.m_dicMission[missionInfo.ToString("F")].Count > 0)
            return true;
        return false;
    }
    /// <summary>
    /// Finds the stage-reward mission whose template STAGE_DATA matches both grade and episode,
    /// returning the first match in list order. Grade 0 with episode 0 returns null at once.
    /// Missions whose template cannot be resolved are skipped.
    /// </summary>
    public global::MissionInstanceData GetStageRewardData(int grade, int episode)
    {
        if (grade == 0 && episode == 0)
            return null;
        // Going through GetMissionList creates an empty stage-reward entry if the key was missing,
        // so this lookup can itself change m_dicMission.
        System.Collections.Generic.List<global::MissionInstanceData> list = this.GetMissionList(eMissionInfoType.E_MISSION_INFO_TYPE_STAGE_REWARD);
        if (list == null)
            return null;
        foreach (global::MissionInstanceData data in list) {
            global::MissionTemplateData templateData = data.GetMissionTemplateData();
            if (templateData == null)
                continue;
            if (templateData.STAGE_DATA.m_nConGrade == grade) {
                if (templateData.STAGE_DATA.m_nConEpisode == episode) {
                    return data;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the live stored list, not a copy, so a caller that adds to it changes the stored
    /// missions directly, as CreateMission and MakeMission do. A missing key gets a new empty list
    /// stored under it. The only null result comes after ClearData has set the dictionary to null.
    /// </summary>
    public System.Collections.Generic.List<global::MissionInstanceData> GetMissionList(eMissionInfoType infoType)
    {
        if (this.m_dicMission == null)
            return null;
        System.Collections.Generic.List<global::MissionInstanceData> list = null;
        if (this.m_dicMission.TryGetValue(infoType.ToString("F"), out list) == false) {
            list = new System.Collections.Generic.List<global::MissionInstanceData>();
            this.m_dicMission.Add(infoType.ToString("F"), list);
        }
        return list;
    }
    /// <summary>
    /// Collects the missions in a category that are not marked COMPLETE == 1 but whose
    /// IsCurrentComplete reports true. Returns null for an empty category and otherwise
    /// TempCompleteList, which may be empty. Example: missions with COMPLETE 1, COMPLETE 0 with
    /// IsCurrentComplete true, and COMPLETE 0 with it false give a one-element list.
    /// </summary>
    public System.Collections.Generic.List<global::MissionInstanceData> GetCurrentCompleteMissionList(eMissionInfoType infoType)
    {
        System.Collections.Generic.List<global::MissionInstanceData> list = this.GetMissionList(infoType);
        if (this.TempCompleteList == null) {
            this.TempCompleteList = new System.Collections.Generic.List<global::MissionInstanceData>();
        }
        // The scratch list is cleared before the empty-category return, so a result a caller still
        // holds is emptied even when this call returns null.
        this.TempCompleteList.Clear();
        if (list == null || list.Count == 0)
            return null;
        for (int i = 0; i < list.Count; i++) {
            if (list[i] == null)
                continue;
            if (list[i].COMPLETE == 1)
                continue;
            if (list[i].IsCurrentComplete()) {
                this.TempCompleteList.Add(list[i]);
            }
        }
        return this.TempCompleteList;
    }
    /// <summary>
    /// Returns true only for the daily, weekly or monthly category, only while that category's
    /// max-clear flag is false, and only when every open mission not yet at COMPLETE == 1 reports
    /// IsCurrentComplete. Missions whose level data cannot be read, or whose open condition fails,
    /// are left out of the check. An empty list also gives true, and every other category gives
    /// false.
    /// </summary>
    public bool IsCurrentComplateMaxClear(eMissionInfoType infoType)
    {
        bool bClear = false;
        switch (infoType) {
            case eMissionInfoType.E_MISSION_INFO_TYPE_DAILY:
                bClear = this.MAX_CLEAR_DAILY;
                break;
            case eMissionInfoType.E_MISSION_INFO_TYPE_WEEK:
                bClear = this.MAX_CLEAR_WEEK;
                break;
            case eMissionInfoType.E_MISSION_INFO_TYPE_MONTH:
                bClear = this.MAX_CLEAR_MONTH;
                break;
            default:
                return false;
        }
        // A category whose max-clear flag is already set never qualifies again here.
        if (bClear == true)
            return false;
        System.Collections.Generic.List<global::MissionInstanceData> list = this.GetMissionList(infoType);
        if (list == null)
            return false;
        for (int i = 0; i < list.Count; i++) {
            stMissionData masterData = global::stMissionData.Empty;
            // GetMissionData fills masterData for the mission's current LEVEL. When it fails, the
            // mission is skipped rather than counted as unfinished.
            if (list[i].MISSION_DATA.GetMissionData(list[i].LEVEL, ref masterData) == false)
                continue;
            // An open condition of 0 means no condition. Otherwise ConditionManager decides
            // whether the mission is open, and a closed mission does not block the result.
            if (masterData.m_nOpenCondition != 0 && BaseManager<ConditionManager>.Instance.CheckCondition(masterData.m_nOpenCondition, null, 0, null) == false)
                continue;
            if (list[i] == null || list[i].COMPLETE == 1)
                continue;
            // One open, unfinished mission is enough to return false. Example: with three missions
            // where one is COMPLETE 1, one is currently complete and one is not, the third makes
            // the method return false.
            if (list[i].IsCurrentComplete() == false) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Reports the stored max-clear flag for the daily, weekly or monthly category; every other
    /// category gives false.
    /// </summary>
    public bool IsMaxClearRewardCompalte(eMissionInfoType infoType)
    {
        switch (infoType) {
            case eMissionInfoType.E_MISSION_INFO_TYPE_DAILY:
                return this.MAX_CLEAR_DAILY;
            case eMissionInfoType.E_MISSION_INFO_TYPE_WEEK:
                return this.MAX_CLEAR_WEEK;
            case eMissionInfoType.E_MISSION_INFO_TYPE_MONTH:
                return this.MAX_CLEAR_MONTH;
            default:
                return false;
        }
    }
    /// <summary>
    /// Returns true when the category has no missions or no entry with COMPLETE == 0. Null entries
    /// are skipped, and any COMPLETE value other than 0 counts as complete here.
    /// </summary>
    public bool IsNullOrAllComplete(eMissionInfoType infoType)
    {
        System.Collections.Generic.List<global::MissionInstanceData> list = this.GetMissionList(infoType);
        if (list == null || list.Count == 0)
            return true;
        foreach (global::MissionInstanceData data in list) {
            if (data == null)
                continue;
            if (data.COMPLETE == 0) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Linear search over every category list for the first mission with this UUID, returning null
    /// when none matches. The cost grows with the total number of missions. If UUIDs repeat, which
    /// one is found depends on the dictionary's enumeration order.
    /// </summary>
    public global::MissionInstanceData GetMission(string strUUID)
    {
        for (System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<global::MissionInstanceData>>.Enumerator enumerator = this.m_dicMission.GetEnumerator(); enumerator.MoveNext(); ) {
            System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<global::MissionInstanceData>> value = enumerator.Current;
            if (value.Value == null)
                continue;
            for (int i = 0; i < value.Value.Count; i++) {
                global::MissionInstanceData data = value.Value[i];
                if (data == null)
                    continue;
                if (data.UUID == strUUID) {
                    return data;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Same search as GetMission, but on MISSION_DATA_ID. A template id used in several categories
    /// returns whichever list the enumeration reaches first.
    /// </summary>
    public global::MissionInstanceData GetMissionByDataId(string strDataID)
    {
        for (System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<global::MissionInstanceData>>.Enumerator enumerator = this.m_dicMission.GetEnumerator(); enumerator.MoveNext(); ) {
            System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<global::MissionInstanceData>> value = enumerator.Current;
            if (value.Value == null)
                continue;
            for (int i = 0; i < value.Value.Count; i++) {
                global::MissionInstanceData data = value.Value[i];
                if (data == null)
                    continue;
                if (data.MISSION_DATA_ID == strDataID) {
                    return data;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Builds a new list of every non-null mission, across all categories, whose MODIFIER flag is
    /// set. With bModifierCheck false it returns all non-null missions. The list belongs to the
    /// caller and is not shared.
    /// </summary>
    public System.Collections.Generic.List<global::MissionInstanceData> GetModifierMission(bool bModifierCheck = true)
    {
        System.Collections.Generic.List<global::MissionInstanceData> list = new System.Collections.Generic.List<global::MissionInstanceData>();
        for (System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<global::MissionInstanceData>>.Enumerator enumerator = this.m_dicMission.GetEnumerator(); enumerator.MoveNext(); ) {
            System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<global::MissionInstanceData>> value = enumerator.Current;
            if (value.Value == null)
                continue;
            for (int i = 0; i < value.Value.Count; i++) {
                global::MissionInstanceData data = value.Value[i];
                if (data == null)
                    continue;
                if (bModifierCheck == true && data.MODIFIER == false)
                    continue;
                list.Add(data);
            }
        }
        return list;
    }
    /// <summary>
    /// Clears MODIFIER on every mission. After this, GetModifierMission with the default check
    /// returns an empty list until a flag is set again, as CreateMissionInfo does for each mission
    /// it creates.
    /// </summary>
    public void CompleteModifierMission()
    {
        for (System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<global::MissionInstanceData>>.Enumerator enumerator = this.m_dicMission.GetEnumerator(); enumerator.MoveNext(); ) {
            System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<global::MissionInstanceData>> value = enumerator.Current;
            if (value.Value == null)
                continue;
            for (int i = 0; i < value.Value.Count; i++) {
                global::MissionInstanceData data = value.Value[i];
                if (data == null)
                    continue;
                data.MODIFIER = false;
            }
        }
    }
    /// <summary>
    /// Starts a new period for one category. It works out the start of the current period from the
    /// category's INIT_HOUR and INIT_MIN (plus W_DAY or M_DAY for weekly or monthly), stores it in
    /// the matching tick field, then refills the list. With bClear true, the old missions go to
    /// _AddDeleteData by UUID and are removed; with false they stay and only missing templates are
    /// added. Returns without change when the template manager has no MissionInfo for the category.
    /// </summary>
    public void MakeMission(eMissionInfoType missionInfoType, global::VirtualDatabase database, bool bClear = true)
    {
        global::MissionInfo missionInfo = global::BaseManager<MissionTemplateManager>.Instance.GetMissionInfo((int)missionInfoType);
        if (missionInfo == null)
            return;
        // Both times are local. TimeSpan.FromTicks on DateTime.Ticks just turns the instant into a
        // value that can be compared and subtracted as ticks.
        System.DateTime currentTime = System.DateTime.Now;
        System.TimeSpan nowTime = System.TimeSpan.FromTicks(currentTime.Ticks);
        // Fetched before the switch; this also creates an empty list for a category seen for the
        // first time.
        System.Collections.Generic.List<global::MissionInstanceData> listMission = this.GetMissionList(missionInfoType);
        switch (missionInfoType) {
            case eMissionInfoType.E_MISSION_INFO_TYPE_DAILY:
                // The daily start is today at the reset time, or yesterday's reset time if today's
                // is still ahead. Example: with a 05:00 reset, 03:00 on the 10th gives the 9th at
                // 05:00, while 06:00 on the 10th gives the 10th at 05:00.
                System.DateTime missionMakeTime = currentTime.Date;
                missionMakeTime = missionMakeTime.AddHours(missionInfo.INIT_HOUR);
                missionMakeTime = missionMakeTime.AddMinutes(missionInfo.INIT_MIN);
                System.TimeSpan makeTime = System.TimeSpan.FromTicks(missionMakeTime.Ticks);
                if (nowTime >= makeTime) {
                    this.m_lDailyDate = makeTime.Ticks;
                }
                else {
                    makeTime = makeTime.Subtract(System.TimeSpan.FromDays(1));
                    this.m_lDailyDate = makeTime.Ticks;
                }
                break;
            case eMissionInfoType.E_MISSION_INFO_TYPE_WEEK:
                System.DateTime missionWeekTime = currentTime.Date;
                missionWeekTime = missionWeekTime.AddHours(missionInfo.INIT_HOUR);
                missionWeekTime = missionWeekTime.AddMinutes(missionInfo.INIT_MIN);
                // DayOfWeek runs from Sunday 0 to Saturday 6, and W_DAY is compared on that scale
                // to step back to the latest W_DAY. Example: with W_DAY 1 on a Wednesday (3), it
                // goes back 2 days. On a Sunday (0) the difference is 1, so it goes back 7 - 1 = 6
                // days to the previous Monday.
                int nCurDayOfWeek = (int)currentTime.DayOfWeek;
                if (nCurDayOfWeek < missionInfo.W_DAY) {
                    int diffDay = missionInfo.W_DAY - nCurDayOfWeek;
                    System.TimeSpan timeDiffDays = System.TimeSpan.FromDays(7 - diffDay);
                    missionWeekTime = missionWeekTime.Subtract(timeDiffDays);
                }
                else {
                    int diffDay = nCurDayOfWeek - missionInfo.W_DAY;
                    System.TimeSpan timeDiffDays = System.TimeSpan.FromDays(diffDay);
                    missionWeekTime = missionWeekTime.Subtract(timeDiffDays);
                }
                this.m_lWeekDate = missionWeekTime.Ticks;
                break;
            case eMissionInfoType.E_MISSION_INFO_TYPE_MONTH:
                System.DateTime missionMonthTime = currentTime.Date;
                missionMonthTime = missionMonthTime.AddHours(missionInfo.INIT_HOUR);
                missionMonthTime = missionMonthTime.AddMinutes(missionInfo.INIT_MIN);
                // Three cases pick the latest M_DAY at the reset time. On M_DAY itself, before the
                // reset time, it steps back one month and keeps the day. On a later day it moves
                // back within this month, so M_DAY 15 on the 20th gives the 15th. On an earlier
                // day it goes back a month and then forward by M_DAY minus today's day, so M_DAY
                // 15 on 10 March gives 10 February plus 5 days, which is 15 February.
                if (missionMonthTime.Day == missionInfo.M_DAY
                    && missionMonthTime.TimeOfDay > currentTime.TimeOfDay) {
                    missionMonthTime = missionMonthTime.AddMonths(-1);
                }
                else if (missionMonthTime.Day >= missionInfo.M_DAY) {
                    missionMonthTime = missionMonthTime.AddDays(missionInfo.M_DAY - missionMonthTime.Day);
                }
                else {
                    // missionMonthTime.Day in the argument is still today's day, because the
                    // variable is only reassigned after the whole expression has been evaluated.
                    missionMonthTime = missionMonthTime.AddMonths(-1).AddDays(missionInfo.M_DAY - missionMonthTime.Day);
                }
                this.m_lMonthDate = missionMonthTime.Ticks;
                break;
            // Other categories record no period start, but they are still refilled below.
            default:
                break;
        }
        // listMission is null only when the dictionary itself is null. In that case, after
        // ClearData, nothing is refilled and CHANGE_DATA stays as it was.
        if (listMission != null) {
            if (bClear == true) {
                for (int i = 0; i < listMission.Count; i++) {
                    // Each old mission's UUID goes to the base class's delete list before the
                    // in-memory list is emptied. The order matters because the UUIDs are gone once
                    // the list is cleared.
                    base._AddDeleteData(listMission[i].UUID, true);
                }
                listMission.Clear();
            }
            // Filling runs with or without bClear. CHANGE_DATA is set to true even when
            // CreateMissionInfo adds nothing because its condition fails.
            global::MissionInstance.CreateMissionInfo(missionInfoType, missionInfo, ref listMission, database);
            base.CHANGE_DATA = true;
        }
    }
    /// <summary>
    /// Goes through every value of eMissionInfoType. Daily, weekly and monthly are regenerated with
    /// clearing only when TimeValidCheck finds their stamp missing or expired. Every other category
    /// is topped up on each call with bClear false, so existing missions stay and absent templates
    /// are added.
    /// </summary>
    public void AllCheck(global::VirtualDatabase database)
    {
        System.Array arrType = System.Enum.GetValues(typeof(eMissionInfoType));
        foreach (eMissionInfoType eType in arrType) {
            switch (eType) {
                case eMissionInfoType.E_MISSION_INFO_TYPE_DAILY:
                    if (this.TimeValidCheck(this.m_lDailyDate, eMissionInfoType.E_MISSION_INFO_TYPE_DAILY) == false) {
                        this.MakeMission(eMissionInfoType.E_MISSION_INFO_TYPE_DAILY, database);
                    }
                    break;
                case eMissionInfoType.E_MISSION_INFO_TYPE_WEEK:
                    if (this.TimeValidCheck(this.m_lWeekDate, eMissionInfoType.E_MISSION_INFO_TYPE_WEEK) == false) {
                        this.MakeMission(eMissionInfoType.E_MISSION_INFO_TYPE_WEEK, database);
                    }
                    break;
                case eMissionInfoType.E_MISSION_INFO_TYPE_MONTH:
                    if (this.TimeValidCheck(this.m_lMonthDate, eMissionInfoType.E_MISSION_INFO_TYPE_MONTH) == false) {
                        this.MakeMission(eMissionInfoType.E_MISSION_INFO_TYPE_MONTH, database);
                    }
                    break;
                default:
                    this.MakeMission(eType, database, false);
                    break;
            }
        }
    }
    /// <summary>
    /// Checks only the three timed categories, in the order daily, weekly, monthly, and regenerates
    /// each one whose stamp is missing or expired. Returns true when at least one was regenerated,
    /// so the caller can tell the mission lists changed.
    /// </summary>
    public bool MissionTimeValidCheck(global::VirtualDatabase database)
    {
        bool ret = false;
        if (this.TimeValidCheck(this.m_lDailyDate, eMissionInfoType.E_MISSION_INFO_TYPE_DAILY) == false) {
            ret = true;
            this.MakeMission(eMissionInfoType.E_MISSION_INFO_TYPE_DAILY, database);
        }
        if (this.TimeValidCheck(this.m_lWeekDate, eMissionInfoType.E_MISSION_INFO_TYPE_WEEK) == false) {
            ret = true;
            this.MakeMission(eMissionInfoType.E_MISSION_INFO_TYPE_WEEK, database);
        }
        if (this.TimeValidCheck(this.m_lMonthDate, eMissionInfoType.E_MISSION_INFO_TYPE_MONTH) == false) {
            ret = true;
            this.MakeMission(eMissionInfoType.E_MISSION_INFO_TYPE_MONTH, database);
        }
        return ret;
    }
    /// <summary>
    /// Returns true while the stored period is still running. Returns false when the category has
    /// no MissionInfo or lDate is 0, which covers a category never generated. Daily and weekly
    /// stamps expire once now passes the stamp plus 1 or 7 days; monthly adds one calendar month.
    /// Other categories return true once the first two tests pass.
    /// </summary>
    public bool TimeValidCheck(long lDate, eMissionInfoType missionInfoType)
    {
        global::MissionInfo missionInfo = global::BaseManager<MissionTemplateManager>.Instance.GetMissionInfo((int)missionInfoType);
        if (missionInfo == null)
            return false;
        if (lDate == 0)
            return false;
        System.DateTime currentTime = System.DateTime.Now;
        System.TimeSpan nowTime = System.TimeSpan.FromTicks(currentTime.Ticks);
        if (missionInfoType == eMissionInfoType.E_MISSION_INFO_TYPE_DAILY) {
            // Example: a stamp on the 9th at 05:00 stays valid up to and including the 10th at
            // 05:00 and fails one tick later.
            if ((System.TimeSpan.FromTicks(lDate) + System.TimeSpan.FromDays(1)).Ticks < nowTime.Ticks)
                return false;
        }
        else if (missionInfoType == eMissionInfoType.E_MISSION_INFO_TYPE_WEEK) {
            if ((System.TimeSpan.FromTicks(lDate) + System.TimeSpan.FromDays(7)).Ticks < nowTime.Ticks)
                return false;
        }
        else if (missionInfoType == eMissionInfoType.E_MISSION_INFO_TYPE_MONTH) {
            // DateTime.AddMonths follows calendar months rather than a fixed span. Example: a
            // stamp of 15 January at 05:00 expires after 15 February at 05:00.
            System.DateTime tempDateTime = new System.DateTime(lDate);
            tempDateTime = tempDateTime.AddMonths(1);
            if (tempDateTime.Ticks < currentTime.Ticks)
                return false;
        }
        return true;
    }
    /// <summary>
    /// Rebuilds a mission from stored values. It sets the UUID, passes level, template id,
    /// category, completion and count to SetChange, and appends the mission to its category list,
    /// creating that list if needed. The UUID is not checked against existing missions.
    /// </summary>
    public global::MissionInstanceData CreateMission(string strUUID, int nLevel, string strMissionData, int nInfoType, int nComplete, int nCount)
    {
        MissionInstanceData missionData = new MissionInstanceData();
        missionData.UUID = strUUID;
        missionData.SetChange(nLevel, strMissionData, nInfoType, nComplete, nCount);
        this.GetMissionList((eMissionInfoType)nInfoType).Add(missionData);
        return missionData;
    }
    /// <summary>
    /// Fills listMission in place from the category's templates, but only when
    /// missionInfo.CheckCondition passes for the database. Every static template id not yet in the
    /// list is added. Dynamic ids are shuffled and added until the number of missions added in this
    /// call reaches MAX_COUNT. New missions start at LEVEL 1 with MODIFIER set.
    /// </summary>
    private static void CreateMissionInfo(eMissionInfoType missionInfoType, global::MissionInfo missionInfo, ref System.Collections.Generic.List<global::MissionInstanceData> listMission, global::VirtualDatabase database)
    {
        if (missionInfo == null)
            return;
        if (missionInfo.CheckCondition(database) == false) {
            return;
        }
        System.Collections.Generic.List<string> listStaticData = missionInfo.STATIC_MISSION_DATA;
        System.Collections.Generic.List<string> listDynamicData = missionInfo.DYNAMIC_MISSION_DATA;
        // nCount counts only missions added during this call, not those already in listMission.
        int nMaxCount = missionInfo.MAX_COUNT;
        int nCount = 0;
        foreach (string strTemplateID in listStaticData) {
            bool bAdd = true;
            for (int i = 0; i < listMission.Count; i++) {
                if (listMission[i].MISSION_DATA_ID == strTemplateID) {
                    bAdd = false;
                    break;
                }
            }
            // Static templates are added even when their number alone exceeds MAX_COUNT. They
            // still raise nCount and so use up dynamic slots.
            if (bAdd) {
                MissionInstanceData missionData = new MissionInstanceData();
                missionData.MISSION_DATA_ID = strTemplateID;
                missionData.LEVEL = 1;
                missionData.INFO_TYPE = (int)missionInfoType;
                missionData.MODIFIER = true;
                listMission.Add(missionData);
                nCount++;
            }
        }
        System.Collections.Generic.List<string> listShuffleDynamicData = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<string> listTempDynamicData = new System.Collections.Generic.List<string>();
        System.Random ran = new System.Random();
        // Shuffles by repeatedly taking a random remaining entry and moving it to the new list, so
        // each remaining entry is equally likely at every pick. The template's
        // DYNAMIC_MISSION_DATA is copied first and is not modified.
        listTempDynamicData.AddRange(listDynamicData);
        int nRanNum = 0;
        while (listTempDynamicData.Count > 0) {
            nRanNum = ran.Next(0, listTempDynamicData.Count);
            listShuffleDynamicData.Add(listTempDynamicData[nRanNum]);
            listTempDynamicData.RemoveAt(nRanNum);
        }
        // Example: with MAX_COUNT 5 and 2 static missions added, there are 3 dynamic slots, so the
        // first 3 shuffled ids not already present are added. Ids already in the list are skipped
        // without using a slot.
        for (int j = 0; j < listShuffleDynamicData.Count; j++) {
            if (nCount >= nMaxCount)
                break;
            // In this loop, bAdd true means the id is already present and must be skipped.
            bool bAdd = false;
            foreach (MissionInstanceData data in listMission) {
                if (data.MISSION_DATA_ID == listShuffleDynamicData[j]) {
                    bAdd = true;
                    break;
                }
            }
            if (bAdd == false) {
                MissionInstanceData missionData = new MissionInstanceData();
                missionData.MISSION_DATA_ID = listShuffleDynamicData[j];
                missionData.LEVEL = 1;
                missionData.INFO_TYPE = (int)missionInfoType;
                missionData.MODIFIER = true;
                listMission.Add(missionData);
                nCount++;
            }
        }
    }
    /// <summary>
    /// For every mission whose succession type is CUSTOM_COUNT, resets its count from the database
    /// through InitCountByCustomData. Other missions are left as they are.
    /// </summary>
    public void ApplyCustomDataAll(global::VirtualDatabase database)
    {
        for (System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<global::MissionInstanceData>>.Enumerator enumerator = this.m_dicMission.GetEnumerator(); enumerator.MoveNext(); ) {
            System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<global::MissionInstanceData>> pair = enumerator.Current;
            if (pair.Value == null)
                continue;
            for (int i = 0; i < pair.Value.Count; i++) {
                global::MissionInstanceData data = pair.Value[i];
                if (data == null)
                    continue;
                if (data.GetSuccessionType() == eMissionSuccessionType.E_SUCCESSION_TYPE_CUSTOM_COUNT) {
                    data.InitCountByCustomData(database);
                }
            }
        }
    }
    /// <summary>
    /// Every Apply* wrapper follows one pattern. It calls InitData, sets the template type and sub
    /// type, puts the event's values into dicConData (and, where present, dicReqData), sets nCount,
    /// and passes the result to Apply. Each mission's own Apply decides whether the event counts
    /// for it. This wrapper sends MONSTER_KILL with tree index, grade, episode, stage and monster
    /// group.
    /// </summary>
    public void ApplyMonsterKill(int nTreeIndex, int nConGrade, int nConEpisode, int nConStage, string ConMonsterGroupID, int nKillCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MONSTER;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_MONSTER_KILL;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_GRADE, nConGrade);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EPISODE, nConEpisode);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE, nConStage);
        // dicConData takes string values as well as ints; the monster group id goes in as a
        // string.
        applyData.dicConData.Add(eMissionTemplateDataType.CON_MONSTER_GROUP_ID, ConMonsterGroupID);
        // The kill count becomes the amount carried by the event.
        applyData.nCount = nKillCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_COLLECTION with template id, rank, enhance, ex-enhance, item type and item sub
    /// type as int conditions.
    /// </summary>
    public void ApplyItemCollection(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_COLLECTION;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Same condition keys as ApplyItemCollection, sent with the ITEM_USE sub type.
    /// </summary>
    public void ApplyItemUse(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_USE;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_ENHANCE. nReqEnhance goes into dicReqData under REQ_ENHANCE, separately from the
    /// CON_ENHANCE condition, and no CON_EX_ENHANCE key is set.
    /// </summary>
    public void ApplyItemEnhance(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nReqEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_ENHANCE;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.dicReqData.Add(eMissionTemplateDataType.REQ_ENHANCE, nReqEnhance);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Ex-enhance counterpart of ApplyItemEnhance: CON_EX_ENHANCE is a condition, nReqExEnhance
    /// goes into dicReqData under REQ_EX_ENHANCE, and no CON_ENHANCE key is set.
    /// </summary>
    public void ApplyItemExEnhance(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConExEnhance, int nReqExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_EX_ENHANCE;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.dicReqData.Add(eMissionTemplateDataType.REQ_EX_ENHANCE, nReqExEnhance);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_RANK with template id, current rank, item type, item sub type and the REQ_RANK
    /// value.
    /// </summary>
    public void ApplyItemRank(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nReqRank, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_RANK;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.dicConData.Add(eMissionTemplateDataType.REQ_RANK, nReqRank);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_RANK_UP with the full item condition set: template id, rank, enhance, ex-enhance,
    /// type and sub type.
    /// </summary>
    public void ApplyItemRankUp(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_RANK_UP;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_BREAK with the full item condition set.
    /// </summary>
    public void ApplyItemBreak(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_BREAK;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_LEVEL_UP with the full item condition set.
    /// </summary>
    public void ApplyItemLevelUp(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_LEVEL_UP;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_CHANGE_OPTION_COUNT with the full item condition set.
    /// </summary>
    public void ApplyItemChangeOption(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_CHANGE_OPTION_COUNT;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_CHANGE_ABILITY_COUNT with the full item condition set.
    /// </summary>
    public void ApplyItemChangeAbility(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_CHANGE_ABILITY_COUNT;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_ENHANCE_SUCCESS_COUNT with the full item condition set.
    /// </summary>
    public void ApplyItemEnahnceSucces(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_ENHANCE_SUCCESS_COUNT;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_ENHANCE_FAIL_COUNT with the full item condition set.
    /// </summary>
    public void ApplyItemEnhanceFail(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_ENHANCE_FAIL_COUNT;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_SELL with the full item condition set.
    /// </summary>
    public void ApplyItemSell(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_SELL;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_EQUIP with the full item condition set.
    /// </summary>
    public void ApplyItemEquip(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_EQUIP;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ITEM_RUNE_COMPOUND with the full item condition set.
    /// </summary>
    public void ApplyItemRuneCompound(int nTreeIndex, int nConTID, int nType, int nSubType, int nConRank, int nConEnhance, int nConExEnhance, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ITEM;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ITEM_RUNE_COMPOUND;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ENHANCE, nConEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EX_ENHANCE, nConExEnhance);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_TYPE, nType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_ITEM_SUB_TYPE, nSubType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Character events pass the template id in CON_TID as a string, whereas item events pass an
    /// int. This one sends CHARACTER_COLLECTION with rank, awakening rank and character group id.
    /// </summary>
    public void ApplyCharacterCollection(int nTreeIndex, string ConTID, int nConRank, int nConAwakeingRank, string strCharacterGroupID, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_CHARACTER_COLLECTION;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, ConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_AWAKENING_RANK, nConAwakeingRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_CHARACTER_GROUP_ID, strCharacterGroupID);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends CHARACTER_REINFORCE with the current rank and awakening rank plus the requested rank
    /// and awakening rank values and the character group id.
    /// </summary>
    public void ApplyCharacterEnhance(int nTreeIndex, string ConTID, int nConRank, int nConAwakeingRank, int nReqRank, int nReqAwakeingRank, string strCharacterGroupID, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_CHARACTER_REINFORCE;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, ConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_AWAKENING_RANK, nConAwakeingRank);
        applyData.dicReqData.Add(eMissionTemplateDataType.REQ_RANK, nReqRank);
        applyData.dicConData.Add(eMissionTemplateDataType.REQ_AWAKENING_RANK, nReqAwakeingRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_CHARACTER_GROUP_ID, strCharacterGroupID);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends CHARACTER_RANK_UP with the same keys as ApplyCharacterEnhance.
    /// </summary>
    public void ApplyCharacterRankUP(int nTreeIndex, string ConTID, int nConRank, int nConAwakeningRank, int nReqRank, int nReqAwakeningRank, string strCharacterGroupID, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_CHARACTER_RANK_UP;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, ConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_AWAKENING_RANK, nConAwakeningRank);
        applyData.dicReqData.Add(eMissionTemplateDataType.REQ_RANK, nReqRank);
        applyData.dicConData.Add(eMissionTemplateDataType.REQ_AWAKENING_RANK, nReqAwakeningRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_CHARACTER_GROUP_ID, strCharacterGroupID);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends CHARACTER_AWAKENING_RANK_UP with the same keys as ApplyCharacterEnhance.
    /// </summary>
    public void ApplyCharacterAwakeningRankUP(int nTreeIndex, string ConTID, int nConRank, int nConAwakeningRank, int nReqRank, int nReqAwakeningRank, string strCharacterGroupID, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_CHARACTER_AWAKENING_RANK_UP;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, ConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_AWAKENING_RANK, nConAwakeningRank);
        applyData.dicReqData.Add(eMissionTemplateDataType.REQ_RANK, nReqRank);
        applyData.dicConData.Add(eMissionTemplateDataType.REQ_AWAKENING_RANK, nReqAwakeningRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_CHARACTER_GROUP_ID, strCharacterGroupID);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends CHARACTER_LEVEL_UP with template id, rank, awakening rank and character group id.
    /// </summary>
    public void ApplyCharacterLevelUP(int nTreeIndex, string ConTID, int nConRank, int nConAwakeningRank, string strCharacterGroupID, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_CHARACTER_LEVEL_UP;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, ConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_AWAKENING_RANK, nConAwakeningRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_CHARACTER_GROUP_ID, strCharacterGroupID);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends CHARACTER_HAVANA_USE with only template id and character group id as conditions
    /// besides the tree index.
    /// </summary>
    public void ApplyCharacterHavanaUse(int nTreeIndex, string ConTID, string strCharacterGroupID, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_CHARACTER_HAVANA_USE;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, ConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_CHARACTER_GROUP_ID, strCharacterGroupID);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends CHARACTER_SKILL_LEVEL_UP, with CON_SKILL_INDEX naming the skill together with template
    /// id and character group id.
    /// </summary>
    public void ApplyCharacterSkillLevelUp(int nTreeIndex, string ConTID, int nSkillIndex, string strCharacterGroupID, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_CHARACTER_SKILL_LEVEL_UP;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, ConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_SKILL_INDEX, nSkillIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_CHARACTER_GROUP_ID, strCharacterGroupID);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends CHARACTER_LEVEL_ACHIEVEMENT with the same keys as ApplyCharacterLevelUp.
    /// </summary>
    public void ApplyCharacterLevelAchivement(int nTreeIndex, string ConTID, int nConRank, int nConAwakeningRank, string strCharacterGroupID, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_CHARACTER;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_CHARACTER_LEVEL_ACHIEVEMENT;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, ConTID);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_RANK, nConRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_AWAKENING_RANK, nConAwakeningRank);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_CHARACTER_GROUP_ID, strCharacterGroupID);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Stage events share grade, episode, stage and stage type as conditions. This one sends
    /// STAGE_CLEAR.
    /// </summary>
    public void ApplyStageClear(int nTreeIndex, int nConGrade, int nConEpisode, int nConStage, int nConStageType, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_STAGE;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAGE_CLEAR;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_GRADE, nConGrade);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EPISODE, nConEpisode);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE, nConStage);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE_TYPE, nConStageType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends STAGE_SCORE with the shared stage conditions.
    /// </summary>
    public void ApplyStageScore(int nTreeIndex, int nConGrade, int nConEpisode, int nConStage, int nConStageType, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_STAGE;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAGE_SCORE;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_GRADE, nConGrade);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EPISODE, nConEpisode);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE, nConStage);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE_TYPE, nConStageType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends STAGE_JOIN with the shared stage conditions.
    /// </summary>
    public void ApplyStageJoin(int nTreeIndex, int nConGrade, int nConEpisode, int nConStage, int nConStageType, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_STAGE;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAGE_JOIN;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_GRADE, nConGrade);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EPISODE, nConEpisode);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE, nConStage);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE_TYPE, nConStageType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// nCount is sent twice: as the REQ_STAR_COUNT requirement in dicReqData and as the event
    /// amount.
    /// </summary>
    public void ApplyStageStarCount(int nTreeIndex, int nConGrade, int nConEpisode, int nConStage, int nConStageType, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_STAGE;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAR_COUNT;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_GRADE, nConGrade);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EPISODE, nConEpisode);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE, nConStage);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE_TYPE, nConStageType);
        applyData.dicReqData.Add(eMissionTemplateDataType.REQ_STAR_COUNT, nCount);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends STAGE_EPISODE_CLEAR without a CON_STAGE key, using grade, episode and stage type only.
    /// </summary>
    public void ApplyStageEpisodeClear(int nTreeIndex, int nConGrade, int nConEpisode, int nConStageType, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_STAGE;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAGE_EPISODE_CLEAR;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_GRADE, nConGrade);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EPISODE, nConEpisode);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE_TYPE, nConStageType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends STAGE_FAILE with the shared stage conditions.
    /// </summary>
    public void ApplyStageFailed(int nTreeIndex, int nConGrade, int nConEpisode, int nConStage, int nConStageType, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_STAGE;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_STAGE_FAILE;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_GRADE, nConGrade);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_EPISODE, nConEpisode);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE, nConStage);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_STAGE_TYPE, nConStageType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends ETC_JOIN with only the tree index as a condition.
    /// </summary>
    public void ApplyEtcJoin(int nTreeIndex, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_ETC;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_ETC_JOIN;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends GACHA_MILEAGE with the item template id in CON_TID as an int.
    /// </summary>
    public void ApplyGachaMileage(int nTreeIndex, int nItemTid, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_GACHA;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_GACHA_MILEAGE;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TID, nItemTid);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends GACHA_TRY with the gacha type as a condition.
    /// </summary>
    public void ApplyGachaTry(int nTreeIndex, int nGachaType, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_GACHA;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_GACHA_TRY;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_GACHA_TYPE, nGachaType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Turns one mission's completion into an event, so missions of the MISSION template type can
    /// count other missions by category, template type, sub type or template id. Because it goes
    /// through Apply, the event reaches every stored mission, including the one that finished.
    /// </summary>
    public void ApplyMissionComplete(int nTreeIndex, int nMissionInfoType, int nMissionTemplateType, int nMissionSubType, string strMissionDataID, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MISSION;
        applyData.subType = eMissionTemplateSubType.E_MISSIOM_TEMPLATE_SUB_TYPE_MISSION_COMPLETE;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_MISSION_INFO_TYPE, nMissionInfoType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_MISSION_TEMPLATE_TYPE, nMissionTemplateType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_MISSION_TEMPLATE_SUB_TYPE, nMissionSubType);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_MISSION_DATA_ID, strMissionDataID);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends MISSION_MAXCLEAR_COMPLETE with the category of the max clear as its condition.
    /// </summary>
    public void ApplyMissionMaxclearComplete(int nTreeIndex, int nMissionInfoType, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_MISSION;
        applyData.subType = eMissionTemplateSubType.E_MISSIOM_TEMPLATE_SUB_TYPE_MISSION_MAXCLEAR_COMPLETE;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_MISSION_INFO_TYPE, nMissionInfoType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends SHOP_BUY_ITEM with the shop page type as its condition.
    /// </summary>
    public void ApplyShopBuyItem(int nTreeIndex, int shopPageType, int nCount, global::VirtualDatabase database)
    {
        global::stMissionApplyData applyData = new global::stMissionApplyData();
        applyData.InitData();
        applyData.type = eMissionTemplateType.E_MISSION_TEMPLATE_TYPE_SHOP;
        applyData.subType = eMissionTemplateSubType.E_MISSION_TEMPLATE_SUB_TYPE_SHOP_BUY_ITEM;
        applyData.dicConData.Add(eMissionTemplateDataType.CON_TREEINDEX, nTreeIndex);
        applyData.dicConData.Add(eMissionTemplateDataType.CON_SHOP_TYPE, shopPageType);
        applyData.nCount = nCount;
        this.Apply(ref applyData, database);
    }
    /// <summary>
    /// Sends one event to every non-null mission in every category through that mission's own
    /// Apply; the manager does no filtering itself. The same applyData goes to all missions in
    /// dictionary enumeration order.
    /// </summary>
    public void Apply(ref global::stMissionApplyData applyData, global::VirtualDatabase database)
    {
        for (System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<global::MissionInstanceData>>.Enumerator enumerator = this.m_dicMission.GetEnumerator(); enumerator.MoveNext(); ) {
            System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<global::MissionInstanceData>> keyValue = enumerator.Current;
            if (keyValue.Value == null)
                continue;
            for (int i = 0; i < keyValue.Value.Count; i++) {
                global::MissionInstanceData missionData = keyValue.Value[i];
                if (missionData == null)
                    continue;
                missionData.Apply(applyData, database);
            }
        }
    }
    /// <summary>
    /// Writes the three period stamps and the max-clear flags as a JSON string, then disposes the
    /// temporary object once the text is taken. The flags are written under DAILY_CLEAR, WEEK_CLEAR
    /// and MONTH_CLEAR, while Parse reads the *_COMPLETE keys written by ToDictionary.
    /// </summary>
    public override string ToString()
    {
        SimpleJSON.JSONObject jsonData = global::JSONDataStruct.MakeDictionary();
        jsonData.Add("DAILY_DATE", this.m_lDailyDate);
        jsonData.Add("WEEK_DATE", this.m_lWeekDate);
        jsonData.Add("MONTH_DATE", this.m_lMonthDate);
        jsonData.Add("DAILY_CLEAR", this.m_bMaxClearDaily);
        jsonData.Add("WEEK_CLEAR", this.m_bMaxClearWeek);
        jsonData.Add("MONTH_CLEAR", this.m_bMaxClearMonth);
        string str = jsonData.ToString();
        jsonData.Dispose();
        return str;
    }
    /// <summary>
    /// Builds the saved form of the manager state: three tick stamps and three max-clear flags,
    /// under the keys Parse reads. The mission lists are not included, and the caller owns the
    /// returned object.
    /// </summary>
    public SimpleJSON.JSONObject ToDictionary()
    {
        SimpleJSON.JSONObject dic = global::JSONDataStruct.MakeDictionary();
        dic.Add("DAILY_DATE", this.DAILY_DATE);
        dic.Add("WEEK_DATE", this.WEEK_DATE);
        dic.Add("MONTH_DATE", this.MONTH_DATE);
        dic.Add("DAILY_COMPLETE", this.MAX_CLEAR_DAILY);
        dic.Add("WEEK_COMPLETE", this.MAX_CLEAR_WEEK);
        dic.Add("MONTH_COMPLETE", this.MAX_CLEAR_MONTH);
        return dic;
    }
    /// <summary>
    /// Restores the stamps and flags written by ToDictionary through the property setters. Returns
    /// false only for a null argument; for missing keys, each field gets whatever the
    /// JSONDataStruct getters return. The mission lists are untouched.
    /// </summary>
    public bool Parse(SimpleJSON.JSONObject dicData)
    {
        if (dicData == null)
            return false;
        this.DAILY_DATE = global::JSONDataStruct.GetDataLong(dicData, "DAILY_DATE");
        this.WEEK_DATE = global::JSONDataStruct.GetDataLong(dicData, "WEEK_DATE");
        this.MONTH_DATE = global::JSONDataStruct.GetDataLong(dicData, "MONTH_DATE");
        this.MAX_CLEAR_DAILY = global::JSONDataStruct.GetDataBool(dicData, "DAILY_COMPLETE");
        this.MAX_CLEAR_WEEK = global::JSONDataStruct.GetDataBool(dicData, "WEEK_COMPLETE");
        this.MAX_CLEAR_MONTH = global::JSONDataStruct.GetDataBool(dicData, "MONTH_COMPLETE");
        return true;
    }
    /// <summary>
    /// Removes the first mission with this UUID from whichever list holds it and then stops;
    /// nothing happens when none matches. The mission is only taken out of memory: unlike
    /// MakeMission, this method makes no _AddDeleteData call and does not change CHANGE_DATA.
    /// </summary>
    public void RemoveInstanceData(string instanceUUID)
    {
        bool bFind = false;
        var enumerator = this.m_dicMission.GetEnumerator();
        while (enumerator.MoveNext()) {
            System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<global::MissionInstanceData>> pair = enumerator.Current;
            if (pair.Value == null)
                continue;
            for (int i = 0; i < pair.Value.Count; i++) {
                if (pair.Value[i].UUID == instanceUUID) {
                    // Breaking right after RemoveAt keeps the index loop from running on shifted
                    // elements, and the outer break ends the search once a match is found.
                    pair.Value.RemoveAt(i);
                    bFind = true;
                    break;
                }
            }
            if (bFind)
                break;
        }
    }
}
