/*
 * Holds one node of a character tree: prefab names, item IDs for open conditions, child nodes, and
 * integer links to a parent tree index and a character template. The constructor gives every list
 * an empty instance, so callers can add to any list right away.
 */
using System.Collections.Generic;

/// <summary>
/// 캐릭터 트리구조.
/// </summary> 
public class CharTreeNode {

    public CharTreeNode()
    {
        m_nOpenConditionList = new List<int>();
        m_nChildrenList = new List<CharTreeNode>();

        m_listPrefabName = new List<string>();        

        // Starts at -1, while the other integer fields start at 0.
        m_nIndex = -1;
        m_disablePrefabName = string.Empty;

        m_SubLobbyCamera = string.Empty;

        m_nCharacterType = 0;
        m_nCharacterTemplate = 0;
        m_nParentTreeIndex = 0;
        m_nOpenCharacter = 0;
        m_AssetBundleName = string.Empty;
    }

    public string m_disablePrefabName;
    public int m_nIndex { get; set; }
    public string m_SubLobbyCamera;
    public List<string> m_listPrefabName; 
    public int m_nCharacterType;
    public bool m_bOpen { get; set; }
    // 오픈 조건 아이템 목록.
    public List<int> m_nOpenConditionList;

    // 자식 리스트.
    public List<CharTreeNode> m_nChildrenList;

    public int m_nCharacterTemplate;
    public int m_nParentTreeIndex;
    public int m_nOpenCharacter;
    public string m_AssetBundleName;

    /// <summary>
    /// 자식 추가
    /// </summary> 
    public void AddChild(CharTreeNode childTeam)
    {
        // Appends without checking for null or duplicates, and does not set the child's
        // m_nParentTreeIndex.
        m_nChildrenList.Add(childTeam);        
    }
}
