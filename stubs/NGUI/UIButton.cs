// Stands in for NGUI (UIButton): a button whose click runs its onClick delegates; it also swaps
// its sprite by state.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
    /// <summary>The button whose onClick runs now.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    string mNormalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    UISprite mSprite;

    /// <summary>False when the button is turned off, or its collider is.</summary>
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    /// <summary>The sprite of the normal state (the target sprite's own until set).</summary>
    public string normalSprite
    {
        get { if (!mInitDone) OnInit(); return mNormalSprite; }
        set
        {
            if (!mInitDone) OnInit();
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        mSprite = mWidget as UISprite;
        if (mSprite != null && mNormalSprite == null) mNormalSprite = mSprite.spriteName;
    }

    public override void SetState(State state, bool immediate)
    {
        base.SetState(state, immediate);
        switch (state)
        {
            case State.Hover: SetSprite(hoverSprite); break;
            case State.Pressed: SetSprite(pressedSprite); break;
            case State.Disabled: SetSprite(disabledSprite); break;
            default: SetSprite(mNormalSprite); break;
        }
    }

    void SetSprite(string sp)
    {
        if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp) mSprite.spriteName = sp;
    }

    /// <summary>The click: runs onClick while the button is enabled.</summary>
    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}
