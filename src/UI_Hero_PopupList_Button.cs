/*
 * A sort-criterion button that records its sibling order on Start so the list can restore it, and
 * slides from the local origin to wherever the grid last placed it.
 */
using UnityEngine;

public class UI_Hero_PopupList_Button : MonoBehaviour
{
    [SerializeField]
    public ePopupListType m_ePopupListType;

    [SerializeField]
    public TweenPosition m_TweenPosition;

    int m_OriSiblingIndex;

    void Start()
    {
        m_OriSiblingIndex = transform.GetSiblingIndex();
    }

    public void SetSibleingIndex()
    {
        transform.SetSiblingIndex(m_OriSiblingIndex);
    }

    public void MoveTweenPosition()
    {
        m_TweenPosition.from = Vector3.zero;
        m_TweenPosition.to = transform.localPosition;
        m_TweenPosition.Play(true);
    }
}
