/*
 * Fills the result screen's experience views from the logged-in user's main swap. Show activates
 * the object and rebuilds the views; Hide only deactivates it. Refresh clears every view, then
 * hands each usable character to the next free view in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultExp_EventHandler : MonoBehaviour
{
    [SerializeField]
    GameObject[] m_RTT_Pos;

    [SerializeField]
    ResultExp_View_EventHandler[] m_View_Info;

    [SerializeField]
    UILabel m_RankLabel;

    public void Show()
    {
        gameObject.SetActive(true);

        Refresh();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Refresh()
    {
        BaseSwapCharacter mainSwap = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
        if (mainSwap == null) return;

        List<GameCharacter> chars = mainSwap.GetCharacterArray();
        if (chars == null) return;

        // Every view is reset with nulls first. ResultExp_View_EventHandler.Refresh hides a view
        // whose data is null, so views left without a character stay hidden.
        foreach (ResultExp_View_EventHandler handler in m_View_Info)
        {
            handler.SetCharacter(null, null);
        }

        GameCharacter character = null;
        int viewIndex = 0;
        for (int i = 0; i < chars.Count; i++)
        {
            character = chars[i];
            if (character == null) continue;

            // Only characters whose Parent is an HaObject take a view. Skipped entries don't
            // advance viewIndex, so the shown characters stay packed from view 0; for example,
            // chars [A, null, C] fill views 0 and 1.
            HaObject haObject = character.Parent as HaObject;
            if (haObject == null) continue;

            if (m_View_Info != null && viewIndex < m_View_Info.Length)
            {
                // viewIndex is checked against the view count, so valid characters beyond the
                // views are not shown.
                m_View_Info[viewIndex].SetCharacter(haObject, haObject.InstanceData);
            }

            viewIndex++;
        }
    }

}
