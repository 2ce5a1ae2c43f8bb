/*
 * Wraps one content entry read from a JSON node and exposes it read-only: the key, an
 * open-condition ID, an icon sprite name, a tooltip string key and a shortcut key.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ContentsInfoData
{
    private int m_nOpenCondition;
    private string m_strKey = string.Empty;
    private string m_strIcon = string.Empty;
    private string m_strTooltip = string.Empty;
    private string m_strShortcutKey = string.Empty;

    public ContentsInfoData(string strKey, JSONNode nodeData)
	{
        // A null node leaves every field at its default, so the key stays empty and OPEN_CONDITION
        // stays 0.
        if (nodeData == null)
            return;

        m_strKey = strKey;
        m_nOpenCondition = JSONDataStruct.GetDataInt(nodeData, eContentsInfoProperty.OPEN_CONDITION);
        m_strIcon = JSONDataStruct.GetDataString(nodeData, eContentsInfoProperty.ICON);
        m_strTooltip = JSONDataStruct.GetDataString(nodeData, eContentsInfoProperty.TOOLTIP);
        m_strShortcutKey = JSONDataStruct.GetDataString(nodeData, eContentsInfoProperty.SHORTCUT);
    }

    public int OPEN_CONDITION { get { return m_nOpenCondition; } }
    public string ICON { get { return m_strIcon; } }
    public string TOOLTIP { get { return m_strTooltip; } }
    public string SHORTCUT_KEY { get { return m_strShortcutKey; } }
}
