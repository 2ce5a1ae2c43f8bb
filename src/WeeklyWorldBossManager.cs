/*
 * Loads world boss season rows (grade, episode, property) into one static list shared by every
 * instance and exposed through ListWorldBossSeasopnInfoData. Rows arrive by one of three paths
 * that parse the same way. Init reads the file directly outside server mode, LoadTemplateData
 * hands the same file name to ManagerManager with _LoadTemplateData as the callback, and
 * LoadWorldBossSeasonInfo takes an already parsed root. Each path treats every child of the root
 * as an array of rows and skips any row whose grade and episode pair is already listed.
 */
using System.Collections.Generic;
public class WeeklyWorldBossManager : BaseManager<WeeklyWorldBossManager>
{
    /// <summary>
    /// Static, so rows loaded by any path accumulate here; nothing in this class removes them.
    /// </summary>
    static List<WorldBossSeasonInfoData> m_listWorldBossSeasonInfoData = new List<WorldBossSeasonInfoData>();
    private const string templateFileName = "WORLDBOSS_SEASON_INFO";
    /// <summary>
    /// Set by all three loaders, but only _LoadSeasonInfo checks it, so the callback paths still
    /// run after a load and add any rows whose pair is new.
    /// </summary>
    private static bool s_bInitComplete = false;

    public WeeklyWorldBossManager(){}
    public override void Init()
    {
        if (!HavanaGlobal.SERVER_MODE)
        {
            _LoadSeasonInfo(templateFileName);
        }
    }

    public List<WorldBossSeasonInfoData> ListWorldBossSeasopnInfoData { get { return m_listWorldBossSeasonInfoData; } }

    /// <summary>
    /// A linear scan that skips null entries and returns true on the first row matching both grade
    /// and episode.
    /// </summary>
    static private bool _HasGradeAndEpisode(int grade, int episode)
    {
        for(int i=0; i < m_listWorldBossSeasonInfoData.Count; ++i)
        {
            if(m_listWorldBossSeasonInfoData[i]==null)
            {
                continue;
            }
            
            if( m_listWorldBossSeasonInfoData[i].WORLDBOSS_GRADE == grade && m_listWorldBossSeasonInfoData[i].WORLDBOSS_EPISODE == episode)
            {
                return true;
            }
        }
        return false;
    }

    private void _LoadSeasonInfo(string strFileName)
    {
        // A second Init after a successful load returns here. A failed file load leaves the flag
        // false, so a later call retries.
        if (s_bInitComplete)
            return;

        
        JSONDataStruct jsonDataStruct = new JSONDataStruct();

        if(jsonDataStruct.LoadJSONFile(strFileName)==false)
        {
            return;
        }
        foreach (SimpleJSON.JSONNode worldbossSeasonInfoData in jsonDataStruct.RootNode.Children)
        {
            if (worldbossSeasonInfoData == null)
                continue;

            // Each root child is read as an array of row objects. Given two rows with grade 1 and
            // episode 2, only the first is kept.
            foreach (SimpleJSON.JSONNode WORLDBOSSInfoData in worldbossSeasonInfoData as SimpleJSON.JSONArray )
            {
                WorldBossSeasonInfoData data = new WorldBossSeasonInfoData();
                data.WORLDBOSS_GRADE = JSONDataStruct.GetDataInt( WORLDBOSSInfoData, eWorldBossSeasonInfoProperty.WORLDBOSS_GRADE);            
                data.WORLDBOSS_EPISODE = JSONDataStruct.GetDataInt(WORLDBOSSInfoData, eWorldBossSeasonInfoProperty.EPISODE_ID);
                data.WORLDBOSS_PROPERTY = JSONDataStruct.GetDataInt(WORLDBOSSInfoData, eWorldBossSeasonInfoProperty.PROPERTY);

                if(_HasGradeAndEpisode(data.WORLDBOSS_GRADE, data.WORLDBOSS_EPISODE))
                    continue;

                m_listWorldBossSeasonInfoData.Add(data);
            }
        }
        // Set only after every row has been read; the early return on a failed load skips it.
        s_bInitComplete = true;
    }

    private void LoadWorldBossSeasonInfo(SimpleJSON.JSONNode root)
    {
        SimpleJSON.JSONObject root_obj = root as SimpleJSON.JSONObject;

        if (root_obj == null)
        {
            return;
        }

        foreach (SimpleJSON.JSONNode worldbossSeasonInfoData in root_obj.Children)
        {
            if (worldbossSeasonInfoData == null)
                continue;

            foreach (SimpleJSON.JSONNode WORLDBOSSInfoData in worldbossSeasonInfoData as SimpleJSON.JSONArray)
            {
                WorldBossSeasonInfoData data = new WorldBossSeasonInfoData();
                data.WORLDBOSS_GRADE = JSONDataStruct.GetDataInt(WORLDBOSSInfoData, eWorldBossSeasonInfoProperty.WORLDBOSS_GRADE);
                data.WORLDBOSS_EPISODE = JSONDataStruct.GetDataInt(WORLDBOSSInfoData, eWorldBossSeasonInfoProperty.EPISODE_ID);
                data.WORLDBOSS_PROPERTY = JSONDataStruct.GetDataInt(WORLDBOSSInfoData, eWorldBossSeasonInfoProperty.PROPERTY);

                if (_HasGradeAndEpisode(data.WORLDBOSS_GRADE, data.WORLDBOSS_EPISODE))
                    continue;

                m_listWorldBossSeasonInfoData.Add(data);
            }
        }
        s_bInitComplete = true;
    }

    static public void LoadTemplateData()
    {
        // Registers _LoadTemplateData to receive the parsed file, with NORMAL load priority.
        ManagerManager.LoadDataFile(eLoadDataPriority.NORMAL, templateFileName, _LoadTemplateData);
    }

    static private void _LoadTemplateData(SimpleJSON.JSONNode jsonNode)
    {
        SimpleJSON.JSONObject root_obj = jsonNode as SimpleJSON.JSONObject;
        // A root that is not a JSON object is ignored and leaves s_bInitComplete unchanged.
        if (root_obj == null)
        {
            return;
        }

        foreach (SimpleJSON.JSONNode worldbossSeasonInfoData in root_obj.Children)
        {
            if (worldbossSeasonInfoData == null)
                continue;

            foreach (SimpleJSON.JSONNode WORLDBOSSInfoData in worldbossSeasonInfoData as SimpleJSON.JSONArray)
            {
                WorldBossSeasonInfoData data = new WorldBossSeasonInfoData();
                data.WORLDBOSS_GRADE = JSONDataStruct.GetDataInt(WORLDBOSSInfoData, eWorldBossSeasonInfoProperty.WORLDBOSS_GRADE);
                data.WORLDBOSS_EPISODE = JSONDataStruct.GetDataInt(WORLDBOSSInfoData, eWorldBossSeasonInfoProperty.EPISODE_ID);
                data.WORLDBOSS_PROPERTY = JSONDataStruct.GetDataInt(WORLDBOSSInfoData, eWorldBossSeasonInfoProperty.PROPERTY);

                if (_HasGradeAndEpisode(data.WORLDBOSS_GRADE, data.WORLDBOSS_EPISODE))
                    continue;

                m_listWorldBossSeasonInfoData.Add(data);
            }
        }
        s_bInitComplete = true;
    }
}
