/*
 * Builds the set-item help list. Rows come from the CHA_ITEM_SET_HELP_TEMPLATE array in the loaded
 * "HELP_POPUP_TEMPLATE" JSON, and each row becomes a key-to-string dictionary. OnEnable creates
 * one grid item per row. It passes the values whose keys match the eSetInfoLabelType names, in
 * enum order, then lays out the table. OnDisable clears the parsed rows and destroys the items, so
 * each enable parses again and rebuilds. Awake and OnEnable parse only when the list is empty, so
 * the first showing does not parse twice.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

#region "UI_SetInfo_EventHandler_Definition"
// 세트정보 리스트에 있는 라벨 종류를 enum으로 나열  
// 순서주의 : enum 순서대로 세트정보 리스트의 순서에 반영하여야 함
public enum eSetInfoLabelType : int
{
    /// <summary>
    /// Each member's name is the JSON key read for that slot, and its value is the index into the
    /// label array.
    /// </summary>
    UI_SetInfo_Icon = 0,
    UI_SetInfo_Name,
    UI_SetInfo_Option_1,
    UI_SetInfo_Option_2,
}
#endregion

public class UI_SetInfo_EventHandler : MonoBehaviour
{
    private enum eSetInfoParseString : int
    {
        CHA_ITEM_SET_HELP_TEMPLATE,
    }

    [SerializeField]
    private GameObject m_GridParent;
    [SerializeField]
    private UITable m_ItemTable;
    [SerializeField]
    private GameObject m_GridPrefab;

    /// <summary>
    /// One dictionary per JSON row, mapping column names to values as strings.
    /// </summary>
    private List<Dictionary<string, string>> m_List_SetInfo = new List<Dictionary<string, string>>();

    /// <summary>
    /// Tracks the spawned rows so OnDisable can destroy them.
    /// </summary>
    private List<UI_SetInfo_GridItemHandler> m_ItemList = new List<UI_SetInfo_GridItemHandler>();

    #region - Private Method -
    // 세트 정보 리스트 파싱해서 리스트화하는 함수
    private void _LoadSetInfo_JSON()
    {
        if (m_List_SetInfo == null)
        {
            m_List_SetInfo = new List<Dictionary<string, string>>();
        }

        // 파싱시 json 파일 이름
        string strJsonCategory = "HELP_POPUP_TEMPLATE";
        JSONObject jsonObject = null;

        // When the category is not loaded, the list stays empty and OnEnable creates no rows.
        if (false == BaseManager<StringTable>.Instance.GetLoadedJSON(strJsonCategory, out jsonObject))
        {
            // 파싱할 json파일이 없을 경우 
            return;
        }

        JSONNode setTemplateNode = jsonObject[eSetInfoParseString.CHA_ITEM_SET_HELP_TEMPLATE.ToString()];
        if (setTemplateNode.Tag == JSONNodeType.None)
        {
            // 파싱할 json파일은 있으나 파싱하고자 하는 이름이 없는 경우
            return;
        }

        // Each array element is read as a JSON object whose keys become the dictionary keys.
        JSONArray rows = setTemplateNode.AsArray;
        foreach (JSONNode node in rows)
        {
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            JSONObject column = node as JSONObject;

            foreach (KeyValuePair<string, JSONNode> item in column)
            {
                tempDic.Add(item.Key, item.Value);
            }

            m_List_SetInfo.Add(tempDic);
        }
        return;
    }
    #endregion

    #region - Unity Callback -
    public void Awake()
    {
        // json 파일 파싱해서 맵에 저장
        if (null == m_List_SetInfo || 0 == m_List_SetInfo.Count)
        {
            _LoadSetInfo_JSON();
        }
    }

    public void OnEnable()
    {
        if (null == m_ItemList)
        {
            m_ItemList = new List<UI_SetInfo_GridItemHandler>();
        }
        m_ItemList.Clear();

        if (null == m_List_SetInfo || 0 == m_List_SetInfo.Count)
        {
            _LoadSetInfo_JSON();
        }

        if (null == m_GridPrefab || null == m_GridParent)
        {
            return;
        }

        // 파싱한 세트 정보 수에 맞춰 ui 그리드 생성
        for (int i = 0; i < m_List_SetInfo.Count; i++)
        {
            GameObject grid = NGUITools.AddChild(m_GridParent, m_GridPrefab);
            if (null == grid)
            {
                continue;
            }

            UI_SetInfo_GridItemHandler itemHandler = grid.GetComponent<UI_SetInfo_GridItemHandler>();
            if (null == itemHandler)
            {
                continue;
            }

            // Option_2 + 1 gives 4 slots. A new enum member after Option_2 must also replace it in
            // these size expressions.
            string[] arrLabelForSet = new string[(int)(eSetInfoLabelType.UI_SetInfo_Option_2 + 1)];
            for (int j = 0; j < (int)(eSetInfoLabelType.UI_SetInfo_Option_2 + 1); j++)
            {
                // Looks up each slot by enum name: j = 2 reads the key "UI_SetInfo_Option_1".
                bool bSuccessFlag = m_List_SetInfo[i].TryGetValue(((eSetInfoLabelType)j).ToString(), out arrLabelForSet[j]);
                if (!bSuccessFlag)
                {
                    // ex. set3속성과 set4속성중 속성이 하나만 있을 경우, 없는 속성에 해당하는 label내용은 비게 됨.
                    arrLabelForSet[j] = string.Empty;
                }
            }

            itemHandler.SetInfo(arrLabelForSet);
            m_ItemList.Add(itemHandler);
        }

        if (null != m_ItemTable)
        {
            m_ItemTable.Reposition();
        }
    }

    public void OnDisable()
    {
        // Clearing the rows here makes the next OnEnable parse the JSON again.
        m_List_SetInfo.Clear();
        foreach (UI_SetInfo_GridItemHandler item in m_ItemList)
        {
            GameObject.Destroy(item.gameObject);
        }

        m_ItemList.Clear();
    }
    #endregion

    // 닫기 버튼 이벤트
    #region "XButton Event"
    public void OnClickXButton()
    {
        // The close button advances the UIManager flow with Next.
        BaseManager<UIManager>.Instance.Next();
    }
    #endregion
}
