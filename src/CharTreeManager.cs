/*
 * Loads the character tree template table into records keyed by INDEX, then builds one
 * CharTreeNode per record and sets each node's open flag. Lookups see data only after Load has
 * run. Node queries read m_WholeTreeDic, while the rank, stone and template-ID queries read
 * m_templates directly. Soul-stone queries follow a chain from tree index to character template,
 * enhance template, default stone ID and the local user's item count, and return a fallback value
 * at the first missing link.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class CharTreeManager : BaseManager<CharTreeManager>
{
    public Dictionary<int, CharTreeTemplateData> m_templates = new Dictionary<int, CharTreeTemplateData>();

    private Dictionary<int, CharTreeNode> m_HaveParentTreeDic = new Dictionary<int, CharTreeNode>();
    private Dictionary<int, CharTreeNode> m_NonParentTreeDic = new Dictionary<int, CharTreeNode>();
    //전체캐릭터
    private Dictionary<int, CharTreeNode> m_WholeTreeDic = new Dictionary<int, CharTreeNode>();

    public CharTreeManager()
    {
    }

    public override void Init()
    {
        LoadDataFile("CHARACTER_TREE_TEMPLATE", Load, eLoadDataPriority.NORMAL);
    }

    /// <summary>
    /// Each child of root must be a JSON array of template rows, and other children are skipped.
    /// Dictionary.Add throws on a repeated INDEX. Nodes are built only after all templates are
    /// read, and are then flagged open.
    /// </summary>
    public void Load(SimpleJSON.JSONNode root)
    {
        m_templates.Clear();

        if (root == null) return;

        foreach (SimpleJSON.JSONNode node in root.Children)
        {
            var array = node as SimpleJSON.JSONArray;

            if (array == null) continue;

            for (int i = 0; i < array.Count; ++i)
            {
                CharTreeTemplateData template = new CharTreeTemplateData(array[i]);
                m_templates.Add(template.INDEX, template);
            }
        }

        MakeWholeTree();
        MakeOpenTeamTreeByRoot();
    }


    /// <summary>
    /// m_WholeTreeDic is not cleared here, so its Add throws if a node with the same INDEX is
    /// already present.
    /// </summary>
    public void MakeWholeTree()
    {

        foreach (var template in m_templates)
        {
            CharTreeTemplateData data = template.Value;
            CharTreeNode node = new CharTreeNode();
            node.m_nIndex = data.INDEX;
            node.m_SubLobbyCamera = data.SUB_LOBBY_CAMERA;
            node.m_nCharacterType = data.CHARACTER_TYPE;
            node.m_nCharacterTemplate = data.CHARACTER_TEMPLATE;
			node.m_disablePrefabName = data.DISABLE_PREFAB_NAME;
            // Prefab names are copied into the node's own list, while the open-condition list
            // below is assigned by reference and stays shared with the template.
            node.m_listPrefabName.AddRange(data.PREFAB_NAME);
            node.m_nOpenConditionList = data.OPEN_CONDITION_ARRAY;
            node.m_nParentTreeIndex = data.PARENT_TREE_INDEX;
            node.m_nOpenCharacter = data.OPEN_CHARACTER;

            node.m_AssetBundleName = data.ASSETBUNDLE_NAME;

            m_WholeTreeDic.Add(data.INDEX, node);
        }
    }

    /// <summary>
    /// A node is open exactly when its index is non-negative: an index of -1 gives false, and 0 or
    /// 5 gives true.
    /// </summary>
    public bool IsOpenTeam(CharTreeNode charNode)
    {
        if (charNode.m_nIndex < 0)
            return false;

        bool bIsOpen = true;
        return bIsOpen;
    }

    /// <summary>
    /// Sets the flag on rootNode, then recurses depth first through m_nChildrenList, and always
    /// returns true.
    /// </summary>
    public bool MakeOpenTeamTree(CharTreeNode rootNode)
    {
        bool bIsOpen = true;
        if (bIsOpen == true)
        {
            rootNode.m_bOpen = IsOpenTeam(rootNode);
        }

        foreach (var ChildNode in rootNode.m_nChildrenList)
        {
            MakeOpenTeamTree(ChildNode);
        }

        return true;
    }

    /// <summary>
    /// Starts from every node in the dictionary, not only parentless ones, so a node that is also
    /// some node's child is flagged once per visit.
    /// </summary>
    public bool MakeOpenTeamTreeByRoot()
    {
        foreach (var WholeTree in m_WholeTreeDic)
        {
            CharTreeNode TreeNode = WholeTree.Value;
            MakeOpenTeamTree(TreeNode);
        }
        return true;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so a caller that changes it changes what every
    /// lookup here sees.
    /// </summary>
    public Dictionary<int, CharTreeNode> GetCharTree()
    {
        return m_WholeTreeDic;
    }

    public CharTreeNode GetCharTreeNode(int nIndex)
    {
        CharTreeNode Node = null;

        m_WholeTreeDic.TryGetValue(nIndex, out Node);
        return Node;
    }

    /// <summary>
    /// A linear scan that returns the first node, in dictionary enumeration order, whose prefab
    /// list holds the exact name, or null if none does.
    /// </summary>
    public CharTreeNode GetCharTreeNodeByPrefabName(string strPrefabName)
    {
        foreach (var WholeTreePair in m_WholeTreeDic)
        {
            if (WholeTreePair.Value.m_listPrefabName.Contains(strPrefabName))
            {
                return WholeTreePair.Value;
            }
        }

        return null;
    }

    public CharTreeNode GetCharTreeByTemplateID(int nTemplateID)
    {
        foreach (var WholeTreePair in m_WholeTreeDic)
        {
            if (WholeTreePair.Value.m_nCharacterTemplate == nTemplateID)
            {
                return WholeTreePair.Value;
            }
        }

        return null;
    }

    public int GetTreeCount()
    {
        return m_WholeTreeDic.Count;
    }


    /// <summary>
    /// Reads the template table and falls back to rank 1 for an unknown tree index.
    /// </summary>
    public int GetInitialRank(int treeIdx)
    {
        Dictionary<int, CharTreeTemplateData> templates = CharTreeManager.Instance.m_templates;

        if (templates == null) return 1;

        CharTreeTemplateData data;
        if (templates.TryGetValue(treeIdx, out data) == false)
            return 1;

        return data.OPEN_RANK;
    }

    /// <summary>
    /// Goes from tree index to character template, then to its enhance template via the
    /// ENHANCE_TABLE_ID string, then to that template's default stone ID; any missing step gives 0.
    /// </summary>
    public int GetSoulstoneID(int nTreeIndex)
    {
        Dictionary<int, CharTreeTemplateData> templates = CharTreeManager.Instance.m_templates;

        if (templates == null) return 0;

        CharTreeTemplateData data;
        if (templates.TryGetValue(nTreeIndex, out data) == false)
            return 0;

        CharacterTemplateData characterTemplate = CharacterManager.Instance.GetTemplate(data.CHARACTER_TEMPLATE);
        if(characterTemplate==null)
            return 0;

        CharacterEnhanceTemplate enhanceTemplate
            = CharacterEnhanceManager.Instance.GetCharacterEnhance(characterTemplate.GetString(eCharacterTemplateDataType.ENHANCE_TABLE_ID));

        if (enhanceTemplate == null)
            return 0;

        return enhanceTemplate.GetDefaultStoneID();
    }

    /// <summary>
    /// An unknown tree index gives int.MaxValue, not 0.
    /// </summary>
    public int GetReqSoulCount(int nTreeIndex)
    {
        Dictionary<int, CharTreeTemplateData> templates = CharTreeManager.Instance.m_templates;

        if (templates == null) return int.MaxValue;

        CharTreeTemplateData data;
        if (templates.TryGetValue(nTreeIndex, out data) == false)
            return int.MaxValue;

        return data.OPEN_REQUIRE_STONE;
    }

    /// <summary>
    /// There is no null check, so a null charInstData throws here.
    /// </summary>
    public int GetReqSoulCount(CharacterInstanceData charInstData)
    {
        return GetReqSoulCount(charInstData.TreeIndex);
    }

    public int GetCurSoulCount(CharacterInstanceData charInstData)
    {
        if (charInstData == null)
            return 0;

        return GetCurSoulCount(charInstData.CharacterTemplate);
    }

    /// <summary>
    /// Looks up the node dictionary, not the template table, so it finds only indices that
    /// MakeWholeTree has built.
    /// </summary>
    public int GetCurSoulCount(int nTreeIndex)
    {
        CharTreeNode node = GetCharTreeNode(nTreeIndex);
        if (node == null)
            return 0;

        CharacterTemplateData character = CharacterManager.Instance.GetTemplate(node.m_nCharacterTemplate);
        if (character == null)
            return 0;

        return GetCurSoulCount(character);
    }

    /// <summary>
    /// Follows the same enhance chain as GetSoulstoneID and ends in the local user's held count of
    /// that stone item; a missing enhance or item template gives 0.
    /// </summary>
    public int GetCurSoulCount(CharacterTemplateData characterTemplate)
    {
        if (characterTemplate == null)
            return 0;

        CharacterEnhanceTemplate enhanceTemplate
            = CharacterEnhanceManager.Instance.GetCharacterEnhance(characterTemplate.GetString(eCharacterTemplateDataType.ENHANCE_TABLE_ID));

        if (enhanceTemplate == null)
            return 0;
        
        BaseItemTemplate itemTemplate = ItemManager.Instance.GetItemTemplate(enhanceTemplate.GetDefaultStoneID());

        int nCount = 0;
        if (itemTemplate != null)
        {
            nCount = UserManager.Instance.GetSelf().Item_Instance.GetItemCount(itemTemplate.ItemTemplateID);
        }

        return nCount;
    }

    public int GetTemplateID_byTreeIndex(int nTreeIndex)
    {
        Dictionary<int, CharTreeTemplateData> templates = CharTreeManager.Instance.m_templates;

        if (templates == null) return int.MaxValue;

        CharTreeTemplateData data;
        if (templates.TryGetValue(nTreeIndex, out data) == false)
            return int.MaxValue;

        return data.CHARACTER_TEMPLATE;
    }
}
