/*
 * Floating virtual joystick drawn with OnGUI and fed by TouchChecker. The first finger to begin
 * claims it and places the background there. Later moves set the cursor offset, clamped and
 * applied through VirtualJoystickCursor. When the cursor goes beyond 80% of the background size on
 * an axis, the base shifts by the excess. Value reports the cursor's offset from the shifted base
 * divided by the background size. Update eases the drawn background toward the base, and one
 * static instance serves Value.
 */
using UnityEngine;

public class VirtualJoystick : MonoBehaviour
{
    //-------------------------------------------------------------------------------------------------------------------
    // public
    //-------------------------------------------------------------------------------------------------------------------
    public static Vector2 Value { get { if (s_instance == null) return Vector2.zero; return s_instance.GetValue(); } }
    public Vector2 GetValue()
    {
        Vector2 ret = Vector2.zero;

        if (m_visible)
        {
            Vector2 pos = m_cursor.GetPos();
            // Because Revise keeps the offset within 0.8 of the background size per axis, each
            // component stays within -0.8 to 0.8 while visible. Example: an offset of 40 on a
            // 100-wide background gives 0.4.
            ret = pos - (m_backPos + m_revisionPos);

            // 백그라운드 크기로 정규화 ( -1 ~ 1 사이의 값 )
            ret.x /= m_backSize.x;
            ret.y /= m_backSize.y;
        }

        return ret;
    }
    //-------------------------------------------------------------------------------------------------------------------
    // private
    //-------------------------------------------------------------------------------------------------------------------
    static VirtualJoystick s_instance = null;
    bool    m_visible;
    VirtualJoystickCursor   m_cursor;
    Texture m_texture;

    int     m_fingerId = -1;

    Vector2 m_backPos = Vector2.zero;
    Vector2 m_backSize = Vector2.zero;
    Vector2 m_backHalfSize = Vector2.zero;
    Vector2 m_revisionPos = Vector2.zero;

    Vector2 m_drawPos = Vector2.zero;

    //-------------------------------------------------------------------------------------------------------------------
    // method
    //-------------------------------------------------------------------------------------------------------------------
    void Awake()
    {
        s_instance = this;

        GUITexture back = GetComponent<GUITexture>();
        m_texture = back.texture;

        // Background size scales with screen width against an 800-pixel reference. On a 1600-wide
        // screen a 128-pixel texture becomes 256.
        float screenRate = ((float)Screen.width / (float)800);
        m_backSize.x = back.texture.width * screenRate;
        m_backSize.y = back.texture.height * screenRate;

        // 80% of the background size, used as the drag limit in both the clamp and Revise.
        m_backHalfSize = m_backSize * 0.8f;

        // A direct child with this name and a VirtualJoystickCursor component must exist.
        GameObject cursor = FindChild("VirtualJoystickCursor");
        m_cursor = cursor.GetComponent<VirtualJoystickCursor>();

        // Subscribed here and removed in OnDestroy.
        TouchChecker.AddListener(OnTouche);
    }
    void Start() { }
    void Update()
    {
        float back2cursorLerpSpeed = 0.05f;
        float revisionLerpSpeed = 8.0f;

        // The factor is 0.05 × 8 = 0.4, so each frame the drawn position covers 40% of the
        // remaining gap: 100 becomes 60, then 36. The rate depends on frame rate.
        m_drawPos += ((m_backPos + m_revisionPos) - m_drawPos) * back2cursorLerpSpeed * revisionLerpSpeed;
    }

    void OnGUI()
    {
        if (m_texture == null) return;
        if (m_visible == false) return;

        // Touch y grows upward and GUI y grows downward, so y is flipped with Screen.height, and
        // the rectangle is centered on the draw position.
        Rect backRect = new Rect(m_drawPos.x - m_backSize.x * 0.5f, Screen.height - (m_drawPos.y + m_backSize.y * 0.5f), m_backSize.x, m_backSize.y);
        GUI.DrawTexture(backRect, m_texture, ScaleMode.ScaleToFit, true);
    }

    void OnTouche(TouchPhase type, int id, float x, float y, float dx, float dy)
    {
        // Only a Began touch claims a free joystick, and other fingers are ignored until that
        // finger lifts.
        if (m_fingerId == -1)
        {
            // The claiming Began falls straight into the block below in the same call.
            if (type == TouchPhase.Began) m_fingerId = id;
        }

        if (m_fingerId == id)
        {
            switch (type)
            {
                case TouchPhase.Began:
                    m_backPos.x = x;
                    m_backPos.y = y;
                    m_cursor.SetPos(m_backPos.x, m_backPos.y);
                    m_revisionPos = Vector2.zero;
                    m_drawPos.x = m_backPos.x;
                    m_drawPos.y = m_backPos.y;
                    SetVisible(true);
                    break;

                case TouchPhase.Moved:
                    Vector2 delta = new Vector2(dx, dy);
                    // The magnitude is clamped with the x limit on both axes. Example: size
                    // (100,50) gives limit 80, so an offset of (0,60) stays, and Revise then trims
                    // y.
                    if (delta.magnitude > m_backHalfSize.x)
                    {
                        delta.Normalize();
                        delta *= m_backHalfSize.x;
                    }
                    // dx and dy are totals from the touch start, so the cursor offset is replaced
                    // rather than added to.
                    m_cursor.MovePos(delta.x, delta.y);
                    Revise();
                    break;

                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    // Ending or cancelling releases the finger, recentres everything to zero and
                    // hides the joystick.
                    m_backPos = Vector2.zero;
                    m_revisionPos = Vector2.zero;
                    m_cursor.SetPos(0, 0);
                    m_fingerId = -1;
                    SetVisible(false);
                    break;
            }
        }
    }



    void OnDestroy()
    {
        TouchChecker.RemoveListener(OnTouche);

        s_instance = null;
    }
    /// <summary>
    /// Shifts the base on each axis where the cursor lies beyond the limit. Example: a y offset of
    /// 60 against limit 40 moves the base 20, leaving 40, which reads as 0.8.
    /// </summary>
    void Revise()
    {
        Vector2 pos = m_cursor.GetPos();
        float x = pos.x - (m_backPos.x + m_revisionPos.x);
        float y = pos.y - (m_backPos.y + m_revisionPos.y);
        float xAbs = Mathf.Abs(x);
        float yAbs = Mathf.Abs(y);

        if (xAbs > m_backHalfSize.x)
        {
            m_revisionPos.x += GetRevision(xAbs, x, m_backHalfSize.x);
        }

        if (yAbs > m_backHalfSize.y)
        {
            m_revisionPos.y += GetRevision(yAbs, y, m_backHalfSize.y);
        }
    }

    float GetRevision(float dist, float delta, float size)
    {
        // The excess past the limit takes the sign of the offset: dist 60, size 40 and delta -60
        // give -20.
        float revision = dist - size;

        if (delta < 0.0f)
            revision = -revision;

        return revision;
    }

    void SetVisible(bool visible)
    {
        m_visible = visible;
        m_cursor.SetVisible(visible);
    }

    GameObject FindChild(string name)
    {
        // Only direct children are searched, and the first name match wins.
        foreach (Transform child in transform)
        {
            if (child.gameObject.name == name)
            {
                return child.gameObject;
            }
        }

        return null;
    }
}
