/*
 * Builds the troop selection list each time the object is enabled. It first splits TroopManager's
 * LIST_ALL_TROOPS by soldier type into attack, defence and support lists. Each list is then
 * ordered by property bucket and, within a bucket, by descending rank. One TroopSelectionNode per
 * character is instantiated under m_keiGrid, grouped in m_dicMasters under keys 1, 101 and 201,
 * and each node is told to show itself as a BATTLE node. Awake registers the game object as window
 * 1 in the parent panel's DIC_TROOP_WINDOWS and hides it, so the parent's window calls decide when
 * the list appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 최초 파티구성에서 주용병, 부용병 선택범위
/// </summary>

public class TroopSelection_EventHandler : MonoBehaviour
{
	[SerializeField]
	private GameObject m_TroopPrefab = null;
    [SerializeField]
    private UIGrid m_keiGrid = null;
    [SerializeField]
    private UIGrid m_ireneGrid = null;
    [SerializeField]
    private UIGrid m_leahGrid = null;
    [SerializeField]
    private UIWidget m_keiScrollTouch = null;
    [SerializeField]
    private UIWidget m_ireneScrollTouch = null;
    [SerializeField]
    private UIWidget m_leahScrollTouch = null;
    [SerializeField]
    private UIScrollBar m_keiScrollBar = null;
    [SerializeField]
    private UIScrollBar m_ireneScrollBar = null;
    [SerializeField]
    private UIScrollBar m_LeahScrollBar = null;
    private TroopDetail_BasePanel_EventHandler m_baseWindow = null;
    public TroopDetail_BasePanel_EventHandler TROOP_DETAIL_BASE_WINDOW
    {
        get
        {
            if (m_baseWindow == null)
                m_baseWindow = transform.GetComponentInParent<TroopDetail_BasePanel_EventHandler>();
            return m_baseWindow;
        }
    }

    /// <summary>
    /// Ordered output of _SortbyProperty for attack, defence and support respectively; AddToGrids
    /// empties them once their nodes are built.
    /// </summary>
    private List<CharacterInstanceData> m_listKeiChars = new List<CharacterInstanceData>();
    private List<CharacterInstanceData> m_listIreneChars = new List<CharacterInstanceData>();
    private List<CharacterInstanceData> m_listLeahChars = new List<CharacterInstanceData>();

    /// <summary>
    /// Soldier-type buckets, cleared and refilled by AddCharInstData on each enable.
    /// </summary>
    private List<CharacterInstanceData> m_listAttack = new List<CharacterInstanceData>();
    private List<CharacterInstanceData> m_listDefence = new List<CharacterInstanceData>();
    private List<CharacterInstanceData> m_listSupport = new List<CharacterInstanceData>();
    /// <summary>
    /// Per-property scratch buckets, used within a single _SortbyProperty call and emptied by
    /// ClearList at the end of it.
    /// </summary>
    private List<CharacterInstanceData> m_listPro_Fire = new List<CharacterInstanceData>();
    private List<CharacterInstanceData> m_listPro_Ice = new List<CharacterInstanceData>();
    private List<CharacterInstanceData> m_listPro_Natural = new List<CharacterInstanceData>();

    /// <summary>
    /// Holds every node created by _SortByLeader, across all group keys.
    /// </summary>
    private List<TroopSelectionNode> listNodes_All = new List<TroopSelectionNode>();
    /// <summary>
    /// Maps the group keys 1, 101 and 201 to their nodes; RefreshNodes walks this. _SortByLeader
    /// appends to an existing list when a key is already present.
    /// </summary>
    private Dictionary<int, List<TroopSelectionNode>> m_dicMasters = new Dictionary<int, List<TroopSelectionNode>>();
    private List<TroopSelectionNode> listNodes_kei = new List<TroopSelectionNode>();
    private List<TroopSelectionNode> listNodes_irene = new List<TroopSelectionNode>();
    private List<TroopSelectionNode> listNodes_leah = new List<TroopSelectionNode>();
    static System.Comparison<CharacterInstanceData> bcw;

    void Awake()
    {
        // Registering under key 1 lets the parent panel's HideAllWindows and ShowWindow calls
        // reach this object; it is then hidden right away.
        TROOP_DETAIL_BASE_WINDOW.DIC_TROOP_WINDOWS.Add(1 , this.gameObject);
        Toggler.ToggleObject(this.gameObject, false);
    }

    void OnEnable()
    {
        // Order matters: characters must be bucketed before AddToGrids sorts and instantiates
        // them, and nodes must exist before RefreshNodes fills their widgets.
        RefreshChars();
        AddToGrids();
        RefreshNodes();
        StartCoroutine(ResetScrollBar(m_keiScrollBar));
    }

    /// <summary>
    /// Sets the scroll bar to 0 right away, then yields once; nothing runs after the yield.
    /// </summary>
    private IEnumerator ResetScrollBar(UIScrollBar scrollBar)
    {
        scrollBar.value = 0;
        yield return null;
    }

    private void RefreshNodes()
    {
        // Updates every node in every group, skipping null lists and null nodes. Unity's == null
        // is also true for destroyed objects.
        foreach(var element in m_dicMasters)
        {
            if (element.Value == null)
                continue;
            foreach(var node in element.Value)
            {
                if (node == null)
                    continue;
                node.UpdateNode(eTroopNodeType.BATTLE);
            }
        }
    }

    private void RefreshChars()
    {
        AddCharInstData(); // 공격,방어,지원으로 나누어 리스트.
    }

    private void AddCharInstData()
    {
        
        // 전투캐릭터 생성
        m_listAttack.Clear();
        m_listDefence.Clear();
        m_listSupport.Clear();

        // Soldier type 1 goes to attack, 2 to defence and 3 to support; characters with any other
        // value are left out of all three lists.
        for (int i = 0; i < BaseManager<TroopManager>.Instance.LIST_ALL_TROOPS.Count; ++i)
        {
            CharacterTemplateData refChar1 = BaseManager<TroopManager>.Instance.LIST_ALL_TROOPS[i].CharacterTemplate;
            eCharacterSoldier nSoldier = 0;
            nSoldier = (eCharacterSoldier)refChar1.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);

            switch ((int)nSoldier)
            {
                case 1: // 공격
                    m_listAttack.Add(BaseManager<TroopManager>.Instance.LIST_ALL_TROOPS[i]);
                    break;
                case 2: // 방어
                    m_listDefence.Add(BaseManager<TroopManager>.Instance.LIST_ALL_TROOPS[i]);
                    break;
                case 3: // 지원
                    m_listSupport.Add(BaseManager<TroopManager>.Instance.LIST_ALL_TROOPS[i]);
                    break;
            }
        }
    }

    private void _RefreshScrollTouch(UIGrid targetGrid, UIWidget targetWidget)
    {
        if (targetGrid == null || targetWidget == null)
            return;
    }
    private void _RefreshScrollTouch(List<TroopSelectionNode> listNodes, UIWidget targetWidget)
    {
        if (listNodes == null)
            return;
        if (targetWidget == null)
            return;
    }

    /// <summary>
    /// Adds one prefab instance per character under targetGrid, assigns its data, and appends the
    /// node both to the group for nLeaderIndex (creating the group on first use) and to
    /// listNodes_All. The ref parameter is overwritten with the group's list, so the caller's field
    /// ends up referring to that same list. An instance without a TroopSelectionNode stays in the
    /// grid but joins no group.
    /// </summary>
    private void _SortByLeader(List<CharacterInstanceData> listChars, UIGrid targetGrid, int nLeaderIndex, ref List<TroopSelectionNode> listNodes)
    {
        for (int i = 0; i < listChars.Count; ++i)
        {
            GameObject itemGO = NGUITools.AddChild(targetGrid.gameObject, m_TroopPrefab);
            TroopSelectionNode node = itemGO.GetComponent<TroopSelectionNode>();
            if (node != null)
            {
                node.CHAR_INST_DATA = listChars[i];
                if (m_dicMasters.TryGetValue(nLeaderIndex, out listNodes))
                {
                    listNodes.Add(node);
                    listNodes_All.Add(node);
                }
                else
                {
                    listNodes = new List<TroopSelectionNode>();
                    listNodes.Add(node);
                    listNodes_All.Add(node);
                    m_dicMasters.Add(nLeaderIndex, listNodes);
                }
            }
        }
    }

    /// <summary>
    /// Buckets addChars by PROPERTY 1, 2 and 3, then appends each bucket in that order, sorted by
    /// descending rank, to listChars; other property values are dropped. Example: A (property 2,
    /// rank 3), B (property 1, rank 2) and C (property 1, rank 5) come out as C, B, A.
    /// </summary>
    private void _SortbyProperty(List<CharacterInstanceData> listChars, List<CharacterInstanceData> addChars)
    {
        for(int i =0 ; i < addChars.Count; i++)
        {
            CharacterTemplateData refChar1 = addChars[i].CharacterTemplate;
            eCharacterProperty nProperty = 0;
            nProperty = (eCharacterProperty)refChar1.GetInteger(eCharacterTemplateDataType.PROPERTY);

            switch ((int)nProperty)
            {
                case 1:
                    m_listPro_Fire.Add(addChars[i]);
                    break;
                case 2:
                    m_listPro_Ice.Add(addChars[i]);
                    break;
                case 3:
                    m_listPro_Natural.Add(addChars[i]);
                    break;

            }
        }
        // 여기까지 속성별로 분리
        _SortByRank(listChars, m_listPro_Fire);
        _SortByRank(listChars, m_listPro_Ice);
        _SortByRank(listChars, m_listPro_Natural);
        // Must run before the next _SortbyProperty call, otherwise the next soldier type would
        // also receive these characters.
        ClearList();
    }

    private void _SortByRank(List<CharacterInstanceData> listChars,List<CharacterInstanceData> addChars)
    {
        // Negating CompareTo sorts by rank from highest to lowest. List.Sort is unstable, so
        // characters of equal rank may come out in any order.
        addChars.Sort(delegate (CharacterInstanceData test1, CharacterInstanceData test2) { return -test1.Rank.CompareTo(test2.Rank); });
        for (int i= 0;i<addChars.Count;i++)
        {
            listChars.Add(addChars[i]);
        }
    }

    private void ClearList()
    {
        m_listPro_Fire.Clear();
        m_listPro_Ice.Clear();
        m_listPro_Natural.Clear();
    }

    private void AddToGrids()
    {
        // With no grid or prefab nothing is built, and the sorted lists are not filled.
        if (m_keiGrid == null)
            return;

        if (m_TroopPrefab == null)
            return;

        _SortbyProperty(m_listKeiChars, m_listAttack);
        _SortbyProperty(m_listIreneChars, m_listDefence);
        _SortbyProperty(m_listLeahChars, m_listSupport);

        // Old nodes are destroyed before new ones are built. All three groups go into m_keiGrid in
        // the order attack (1), defence (101), support (201), and Reposition runs once after all
        // are added.
        NGUITools.DestroyChildren(m_keiGrid.transform);

        _SortByLeader(m_listKeiChars, m_keiGrid, 1, ref listNodes_kei);
        _SortByLeader(m_listIreneChars, m_keiGrid, 101, ref listNodes_irene);
        _SortByLeader(m_listLeahChars, m_keiGrid, 201, ref listNodes_leah);

        m_listKeiChars.Clear();
        m_listIreneChars.Clear();
        m_listLeahChars.Clear();

        m_keiGrid.Reposition();
        _RefreshScrollTouch(m_keiGrid, m_keiScrollTouch);
    }

    /// <summary>
    /// Walks the character tree, skipping entries whose m_nCharacterType is not 2 or that have no
    /// prefab names. With a nonzero nLeaderIndex it also skips entries whose parent tree index
    /// differs, then calls AddUnlockedTroops with the same index.
    /// </summary>
    private void _AddTroopsToGrid(int nLeaderIndex = 0)
    {
        // character tree
        Dictionary<int, CharTreeNode> dicCharTree = BaseManager<CharTreeManager>.Instance.GetCharTree();
        foreach (KeyValuePair<int, CharTreeNode> element in dicCharTree)
        {
            // upper rank가 dummy
            if (element.Value.m_nCharacterType != 2)
                continue;
            // 프리팹은 dummy
            if (element.Value.m_listPrefabName.Count == 0)
                continue;

            // templata data 획득
            CharTreeNode node = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(element.Value.m_nIndex);
            int nParentTreeIndex = 0;
            if (node == null)
                continue;
            nParentTreeIndex = node.m_nParentTreeIndex;

            // 리더가 있는 경우
            bool bForLeader = false;
            if (nLeaderIndex != 0)
            {
                if (nLeaderIndex == nParentTreeIndex)
                {
                    bForLeader = true;
                }

                if (!bForLeader)
                    continue;
            }
        }
        AddUnlockedTroops(nLeaderIndex);
    }

    /// <summary>
    /// Returns true when any of the user's sub characters has the same TEMPLATE_INDEX string as the
    /// template, and false for an empty list; the match is a string comparison.
    /// </summary>
    private bool IsUnlocked(CharacterTemplateData template)
    {
        List<CharacterInstanceData> listChars = new List<CharacterInstanceData>();
        listChars = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false);
        foreach (CharacterInstanceData character in listChars)
        {
            int templateIndex = 0;
            int.TryParse(template.TEMPLATE_INDEX, out templateIndex);
            if (template.TEMPLATE_INDEX == character.CharacterTemplate.TEMPLATE_INDEX)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks the user's sub characters; with a nonzero nLeaderIndex it skips characters that have
    /// no tree node or whose parent tree index differs from it.
    /// </summary>
    private void AddUnlockedTroops(int nLeaderIndex = 0)
    {
        List<CharacterInstanceData> listChars = new List<CharacterInstanceData>();
        listChars = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false);
        foreach (CharacterInstanceData character in listChars)
        {
            // 리더 체크
            if (nLeaderIndex != 0)
            {
                CharTreeNode node = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(character.TreeIndex);
                int nParentTreeIndex = 0;

                if (node == null)
                    continue;

                nParentTreeIndex = node.m_nParentTreeIndex;
                if (nLeaderIndex != nParentTreeIndex)
                    continue;    
            }
        }
    }

    // 전투편성창 갯수구할때 썼던거
    public bool CharacterIsIncluded(int nTreeIndex)
    {
        // Returns true when any of the user's sub characters has this TreeIndex, and false when
        // none does or the list is empty.
        List<CharacterInstanceData> listChars = new List<CharacterInstanceData>();
        listChars = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false);
        foreach (CharacterInstanceData character in listChars)
        {
            if (character.TreeIndex == nTreeIndex)
            {
                return true;
            }
        }
        return false;
    }
}
