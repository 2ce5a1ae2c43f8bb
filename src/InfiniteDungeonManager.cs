/*
 * Loads the INFINITE_TABLE data file into one settings record and a dictionary of dungeon entries
 * keyed by row key, and answers lookups against them. The loader walks the file's top-level
 * sheets. The sheet named INFINITE_DUNGEON_SETTING fills the settings from its first row, and
 * every other sheet is read as an object of rows added to the dictionary. Until Init has loaded
 * the file, the getters return only defaults or empty strings.
 */
using System.Collections.Generic;

public class InfiniteDungeonManager : BaseManager<InfiniteDungeonManager>
{
    Dictionary<string, stInfiniteDungeonData> m_dicInfiniteDungeonData = new Dictionary<string, stInfiniteDungeonData>();
    stInfiniteDungeonSetting m_InfiniteDungeonSetting = new stInfiniteDungeonSetting();

    private readonly string SheetName1 = "INFINITE_DUNGEON_SETTING";

    /// <summary>
    /// Only the dungeon dictionary is cleared. The settings keep their previous values unless the
    /// reloaded file contains the settings sheet.
    /// </summary>
    public override void Init()
    {
        base.Init();
        m_dicInfiniteDungeonData.Clear();
        LoadDataFile("INFINITE_TABLE", _LoadTemplateDate);
    }

    void _LoadTemplateDate(SimpleJSON.JSONNode root)
    {
        SimpleJSON.JSONObject node = root as SimpleJSON.JSONObject;

        if (node == null)
            return;

        foreach (var item in node)
        {
            if (item.Key == SheetName1)
            {
                _LoadInfiniteDungeonSetting(item.Value);
                continue;
            }

            _LoadInfiniteDungeonTable(item.Value);
        }

        return;
    }

    /// <summary>
    /// Row keys must be unique across all non-settings sheets, because Dictionary.Add throws on a
    /// repeat. Rows with a null value are skipped.
    /// </summary>
    void _LoadInfiniteDungeonTable(SimpleJSON.JSONNode mainNode)
    {
        foreach (KeyValuePair<string, SimpleJSON.JSONNode> item in (mainNode as SimpleJSON.JSONObject))
        {
            if (item.Value == null)
                continue;

            stInfiniteDungeonData data = new stInfiniteDungeonData();

            data.strKey = item.Key;
            data.GRADE_ID = JSONDataStruct.GetDataInt(item.Value, eInfiniteDungeonDataProperty.GRADE);
            data.MAX_EPISODE = JSONDataStruct.GetDataInt(item.Value, eInfiniteDungeonDataProperty.MAX_EPISODE);
            data.TITLE = JSONDataStruct.GetDataString(item.Value, eInfiniteDungeonDataProperty.TITLE);

            m_dicInfiniteDungeonData.Add(item.Key, data);
        }
    }

    /// <summary>
    /// The settings sheet must be a JSON array. A non-array or empty sheet, or a null first row,
    /// leaves the settings unchanged, and rows after the first are ignored.
    /// </summary>
    void _LoadInfiniteDungeonSetting(SimpleJSON.JSONNode mainNode)
    {
        SimpleJSON.JSONArray node = mainNode as SimpleJSON.JSONArray;

        if (node == null)
            return;

        if (node.Count == 0)
            return;

        SimpleJSON.JSONNode data = node[0];

        if (data == null)
            return;

        m_InfiniteDungeonSetting.TICKET_ID = JSONDataStruct.GetDataInt(data, eInfiniteDungeonSettingProperty.TICKET_ID.ToString("F"));
        m_InfiniteDungeonSetting.TICKET_MAX_COUNT = JSONDataStruct.GetDataInt(data, eInfiniteDungeonSettingProperty.TICKET_MAX_COUNT.ToString("F"));
        m_InfiniteDungeonSetting.RECOVERY_GROW_TABLE = JSONDataStruct.GetDataString(data, eInfiniteDungeonSettingProperty.RECOVERY_GROW_TABLE.ToString("F"));
        m_InfiniteDungeonSetting.INFINITE_TITLE = JSONDataStruct.GetDataString(data, eInfiniteDungeonSettingProperty.INFINITE_TITLE.ToString("F"));
        m_InfiniteDungeonSetting.TICKET_INFINITE_RECOVERY_NAME = JSONDataStruct.GetDataString(data, eInfiniteDungeonSettingProperty.TICKET_INFINITE_RECOVERY_NAME.ToString("F"));
        m_InfiniteDungeonSetting.TICKET_INFINITE_RECOVERY_TOOLTIP_1 = JSONDataStruct.GetDataString(data, eInfiniteDungeonSettingProperty.TICKET_INFINITE_RECOVERY_TOOLTIP_1.ToString("F"));
        m_InfiniteDungeonSetting.TICKET_INFINITE_RECOVERY_TOOLTIP_2 = JSONDataStruct.GetDataString(data, eInfiniteDungeonSettingProperty.TICKET_INFINITE_RECOVERY_TOOLTIP_2.ToString("F"));
        m_InfiniteDungeonSetting.TICKET_INFINITE_RECOVERY_TOOLTIP_3 = JSONDataStruct.GetDataString(data, eInfiniteDungeonSettingProperty.TICKET_INFINITE_RECOVERY_TOOLTIP_3.ToString("F"));
        m_InfiniteDungeonSetting.REWARD_KEY_ICON = JSONDataStruct.GetDataString(data, eInfiniteDungeonSettingProperty.REWARD_KEY_ICON.ToString("F"));
        m_InfiniteDungeonSetting.REWARD_KEY_TOOLTIP = JSONDataStruct.GetDataString(data, eInfiniteDungeonSettingProperty.REWARD_KEY_TOOLTIP.ToString("F"));
    }


    public stInfiniteDungeonSetting GetInfiniteDungeonSetting()
    {
        return m_InfiniteDungeonSetting;
    }

    /// <summary>
    /// strKey must not be null, since Dictionary.TryGetValue throws on a null key. A missing key
    /// returns false with a default value.
    /// </summary>
    public bool GetInfiniteDungeonData(string strKey, out stInfiniteDungeonData dungeonData)
    {
        if (!m_dicInfiniteDungeonData.TryGetValue(strKey, out dungeonData))
            return false;

        return true;
    }

    /// <summary>
    /// Returns the title of the first entry found with the given grade, or an empty string when no
    /// entry has it. If several entries share a grade, which title wins depends on Dictionary
    /// enumeration order, which is not guaranteed.
    /// </summary>
    public string GetMainTitleByStageGrade(int nGrade)
    {
        if(m_dicInfiniteDungeonData == null)
            return string.Empty;

        foreach (KeyValuePair<string, stInfiniteDungeonData> item in m_dicInfiniteDungeonData)
        {
            if (item.Value.GRADE_ID == nGrade)
            {
                stInfiniteDungeonData data = item.Value;
                return data.TITLE;
            }
        }

        return string.Empty;
    }
}
