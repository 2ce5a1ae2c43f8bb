// Stands in for NGUI (UIInput): a text field. It keeps its value (shown on its label), runs
// onChange when the value changes and onSubmit when it is submitted.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose delegates run now.</summary>
    public static UIInput current;

    /// <summary>The label that shows the value.</summary>
    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    string mValue = "";

    public string value { get { return mValue; } set { Set(value, true); } }

    /// <summary>Old name of <see cref="value"/>.</summary>
    public string text { get { return value; } set { this.value = value; } }

    /// <summary>Sets the value; with <paramref name="notify"/> onChange runs when it changed.</summary>
    public void Set(string value, bool notify = true)
    {
        if (value == null) value = "";
        if (mValue == value) return;
        mValue = value;
        if (label != null) label.text = value;
        if (notify) Run(onChange);
    }

    /// <summary>Submits the value: runs onSubmit.</summary>
    public void Submit()
    {
        Run(onSubmit);
    }

    void Run(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = null; }
    }
}
