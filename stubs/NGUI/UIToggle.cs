// Stands in for NGUI (UIToggle): a check box or tab. A click flips it, toggles of one group turn
// each other off, and every change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();
    /// <summary>The toggle whose onChange runs now.</summary>
    public static UIToggle current;

    /// <summary>Toggles of the same group other than 0 are exclusive.</summary>
    public int group = 0;
    /// <summary>The widget shown while the toggle is on (alpha 1) and hidden while it is off.</summary>
    public UIWidget activeSprite;
    public bool startsActive = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted;

    /// <summary>The state; before Start it is the state the toggle will start with.</summary>
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    public bool isChecked { get { return value; } }

    /// <summary>The toggle of the group that is on, or null.</summary>
    public static UIToggle GetActiveToggle(int group)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            UIToggle t = list[i];
            if (t != null && t.group == group && t.mIsActive) return t;
        }
        return null;
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive);
    }

    /// <summary>The click flips the toggle (a toggle of a group that is on stays on).</summary>
    void OnClick()
    {
        if (enabled && (!mIsActive || group == 0 || optionCanBeNone)) value = !value;
    }

    /// <summary>Sets the state; with <paramref name="notify"/> onChange runs when it changes.</summary>
    public void Set(bool state, bool notify = true)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mIsActive == state) return;

        if (group != 0 && state)
        {
            foreach (UIToggle t in list.ToArray())
                if (t != this && t != null && t.group == group) t.Set(false, notify);
        }

        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

        if (notify && current == null)
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }
}
