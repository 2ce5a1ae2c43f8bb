/*
 * Lets the user pick an emblem icon from a grid and save that choice to the server. OnEnable
 * records the user's saved icon and outline indices and calls Refresh, which rebuilds the hero
 * grid from the cached emblem list. Each cell is locked if the user does not own it, and
 * highlighted if it matches the saved choice. Clicking a cell calls back into _SelectGrid, which
 * moves the highlight and updates the current indices. OnClickConfirm compares those indices with
 * the ones saved on enable and sends a change request only for a valid owned choice; the reply
 * handler then advances the UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ui_Represent_EventHandler : MonoBehaviour
{
    /// <summary>
    /// Refresh uses this to pick the frame to show: the hero-only frame when true, the master
    /// extension frame when false.
    /// </summary>
    [SerializeField]
    private bool m_IsHeroOnly = true;

    [SerializeField]
    private GameObject m_GridPrefab = null;
    [SerializeField]
    private ScrollGridView m_HeroGrid = null;
    [SerializeField]
    private ScrollGridView m_MasterGrid = null;

    [SerializeField]
    private GameObject m_FrameHeroOnly = null;
    [SerializeField]
    private GameObject m_FrameMasterExtension = null;

    /// <summary>
    /// Saved indices captured in OnEnable; OnClickConfirm compares the current pair against these
    /// to decide whether a request is needed at all.
    /// </summary>
    private int m_PrevIconIndex = 0;
    private int m_PrevOutlineIndex = 0;

    private int m_CurIconIndex = 0;
    private int m_CurOutlineIndex = 0;

    private Ui_Represent_GridItem m_CurSelGrid = null;

    /// <summary>
    /// Static, so every instance shares it and it survives re-enabling; it is filled once from the
    /// icon dictionary, and later Refresh calls only re-sort it.
    /// </summary>
    private static List<EmblemTemplateData> m_CachedTotalEmblem = null;

    private const string str_OnChangedKey = "STRING_KEY_REPRESENT_CHANGED";

    private Action m_OnConfirmMethod = null;
    public void OnEnable()
    {
        // Both pairs start equal, so confirming without picking anything skips the network call
        // and just advances the UI.
        m_PrevIconIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemIconIndex;
        m_PrevOutlineIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemOutlineIndex;

        m_CurIconIndex = m_PrevIconIndex;
        m_CurOutlineIndex = m_PrevOutlineIndex;

        Refresh();
        BaseManager<UIManager>.Instance.SetAccountInfoModeBackButton(SetBackButton);
    }

    private void SetBackButton()
    {
        // The back button advances the UI without sending, so an unconfirmed selection is
        // discarded.
        BaseManager<UIManager>.Instance.Next();
    }

    public void SetOnConfirmMethod(Action onConfirm)
    {
        m_OnConfirmMethod = onConfirm;
    }

    /// <summary>
    /// Builds one hero-grid cell for an emblem; it returns quietly if the grid, the prefab or the
    /// data is missing, or if the data type is NONE.
    /// </summary>
    private void _MakeEmblemGridItem(EmblemTemplateData emblemData)
    {
        if (m_HeroGrid == null)
            return;
        if (m_GridPrefab == null)
            return;
        if (emblemData == null || emblemData.DataType == eEmblemDataType.NONE)
            return;

        GameObject Obj = NGUITools.AddChild(m_HeroGrid.gameObject, m_GridPrefab);
        if (Obj == null)
            return;
        Ui_Represent_GridItem GridItem = Obj.GetComponent<Ui_Represent_GridItem>();
        // A prefab without the item component would leave an inert child in the grid, so the new
        // object is destroyed.
        if (GridItem == null)
        {
            GameObject.Destroy(Obj);
            return;
        }

        // Resets selection, sprites and lock first, so only the values set below decide the cell's
        // final look.
        GridItem.UIInit();
        m_HeroGrid.PushBack(GridItem);

        // Only one of the two layers is filled per cell; any other data type keeps both sprites
        // hidden as UIInit left them.
        if (emblemData.DataType == eEmblemDataType.ICON)
        {
            GridItem.Icon = emblemData.TemplateID;
            GridItem.Outline = null;
        }
        else if (emblemData.DataType == eEmblemDataType.OUTLINE)
        {
            GridItem.Icon = null;
            GridItem.Outline = emblemData.TemplateID;
        }

        GridItem.SetOnSelectFunc(_SelectGrid);

        if (_IsLockedEmblem(emblemData) == true)
        {
            GridItem.IsLocked = true;
        }
        else
        {
            GridItem.IsLocked = false;
        }

        // Compared against the user's saved indices rather than the current pick, so a rebuilt
        // grid highlights the stored choice; if several cells match, the last one built becomes
        // m_CurSelGrid.
        if (_IsSelectedEmblemData(emblemData))
        {
            GridItem.SetSelect(true);
            m_CurSelGrid = GridItem;
        }
        else
        {
            GridItem.SetSelect(false);
        }
    }
    /// <summary>
    /// A cell counts as locked when its TemplateID is missing from the owned list for its type;
    /// null and other types are never locked.
    /// </summary>
    private bool _IsLockedEmblem(EmblemTemplateData emblemData)
    {
        if (emblemData == null)
            return false;

        if (emblemData.DataType == eEmblemDataType.ICON)
        {
            if (!BaseManager<UserManager>.Instance.GetSelf().User_Instance.HAVE_EMBLEM_ICON_LIST.Contains(emblemData.TemplateID))
                return true;
        }
        else if (emblemData.DataType == eEmblemDataType.OUTLINE)
        {
            if (!BaseManager<UserManager>.Instance.GetSelf().User_Instance.HAVE_EMBLEM_OUTLINE_LIST.Contains(emblemData.TemplateID))
                return true;
        }
        return false;
    }
    private bool _IsSelectedEmblemData(EmblemTemplateData emblemData)
    {
        if (emblemData == null)
            return false;

        if (emblemData.DataType == eEmblemDataType.ICON)
        {
            if (BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemIconIndex == emblemData.TemplateID)
                return true;
        }
        else if (emblemData.DataType == eEmblemDataType.OUTLINE)
        {
            if (BaseManager<UserManager>.Instance.GetSelf().User_Instance.EmblemOutlineIndex == emblemData.TemplateID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Clears both grids, shows the frame that matches m_IsHeroOnly, then rebuilds the hero grid
    /// from ICON entries only.
    /// </summary>
    public void Refresh()
    {
        if (m_HeroGrid != null)
            m_HeroGrid.ClearData(true, false);
        if (m_MasterGrid != null)
            m_MasterGrid.ClearData(true, false);

        if (m_FrameHeroOnly != null)
            m_FrameHeroOnly.SetActive(m_IsHeroOnly);
        if (m_FrameMasterExtension != null)
            m_FrameMasterExtension.SetActive(!m_IsHeroOnly);

        if (m_CachedTotalEmblem == null)
        {
            m_CachedTotalEmblem = new List<EmblemTemplateData>();

            Dictionary<int, EmblemTemplateData> IconDict = BaseManager<EmblemManager>.Instance.EmblemIconDict;
            foreach (KeyValuePair<int, EmblemTemplateData> Pair in IconDict)
            {
                EmblemTemplateData IconData = Pair.Value;
                m_CachedTotalEmblem.Add(IconData);
            }
        }
        // The list is re-sorted on every call because the sort puts owned icons first, and
        // ownership may have changed since the last build.
        m_CachedTotalEmblem.Sort(new EmblemListSort());

        foreach (EmblemTemplateData emblemData in m_CachedTotalEmblem)
        {
            if (emblemData == null)
                continue;
            if (emblemData.DataType != eEmblemDataType.ICON)
                continue;

            _MakeEmblemGridItem(emblemData);
        }

        if (m_HeroGrid != null)
            m_HeroGrid.Reposition();
        if (m_MasterGrid != null)
            m_MasterGrid.Reposition();
    }

    /// <summary>
    /// Clicking the already selected cell changes nothing. An icon-only cell updates m_CurIconIndex
    /// and leaves m_CurOutlineIndex as it was.
    /// </summary>
    private void _SelectGrid(Ui_Represent_GridItem selGrid)
    {
        if (selGrid == null)
            return;
        if (m_CurSelGrid == selGrid)
            return;

        if (m_CurSelGrid != null)
            m_CurSelGrid.SetSelect(false);

        m_CurSelGrid = selGrid;
        m_CurSelGrid.SetSelect(true);

        if (selGrid.Icon.HasValue)
            m_CurIconIndex = selGrid.Icon.Value;
        if (selGrid.Outline.HasValue)
            m_CurOutlineIndex = selGrid.Outline.Value;
    }

    /// <summary>
    /// For example, with saved (3,0) and a pick of owned icon 5, the pair (5,0) differs and takes
    /// the icon-only branch, so a request is sent. If icon 5 is not owned, no request is sent and
    /// only Next runs.
    /// </summary>
    public void OnClickConfirm()
    {
        if (m_CurIconIndex != m_PrevIconIndex ||
            m_CurOutlineIndex != m_PrevOutlineIndex)
        {
            // Clearing both to zero is sent without any ownership check.
            if (m_CurIconIndex == 0 && m_CurOutlineIndex == 0)
            {
                BaseManager<NetworkManager>.Instance.SendChangeRepresentCharacter(m_CurIconIndex, m_CurOutlineIndex, OnReceiveChange);
                return;
            }
            else if (m_CurIconIndex != 0 && m_CurOutlineIndex != 0)
            {
                if (BaseManager<UserManager>.Instance.GetSelf().User_Instance.HAVE_EMBLEM_ICON_LIST.Contains(m_CurIconIndex) &&
                    BaseManager<UserManager>.Instance.GetSelf().User_Instance.HAVE_EMBLEM_OUTLINE_LIST.Contains(m_CurOutlineIndex))
                {
                    BaseManager<NetworkManager>.Instance.SendChangeRepresentCharacter(m_CurIconIndex, m_CurOutlineIndex, OnReceiveChange);
                    return;
                }
            }
            else if(m_CurIconIndex != 0)
            {
                if (BaseManager<UserManager>.Instance.GetSelf().User_Instance.HAVE_EMBLEM_ICON_LIST.Contains(m_CurIconIndex))
                {
                    BaseManager<NetworkManager>.Instance.SendChangeRepresentCharacter(m_CurIconIndex, m_CurOutlineIndex, OnReceiveChange);
                    return;
                }
            }
            else
            {
                if (BaseManager<UserManager>.Instance.GetSelf().User_Instance.HAVE_EMBLEM_OUTLINE_LIST.Contains(m_CurOutlineIndex))
                {
                    BaseManager<NetworkManager>.Instance.SendChangeRepresentCharacter(m_CurIconIndex, m_CurOutlineIndex, OnReceiveChange);
                    return;
                }
            }
        }
        // Reached when nothing changed or the chosen emblem is not owned; the UI advances without
        // a request.
        BaseManager<UIManager>.Instance.Next();
    }

    /// <summary>
    /// The reply body is ignored; success is read from the user's last packet result.
    /// </summary>
    private void OnReceiveChange(object recvBody)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_SUCCESSED)
        {
            // On success the confirm callback runs before the UI advances and the changed-notice
            // popup appears; on failure only Next runs.
            if (m_OnConfirmMethod != null)
                m_OnConfirmMethod.Invoke();

            BaseManager<UIManager>.Instance.Next();
            BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(str_OnChangedKey), null);
        }
        else
        {
            BaseManager<UIManager>.Instance.Next();
        }
    }
}

/// <summary>
/// Orders emblems with nulls first, then icons the user owns, then by ascending TemplateID; for
/// example, if only 7 is owned, IDs 9, 2, 7 sort as 7, 2, 9.
/// </summary>
public class EmblemListSort : IComparer<EmblemTemplateData>
{
    public int Compare(EmblemTemplateData x, EmblemTemplateData y)
    {
        if (x == null && y == null)
            return 0;
        else if (x == null)
            return -1;
        else if (y == null)
            return 1;

        if (x == y)
            return 0;

        // Ownership is checked against the icon list for every entry, whatever its data type.
        bool Ax = BaseManager<UserManager>.Instance.GetSelf().User_Instance.HAVE_EMBLEM_ICON_LIST.Contains(x.TemplateID);
        bool Ay = BaseManager<UserManager>.Instance.GetSelf().User_Instance.HAVE_EMBLEM_ICON_LIST.Contains(y.TemplateID);
        if (Ax != Ay)
            return Ax == true ? -1 : 1;

        if (x.TemplateID < y.TemplateID)
            return -1;
        else if (x.TemplateID > y.TemplateID)
            return 1;
        else
            return 0;
    }
}
