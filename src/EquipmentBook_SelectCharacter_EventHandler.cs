/*
 * Holds a character tree index chosen through a row of character tabs. Init starts from the user's
 * selected tree index and turns on the matching tab. Clicking a tab replaces the index, which is
 * then available through SELCET_CHARACTER_TREE_INDEX.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentBook_SelectCharacter_EventHandler : MonoBehaviour
{
    [SerializeField]
    private List<UIToggle> m_SelectCharacterTabList = new List<UIToggle>();

    [SerializeField]
    private List<UISelectedButtonScale> m_UISelectedButtonScaleList = new List<UISelectedButtonScale>();

    public int SELCET_CHARACTER_TREE_INDEX{ get; set; }

    public void Init()
    {
        SELCET_CHARACTER_TREE_INDEX = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

        for (int i = 0; i < m_SelectCharacterTabList.Count; i++)
            m_SelectCharacterTabList[i].Set(false, false);

        // Kei selects tab 0 and Irene tab 1. Any other index falls to tab 2, so both lists need at
        // least three entries.
        if (SELCET_CHARACTER_TREE_INDEX == HavanaGlobal.KEI_TREE_INDEX)
        {
            m_SelectCharacterTabList[0].Set(true, false);
            m_UISelectedButtonScaleList[0].OnPress(true);
        }
        else if (SELCET_CHARACTER_TREE_INDEX == HavanaGlobal.IRENE_TREE_INDEX)
        {
            m_SelectCharacterTabList[1].Set(true, false);
            m_UISelectedButtonScaleList[1].OnPress(true);
        }
        else {
            m_SelectCharacterTabList[2].Set(true, false);
            m_UISelectedButtonScaleList[2].OnPress(true);
        }


    }

    public void OnClickSelectCharacter()
    {
        for (int i = 0; i < m_SelectCharacterTabList.Count; i++)
        {
            // The tab is found by comparing the touched GameObject with each toggle. If nothing
            // matches or there is no current touch, the index stays unchanged.
            if (UICamera.currentTouch != null && UICamera.currentTouch.current == m_SelectCharacterTabList[i].gameObject)
            {
                SELCET_CHARACTER_TREE_INDEX = _GetTreeIndex(i);
                return;
            }
        }
    }

    private int _GetTreeIndex(int index)
    {
        // Maps tab position to a tree index: 0 gives 1, 1 gives 101, 2 gives 201, and any other
        // position also gives 1.
        switch (index)
        {
            case 0:
                return 1;
            case 1:
                return 101;
            case 2:
                return 201;
            default:
                return 1;
        }
    }

}
