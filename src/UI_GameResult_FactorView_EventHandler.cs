/*
 * Rebuilds a grid of character entries for the local user's main swap each time the object is
 * enabled. The first entry of the character array comes first, then every non-null sub character
 * slot in slot order. Each entry is cloned from m_GridItem and receives its character through the
 * grid handler's Init before the grid is repositioned. OnClickOK only deactivates the object, so
 * the next enable builds the list again.
 */
using UnityEngine;

public class UI_GameResult_FactorView_EventHandler : CacheObject
{
    [SerializeField]
    GameObject m_GridItem;
    [SerializeField]
    UIGrid m_Grid;

    void OnEnable()
    {
        if (m_Grid == null || m_GridItem == null)
            return;

        // Old entries are destroyed first so that repeated enables do not stack duplicates.
        NGUITools.DestroyChildren(m_Grid.transform);

        BaseSwapCharacter swap = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

        var listCharacter = swap.GetCharacterArray();

        GameCharacter mainCharacter = null;
        // Only index 0 is used; an empty array skips the main entry but still lists sub
        // characters.
        if(listCharacter.Count > 0)
        {
            mainCharacter = listCharacter[0];

            if (mainCharacter != null)
            {
                GameObject gridObject = NGUITools.AddChild(m_Grid.gameObject, m_GridItem);
                if (gridObject != null)
                {
                    UI_Result_CharacterFactorView_Grid_EventHandler eventHandler = gridObject.GetComponent<UI_Result_CharacterFactorView_Grid_EventHandler>();
                    if (eventHandler != null)
                    {
                        eventHandler.Init(mainCharacter);
                    }
                }
            }
        }

        var subChara = swap.GetSubCharacter();
        // The loop starts at 1 and reads index i - 1, so it runs through every sub character
        // slot.
        for (int i = 1; i <= subChara.Length; ++i)
        {
            if (subChara[i - 1] == null)
                continue;

            GameObject gridObject = NGUITools.AddChild(m_Grid.gameObject, m_GridItem);
            if (gridObject != null)
            {
                UI_Result_CharacterFactorView_Grid_EventHandler eventHandler = gridObject.GetComponent<UI_Result_CharacterFactorView_Grid_EventHandler>();
                if (eventHandler != null)
                {
                    // A slot that is not a GameCharacter reaches Init as null through the as cast.
                    eventHandler.Init(subChara[i - 1] as GameCharacter);
                }
            }
        }
        m_Grid.Reposition();
    }

    public void OnClickOK()
    {
        SelfObject.SetActive(false);
    }
}
