/*
 * One selectable cell in the emblem grid. It shows an icon and/or an outline sprite looked up by
 * index through the emblem manager, plus a lock overlay and a selection highlight. A click is
 * passed to the registered callback only while the cell is unselected. UIInit returns the cell to
 * an empty, unselected and unlocked state before the owner fills it.
 */
using UnityEngine;

public class Ui_Represent_GridItem : BaseScrollItem
{
    public delegate void OnSelectMethod(Ui_Represent_GridItem selGrid);

    [SerializeField]
    private UISprite m_EmblemIcon = null;
    [SerializeField]
    private UISprite m_EmblemOutline = null;

    [SerializeField]
    private UISprite m_SelectedOutline = null;

    /// <summary>
    /// These tints are serialized but nothing in this class reads them.
    /// </summary>
    [SerializeField]
    private Color m_SelectedTint = new Color();
    [SerializeField]
    private Color m_UnselectedTint = Color.white;

    [SerializeField]
    private GameObject m_LockObject = null;

    private bool m_isSelected = false;

    private int? m_EmblemIconIndex = null;
    private int? m_EmblemOutlineIndex = null;

    /// <summary>
    /// Starts as true so that UIInit's IsLocked = false actually changes the value and hides the
    /// lock object.
    /// </summary>
    private bool m_IsLocked = true;

    private OnSelectMethod m_OnSelMethod = null;


    public int? Icon {
        get {
            return m_EmblemIconIndex;
        }
        // Zero or negative values are stored as null, which hides the sprite; for example, Icon =
        // 0 reads back as null. A positive index sets the sprite name from the emblem manager, or
        // an empty name if there is no data for it.
        set {
            if(value != null && value <= 0)
            {
                m_EmblemIconIndex = null;
            }
            else
            {
                m_EmblemIconIndex = value;
            }

            if(m_EmblemIconIndex != null)
            {
                if(m_EmblemIcon != null)
                {
                    string iconSpriteName = string.Empty;
                    iconSpriteName = GetIconName((int)m_EmblemIconIndex);

                    m_EmblemIcon.spriteName = iconSpriteName;
                    m_EmblemIcon.gameObject.SetActive(true);
                }
            }
            else
            {
                if(m_EmblemIcon != null)
                {
                    m_EmblemIcon.gameObject.SetActive(false);
                }
            }
        }
    }
    public int? Outline {
        get
        {
            return m_EmblemOutlineIndex;
        }
        // Same rule as Icon: a value of 0 or less becomes null and hides the outline sprite.
        set
        {
            if (value != null && value <= 0)
            {
                m_EmblemOutlineIndex = null;
            }
            else
            {
                m_EmblemOutlineIndex = value;
            }

            if (m_EmblemOutlineIndex != null)
            {
                if (m_EmblemOutline != null)
                {
                    string ioutlineSpriteName = string.Empty;
                    ioutlineSpriteName = GetOutlineName((int)m_EmblemOutlineIndex);

                    m_EmblemOutline.spriteName = ioutlineSpriteName;
                    m_EmblemOutline.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_EmblemOutline != null)
                {
                    m_EmblemOutline.gameObject.SetActive(false);
                }
            }
        }
    }

    public bool IsLocked
    {
        get {
            return m_IsLocked;
        }
        // Setting the same value returns early, so the lock object is only toggled when the state
        // actually changes.
        set {
            if (m_IsLocked == value)
                return;

            m_IsLocked = value;
            if (m_LockObject != null)
                m_LockObject.SetActive(m_IsLocked);
        }
    }

    /// <summary>
    /// Unlike IsLocked, this always writes the flag and updates the highlight, even when the value
    /// is unchanged.
    /// </summary>
    public void SetSelect(bool isSelected)
    {
        m_isSelected = isSelected;

        if (m_SelectedOutline != null)
        {
            m_SelectedOutline.gameObject.SetActive(m_isSelected);
        }
    }

    public void SetOnSelectFunc(OnSelectMethod selectFunc)
    {
        m_OnSelMethod = selectFunc;
    }

    /// <summary>
    /// Ignoring clicks on a selected cell keeps the owner from handling a selection that did not
    /// change.
    /// </summary>
    public void OnClickGrid()
    {
        if (!m_isSelected)
        {
            if (m_OnSelMethod != null)
                m_OnSelMethod(this);
        }
    }

    /// <summary>
    /// Returns an empty string when the emblem manager has no data for the index.
    /// </summary>
    public string GetIconName(int iconIndex)
    {
        EmblemTemplateData iconData = BaseManager<EmblemManager>.Instance.GetEmblemIconData(iconIndex);
        if (iconData == null)
            return string.Empty;

        return iconData.SpriteName;
    }
    public string GetOutlineName(int outlineIndex)
    {
        EmblemTemplateData outlineData = BaseManager<EmblemManager>.Instance.GetEmblemOutlineData(outlineIndex);
        if (outlineData == null)
            return string.Empty;

        return outlineData.SpriteName;
    }

    /// <summary>
    /// Clears in the order selection, icon, outline, lock; setting both layers to null hides their
    /// sprites, and unlocking hides the lock overlay.
    /// </summary>
    public void UIInit()
    {
        this.SetSelect(false);
        this.Icon = null;
        this.Outline = null;
        this.IsLocked = false;
    }
}
