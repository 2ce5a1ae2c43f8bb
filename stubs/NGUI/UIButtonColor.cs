// Stands in for NGUI (UIButtonColor): tints a target widget by the state of a button (normal,
// hover, pressed, disabled), as the press and hover events come.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    /// <summary>The object whose widget is tinted (this object when none is set).</summary>
    public GameObject tweenTarget;
    public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
    public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
    public Color disabledColor = Color.gray;

    protected State mState = State.Normal;
    protected Color mDefaultColor = Color.white;
    protected bool mInitDone;
    protected UIWidget mWidget;

    /// <summary>The colour of the normal state (the widget's own colour until set).</summary>
    public Color defaultColor
    {
        get { if (!mInitDone) OnInit(); return mDefaultColor; }
        set { if (!mInitDone) OnInit(); mDefaultColor = value; if (mState == State.Normal) SetColor(value); }
    }

    public State state { get { return mState; } set { SetState(value, false); } }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
        if (mWidget != null) mDefaultColor = mWidget.color;
    }

    protected virtual void Awake() { if (!mInitDone) OnInit(); }

    protected virtual void OnEnable()
    {
        if (!mInitDone) OnInit();
        SetState(isEnabled ? State.Normal : State.Disabled, true);
    }

    protected virtual void OnHover(bool isOver)
    {
        if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
    }

    protected virtual void OnDragOut() { if (isEnabled) SetState(State.Normal, false); }

    /// <summary>Puts the button into a state and tints its target at once.</summary>
    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        mState = state;
        switch (state)
        {
            case State.Hover: SetColor(hover); break;
            case State.Pressed: SetColor(pressed); break;
            case State.Disabled: SetColor(disabledColor); break;
            default: SetColor(mDefaultColor); break;
        }
    }

    void SetColor(Color c) { if (mWidget != null) mWidget.color = c; }
}
