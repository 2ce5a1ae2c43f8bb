using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public struct stMainCostumeViewInfo
{
    public string Key;
    public List<int> itemSubTypeList;
    public int nSortOrder;

    /// <summary>
    /// Builds one costume-view table row; a null node gives an empty list and sort order 0.
    /// </summary>
    public stMainCostumeViewInfo(string key, SimpleJSON.JSONNode nodeData)
    {
        itemSubTypeList = new List<int>();

        nSortOrder = 0;

        Key = key;

        // Null is allowed while the table does not yet exist, and the defaults set above are kept.
        if (nodeData == null)
        {
            // 테이블이 아직 없는 상황을 위해서,
            // 비어있는 nodeData를 넘길 수 있어야 한다. (실패할 테이블 미리 잡혀있는것)
            return;
        }

        nSortOrder = JSONDataStruct.GetDataInt(nodeData, "SORT_ORDER");

        JSONDataStruct.GetDataArrayInt(nodeData, "SUB_TYPE_LIST", ref itemSubTypeList, true);
    }

}
