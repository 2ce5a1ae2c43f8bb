/// <summary>
/// Sends AppsFlyer analytics events for login, level milestones and selected stage clears.
/// Milestones are kept in two static tables that pair an integer value with an event name. Stage
/// entries pack grade, episode and stage into one integer through MakeStageKey, so a clear is
/// matched with a single comparison. Login and level events are sent only after USER_ID is set, and
/// setting it also passes the id to AppsFlyer.
/// </summary>
public static class IndicatorHelper
{
    private struct AFkvPair
    {
        public int UQvalue;
        public string EventKey;

        public AFkvPair(int lv, string evKey)
        {
            UQvalue = lv;
            EventKey = evKey;
        }

        public AFkvPair(int grade, int episode, int stage, string evKey)
        {
            UQvalue = MakeStageKey(grade, episode, stage);
            EventKey = evKey;
        }

        public static int MakeStageKey(int grade, int episode, int stage)
        {
            // Packs the values into 10-bit fields: (1,3,8) gives 1048576 + 3072 + 8 = 1051656.
            // Keys stay distinct only while episode and stage are below 1024.
            return (grade << 20) | (episode << 10) | stage;
        }
    }
    private static string m_UserID = string.Empty;
    private static AFkvPair[] m_AchieveLvArr =
    {
        new AFkvPair(5, "af_level_5_achieved"),
        new AFkvPair(10, "af_level_10_achieved"),
        new AFkvPair(15, "af_level_15_achieved"),
        new AFkvPair(20, "af_level_20_achieved"),
        new AFkvPair(25, "af_level_25_achieved"),
        new AFkvPair(30, "af_level_30_achieved"),
        new AFkvPair(35, "af_level_35_achieved"),
        new AFkvPair(40, "af_level_40_achieved"),
        new AFkvPair(45, "af_level_45_achieved"),
        new AFkvPair(50, "af_level_50_achieved"),
    };
    /// <summary>
    /// Entries are found by packed key, so each must be built with the same grade, episode and
    /// stage order that TrackStageClear passes.
    /// </summary>
    private static AFkvPair[] m_AchieveStageArr =
    {
        new AFkvPair(1,1,8, "af_stage_1_1_8_clear" ),
        new AFkvPair(1,3,8, "af_stage_1_3_8_clear" ),
        new AFkvPair(1,5,8, "af_stage_1_5_8_clear" ),
        new AFkvPair(1,8,8, "af_stage_1_8_8_clear" ),
    };
    public static string USER_ID
    {
        get
        {
            return m_UserID;
        }
        set
        {
            m_UserID = value;
            // Every assignment is forwarded to AppsFlyer, including an empty string.
            AppsFlyer.setCustomerUserID(m_UserID);
        }
    }
    public static void TrackStageClear(int grade, int episode, int stage)
    {
        using (ContainerObject<System.Collections.Generic.Dictionary<string, string>> eventvaluesContainer = RecycledObjectPool.GetContainer<System.Collections.Generic.Dictionary<string, string>>())
        {
            System.Collections.Generic.Dictionary<string, string> InEventValues = (System.Collections.Generic.Dictionary<string, string>)eventvaluesContainer;
            for (int i = 0; i < m_AchieveStageArr.Length; ++i)
            {
                // Unlike the other track methods, this one does not require USER_ID; the event is
                // sent with no values added, and only the first matching entry is sent.
                int dotProduct = IndicatorHelper.AFkvPair.MakeStageKey(grade, episode, stage);
                if (m_AchieveStageArr[i].UQvalue == dotProduct)
                {
                    AppsFlyer.trackRichEvent(m_AchieveStageArr[i].EventKey, InEventValues);
                    break;
                }
            }
        }
    }

    public static void TrackLogin()
    {
        if (string.IsNullOrEmpty(USER_ID))
            return;

        using (ContainerObject<System.Collections.Generic.Dictionary<string, string>> eventvaluesContainer = RecycledObjectPool.GetContainer<System.Collections.Generic.Dictionary<string, string>>())
        {
            System.Collections.Generic.Dictionary<string, string> InEventValues = (System.Collections.Generic.Dictionary<string, string>)eventvaluesContainer;
            InEventValues.Add("af_customer_user_id", USER_ID);
            AppsFlyer.trackRichEvent("af_login", InEventValues);
        }
    }

    public static void TrackLevelAcheieve(int prselnoVex, int afterLevel)
    {
        if (string.IsNullOrEmpty(USER_ID))
            return;
        // Equal levels send nothing, because a threshold must be strictly above prselnoVex.
        if (prselnoVex > afterLevel)
            return;
        for (int i = 0; i < m_AchieveLvArr.Length; ++i)
        {
            // Every threshold crossed in one step is reported; going from 4 to 16 sends the level
            // 5, 10 and 15 events.
            if (prselnoVex < m_AchieveLvArr[i].UQvalue &&
                afterLevel >= m_AchieveLvArr[i].UQvalue)
            {
                using (ContainerObject<System.Collections.Generic.Dictionary<string, string>> eventvaluesContainer = RecycledObjectPool.GetContainer<System.Collections.Generic.Dictionary<string, string>>())
                {
                    System.Collections.Generic.Dictionary<string, string> InEventValues = (System.Collections.Generic.Dictionary<string, string>)eventvaluesContainer;
                    AppsFlyer.trackRichEvent(m_AchieveLvArr[i].EventKey, InEventValues);
                }
            }
        }
    }
}
