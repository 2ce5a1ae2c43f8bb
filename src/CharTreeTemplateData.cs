/*
 * Holds one row of the character tree table, parsed field by field from a SimpleJSON object.
 * Several fields read differently named keys: CHARACTER_TEMPLATE from CHARACTER_ID, PREFAB_NAME
 * from CHARACTER_PF and PARENT_TREE_INDEX from PARENTS_INDEX.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// Because this is a struct, a copy shares the same PREFAB_NAME and OPEN_CONDITION_ARRAY list
/// objects as the original.
/// </summary>
public struct CharTreeTemplateData
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _INDEX;

    public int INDEX
    {
        get { return this._INDEX; }
        set { this._INDEX = value; }
    }
    public string DISABLE_PREFAB_NAME;
    public string SUB_LOBBY_CAMERA;
    public int CHARACTER_TYPE;
    public int CHARACTER_TEMPLATE;
    public int PARENT_TREE_INDEX;
    public int OPEN_CHARACTER;
    public int OPEN_REQUIRE_STONE;
    public int OPEN_RANK;
    public List<string> PREFAB_NAME;
    public List<int> OPEN_CONDITION_ARRAY;


    public string ASSETBUNDLE_NAME;

    public CharTreeTemplateData(SimpleJSON.JSONNode node)
    {
        // Zeroes every field first, because a struct constructor may not call the INDEX property
        // setter until all fields are definitely assigned.
        this = new CharTreeTemplateData();
        OPEN_CONDITION_ARRAY = new List<int>();
        PREFAB_NAME = new List<string>();

        INDEX = node["INDEX"].AsInt;
        SUB_LOBBY_CAMERA = node["SUB_LOBBY_CAMERA"];
        DISABLE_PREFAB_NAME = node["DISABLE_CHARACTER_PF"];
        CHARACTER_TYPE = node["CHARACTER_TYPE"].AsInt;
        CHARACTER_TEMPLATE = node["CHARACTER_ID"].AsInt;

        SimpleJSON.JSONArray prefabList = node["CHARACTER_PF"].AsArray;

        foreach (SimpleJSON.JSONNode pref in prefabList)
        {
            string prefName = pref;
            PREFAB_NAME.Add(prefName);
        }

        GetArray(node["OPEN_CONDITIONS"].AsArray, OPEN_CONDITION_ARRAY);
        PARENT_TREE_INDEX = node["PARENTS_INDEX"].AsInt;
        OPEN_CHARACTER = node["OPEN_CHARACTER"].AsInt;
        OPEN_REQUIRE_STONE = node["OPEN_CHARACTER_REQUIRE_STONE"].AsInt;
        OPEN_RANK = node["OPEN_CHARACTER_RANK"].AsInt;

        ASSETBUNDLE_NAME = node["ASSETBUNDLE_NAME"];
    }

    /// <summary>
    /// Appends each element's integer value to outList, and the result is always true.
    /// </summary>
    private static bool GetArray(SimpleJSON.JSONArray jsonArray, List<int> outList)
    {
        for (int i = 0; i < jsonArray.Count; i++)
        {
            outList.Add(jsonArray[i].AsInt);
        }

        return true;
    }
}
