// Stands in for NGUI (UIAnchor): keeps its object on a side of a container widget. There is no
// screen, so without a container it stays where it is.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public Camera uiCamera;
    /// <summary>The widget whose side the object keeps to.</summary>
    public GameObject container;
    public Side side = Side.Center;
    /// <summary>Places the object once, then turns itself off.</summary>
    public bool runOnlyOnce = true;

    void Update()
    {
        UIWidget w = container != null ? container.GetComponent<UIWidget>() : null;
        if (w != null)
        {
            Vector3[] c = w.worldCorners;
            float fx = 0.5f, fy = 0.5f;
            if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) fx = 0f;
            else if (side == Side.TopRight || side == Side.Right || side == Side.BottomRight) fx = 1f;
            if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) fy = 0f;
            else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) fy = 1f;
            Vector3 p = new Vector3(Mathf.Lerp(c[0].x, c[2].x, fx), Mathf.Lerp(c[0].y, c[2].y, fy), transform.position.z);
            transform.position = p;
        }
        if (runOnlyOnce) enabled = false;
    }
}
