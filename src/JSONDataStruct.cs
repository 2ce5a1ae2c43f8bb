/* 파일 설명.
 *  - 용도   : SimpleJSON 위에서 패킷/테이블 바디를 읽고 만든다. 게임의 TextAsset(테이블)을 읽어 둔다.
*/

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Helpers over SimpleJSON for packet and table bodies, and the holder of one loaded table.
/// Every GetData* reader takes a null node or a missing key as "no value" and returns the default
/// (0, 0f, false, string.Empty, an empty list, Vector3.zero, or null for GetDataObject).
/// </summary>
public class JSONDataStruct
{
    // =========================================================================
    /// <summary>Resources folder of the game's tables; LoadTextAssets reads every file in it.</summary>
    private const string TEMPLATE_FOLDER = "Datas/Templates";

    /// <summary>Tables by name (the file name without extension), filled by LoadTextAssets.</summary>
    private static Dictionary<string, TextAsset> s_dicTextAsset = new Dictionary<string, TextAsset>();
    private static readonly object s_lockTextAsset = new object();

    private JSONNode m_RootNode = null;

    // =========================================================================
    #region TextAsset
    /// <summary>
    /// Loads every table of the template folder (Resources/Datas/Templates under the data folder)
    /// so that managers can read them by name.
    /// Run as a coroutine before the managers are made: yield return StartCoroutine(JSONDataStruct.LoadTextAssets()).
    /// </summary>
    public static IEnumerator LoadTextAssets()
    {
        int nCount = 0;
        string strDirectory = Path.Combine(Path.Combine(Application.dataPath, "Resources"), TEMPLATE_FOLDER);
        if (Directory.Exists(strDirectory))
        {
            foreach (string strFile in Directory.GetFiles(strDirectory))
            {
                string strName = Path.GetFileNameWithoutExtension(strFile);
                TextAsset textAsset = Resources.Load<TextAsset>(TEMPLATE_FOLDER + "/" + strName);
                if (textAsset == null)
                    continue;

                lock (s_lockTextAsset)
                {
                    s_dicTextAsset[strName] = textAsset;
                }
                ++nCount;
            }
        }

        Debug.Log("JSONDataStruct.LoadTextAssets : " + nCount + " tables");
        yield break;
    }

    /// <summary>
    /// Reads strFileName (with any extension) from directoryInfo, replaces the loaded table of that
    /// name with it and gives its root node. False, with node null, when there is no such file or
    /// its text is not JSON.
    /// </summary>
    public static bool UpdateTextAssetFromDirectory(DirectoryInfo directoryInfo, string strFileName, out JSONNode node)
    {
        node = null;
        if (directoryInfo == null || string.IsNullOrEmpty(strFileName))
            return false;

        directoryInfo.Refresh();
        if (directoryInfo.Exists == false)
            return false;

        FileInfo[] arrFileInfo = directoryInfo.GetFiles(strFileName + ".*");
        if (arrFileInfo.Length == 0)
            return false;

        string strText = File.ReadAllText(arrFileInfo[0].FullName);
        JSONNode root = JSON.Parse(strText);
        if (root == null)
            return false;

        TextAsset textAsset = new TextAsset(strText);
        textAsset.name = strFileName;
        lock (s_lockTextAsset)
        {
            s_dicTextAsset[strFileName] = textAsset;
        }

        node = root;
        return true;
    }

    /// <summary>
    /// The table of that name: the one LoadTextAssets loaded, else the file of the template folder
    /// (kept for the next call). Null when there is none.
    /// </summary>
    public static TextAsset GetTextAsset(string strFileName)
    {
        if (string.IsNullOrEmpty(strFileName))
            return null;

        lock (s_lockTextAsset)
        {
            TextAsset textAsset = null;
            if (s_dicTextAsset.TryGetValue(strFileName, out textAsset))
                return textAsset;

            textAsset = Resources.Load<TextAsset>(TEMPLATE_FOLDER + "/" + strFileName);
            if (textAsset != null)
                s_dicTextAsset[strFileName] = textAsset;

            return textAsset;
        }
    }
    #endregion

    // =========================================================================
    #region Table
    public JSONNode RootNode
    {
        get { return m_RootNode; }
    }

    public bool IsValidRootNode()
    {
        return m_RootNode != null;
    }

    /// <summary>Parses the table of that name into RootNode; false when there is no such table or it is not JSON.</summary>
    public bool LoadJSONFile(string strFileName)
    {
        TextAsset textAsset = GetTextAsset(strFileName);
        if (textAsset == null)
        {
            m_RootNode = null;
            return false;
        }

        return LoadJSONText(textAsset.text);
    }

    public bool LoadJSONText(string strText)
    {
        m_RootNode = JSON.Parse(strText);
        return IsValidRootNode();
    }

    public void SetJSONData(JSONNode rootNode)
    {
        m_RootNode = rootNode;
    }

    /// <summary>Writes RootNode as indented JSON to the path (its folder is made if missing).</summary>
    public void SaveJSONFile(string strPath)
    {
        if (m_RootNode == null || string.IsNullOrEmpty(strPath))
            return;

        string strDirectory = Path.GetDirectoryName(strPath);
        if (string.IsNullOrEmpty(strDirectory) == false)
            Directory.CreateDirectory(strDirectory);

        File.WriteAllText(strPath, m_RootNode.ToString(4));
    }

    /// <summary>Adds an empty object under strName to RootNode (making RootNode if there is none).</summary>
    public JSONNode MakeMainNode(string strName)
    {
        if (m_RootNode == null)
            m_RootNode = new JSONObject();

        JSONObject mainNode = new JSONObject();
        m_RootNode.Add(strName, mainNode);
        return mainNode;
    }

    /// <summary>The node under strName in RootNode, or null.</summary>
    public JSONNode GetMainNode(string strName)
    {
        if (m_RootNode == null)
            return null;

        JSONNode mainNode = m_RootNode[strName];
        if (mainNode == null)
            return null;

        return mainNode;
    }

    public JSONNode GetDataSet(int nKey, bool bCreate = false)
    {
        return GetDataSet(nKey.ToString(), bCreate);
    }

    /// <summary>
    /// The row of that key in the first main node (sheet) of RootNode that has it. With bCreate a
    /// missing row is added, empty, to the first main node.
    /// </summary>
    public JSONNode GetDataSet(string strKey, bool bCreate)
    {
        if (m_RootNode == null || strKey == null)
            return null;

        JSONObject firstMainNode = null;
        foreach (JSONNode mainNode in m_RootNode.Children)
        {
            JSONObject mainObject = mainNode as JSONObject;
            if (mainObject == null)
                continue;

            if (firstMainNode == null)
                firstMainNode = mainObject;

            if (mainObject.HasKey(strKey))
                return mainObject[strKey];
        }

        if (bCreate == false || firstMainNode == null)
            return null;

        JSONObject dataSet = new JSONObject();
        firstMainNode.Add(strKey, dataSet);
        return dataSet;
    }

    /// <summary>The float under strSubKey in the row nKey (see GetDataSet), 0 if either is missing.</summary>
    public float GetDataFloat(int nKey, string strSubKey)
    {
        return GetDataFloat(GetDataSet(nKey, false), strSubKey);
    }
    #endregion

    // =========================================================================
    #region Read
    /// <summary>The node under strKey, or null when node is not an object, the key is missing or holds JSON null.</summary>
    private static JSONNode _GetValue(JSONNode node, string strKey)
    {
        JSONObject dicNode = node as JSONObject;
        if (dicNode == null || strKey == null || dicNode.HasKey(strKey) == false)
            return null;

        JSONNode value = dicNode[strKey];
        if (value is JSONNull)
            return null;

        return value;
    }

    public static bool ContainsKey(JSONNode node, string strKey)
    {
        JSONObject dicNode = node as JSONObject;
        return dicNode != null && strKey != null && dicNode.HasKey(strKey);
    }

    public static JSONNode GetDataObject(JSONNode node, string strKey)
    {
        return _GetValue(node, strKey);
    }

    public static T GetDataObject<T>(JSONNode node, string strKey) where T : JSONNode
    {
        return _GetValue(node, strKey) as T;
    }

    public static int GetDataInt(JSONNode node, string strKey)
    {
        JSONNode value = _GetValue(node, strKey);
        return value == null ? 0 : value.AsInt;
    }

    public static int GetDataInt(JSONNode node, Enum key)
    {
        return GetDataInt(node, key.ToString());
    }

    public static long GetDataLong(JSONNode node, string strKey)
    {
        JSONNode value = _GetValue(node, strKey);
        return value == null ? 0L : value.AsLong;
    }

    public static float GetDataFloat(JSONNode node, string strKey)
    {
        JSONNode value = _GetValue(node, strKey);
        return value == null ? 0f : value.AsFloat;
    }

    public static float GetDataFloat(JSONNode node, Enum key)
    {
        return GetDataFloat(node, key.ToString());
    }

    public static double GetDataDouble(JSONNode node, string strKey)
    {
        JSONNode value = _GetValue(node, strKey);
        return value == null ? 0.0 : value.AsDouble;
    }

    /// <summary>true/false, or a number that is not 0 (flags are also written as 1 and 0).</summary>
    public static bool GetDataBool(JSONNode node, string strKey)
    {
        JSONNode value = _GetValue(node, strKey);
        return value == null ? false : value.AsBool;
    }

    public static string GetDataString(JSONNode node, string strKey)
    {
        JSONNode value = _GetValue(node, strKey);
        return value == null ? string.Empty : value.Value;
    }

    public static string GetDataString(JSONNode node, Enum key)
    {
        return GetDataString(node, key.ToString());
    }

    /// <summary>A vector written as text "(x, y, z)".</summary>
    public static Vector3 GetDataVector3(JSONNode node, string strKey)
    {
        string strValue = GetDataString(node, strKey).Trim();
        if (string.IsNullOrEmpty(strValue))
            return Vector3.zero;

        string[] arrStr = strValue.Trim('(', ')').Split(',');
        float fx = 0, fy = 0, fz = 0;
        if (arrStr.Length > 0) float.TryParse(arrStr[0], NumberStyles.Float, CultureInfo.InvariantCulture, out fx);
        if (arrStr.Length > 1) float.TryParse(arrStr[1], NumberStyles.Float, CultureInfo.InvariantCulture, out fy);
        if (arrStr.Length > 2) float.TryParse(arrStr[2], NumberStyles.Float, CultureInfo.InvariantCulture, out fz);
        return new Vector3(fx, fy, fz);
    }

    public static List<string> GetDataArrayString(JSONNode node, string strKey)
    {
        List<string> listData = new List<string>();
        GetDataArrayString(node, strKey, ref listData, false);
        return listData;
    }

    /// <summary>
    /// Adds the items of the array under strKey to listData (made if null) as text. With bClear
    /// (the default) the list is emptied first, so a reused list holds only this array.
    /// </summary>
    public static void GetDataArrayString(JSONNode node, string strKey, ref List<string> listData, bool bClear = true)
    {
        if (listData == null)
            listData = new List<string>();
        if (bClear)
            listData.Clear();

        JSONArray arrayNode = _GetValue(node, strKey) as JSONArray;
        if (arrayNode == null)
            return;

        foreach (JSONNode item in arrayNode)
            listData.Add(item.Value);
    }

    /// <summary>As GetDataArrayString, for whole numbers.</summary>
    public static void GetDataArrayInt(JSONNode node, string strKey, ref List<int> listData, bool bClear = true)
    {
        if (listData == null)
            listData = new List<int>();
        if (bClear)
            listData.Clear();

        JSONArray arrayNode = _GetValue(node, strKey) as JSONArray;
        if (arrayNode == null)
            return;

        foreach (JSONNode item in arrayNode)
            listData.Add(item.AsInt);
    }

    /// <summary>Adds the items of the array to listData as text.</summary>
    public static void JSONToListString(JSONArray arrayNode, List<string> listData)
    {
        if (arrayNode == null || listData == null)
            return;

        foreach (JSONNode item in arrayNode)
            listData.Add(item.Value);
    }
    #endregion

    // =========================================================================
    #region Make
    public static JSONObject MakeDictionary()
    {
        return new JSONObject();
    }

    public static JSONArray MakeArray()
    {
        return new JSONArray();
    }

    /// <summary>A null list gives an empty array.</summary>
    public static JSONArray ListToJSON<T>(List<T> listData)
    {
        JSONArray arrayNode = new JSONArray();
        if (listData == null)
            return arrayNode;

        foreach (T item in listData)
            arrayNode.Add(_ToNode(item));

        return arrayNode;
    }

    public static JSONArray ArrayToJSON<T>(T[] arrData)
    {
        JSONArray arrayNode = new JSONArray();
        if (arrData == null)
            return arrayNode;

        foreach (T item in arrData)
            arrayNode.Add(_ToNode(item));

        return arrayNode;
    }

    /// <summary>Keys are written as text (an int key 3 becomes "3").</summary>
    public static JSONObject DicToJSON<TKey, TValue>(Dictionary<TKey, TValue> dicData)
    {
        JSONObject dicNode = new JSONObject();
        if (dicData == null)
            return dicNode;

        foreach (KeyValuePair<TKey, TValue> pair in dicData)
            dicNode.Add(Convert.ToString(pair.Key, CultureInfo.InvariantCulture), _ToNode(pair.Value));

        return dicNode;
    }

    private static JSONNode _ToNode(object value)
    {
        if (value == null) return new JSONNull();
        if (value is JSONNode) return (JSONNode)value;
        if (value is string) return new JSONString((string)value);
        if (value is bool) return new JSONBool((bool)value);
        if (value is long) return new JSONLong((long)value);
        if (value is int || value is short || value is byte || value is uint) return new JSONNumber(Convert.ToDouble(value));
        if (value is float) return new JSONNumber((float)value);
        if (value is double) return new JSONNumber((double)value);
        if (value is Enum) return new JSONNumber(Convert.ToInt64(value));
        return new JSONString(value.ToString());
    }
    #endregion
}
