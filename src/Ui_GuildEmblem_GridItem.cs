/*
 * A selectable emblem cell in a scrolling grid: Refresh sets the icon from EmblemIndex and shows
 * the selected and lock overlays from the current flags, Select and Cancel flip the selection and
 * redraw, and a click reports the cell to OnClickFunc unless the cell is locked.
 */
using UnityEngine;
using System;

public class Ui_GuildEmblem_GridItem : BaseScrollItem
{
    [SerializeField]
    private UISprite m_EmblemIcon;
    [SerializeField]
    private GameObject m_SelectedObject;
    [SerializeField]
    private GameObject m_LockObject;
    public int EmblemIndex;
    private bool IsSelected = false;
    [NonSerialized]
    public bool IsLocked = false;
    public int MyListNum = -1;
    public Action<int> OnClickFunc;
    public void Refresh()
    {
        if(m_EmblemIcon != null) { m_EmblemIcon.spriteName = GuildSettings.GetEmblemString(EmblemIndex); }
        if(m_SelectedObject != null) { m_SelectedObject.SetActive(IsSelected); }
        if(m_LockObject != null) { m_LockObject.SetActive(IsLocked); }
    }
    public void Select()
    {
        IsSelected = true;
        Refresh();
    }
    public void Cancel()
    {
        IsSelected = false;
        Refresh();
    }
    public void OnClickThis()
    {
        if(IsLocked == false)
        {
            // Reports MyListNum, the cell's list position (-1 until assigned), not EmblemIndex.
            if(OnClickFunc != null) { OnClickFunc(MyListNum); }
        }
    }
}
