/*
 * Keeps a per-handler dictionary of named UI values. AddData replaces any entry under the same
 * key, DeleteData ignores missing keys, and ClearData empties the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class Base_EventHandler : MonoBehaviour 
{
    private Dictionary<string, object> m_dicData = new Dictionary<string,object>();
    // Data

    public Dictionary<string, object> DIC_UI_DATA
    {
        get { return m_dicData; }
    }

    /************************************************************************/
    /* Data Function                                                        */
    /************************************************************************/

    public void AddData(string strData, object dataValue)
    {
        // Removing the key first lets AddData overwrite, since Dictionary.Add throws on a
        // duplicate key.
        DeleteData(strData);

        m_dicData.Add(strData, dataValue);
    }

    public void DeleteData(string strData)
    {
        if (m_dicData.ContainsKey(strData))
            m_dicData.Remove(strData);
    }

    public void ClearData()
    {
        m_dicData.Clear();
    }
    
}
