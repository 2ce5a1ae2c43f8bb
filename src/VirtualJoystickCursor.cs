/*
 * Cursor half of the virtual joystick. Its position is an anchor set by SetPos plus an offset set
 * by MovePos, and it is drawn with OnGUI at the texture's own size, centered on that point, while
 * visible. SetPos and SetVisible both clear the offset, so each new touch or visibility change
 * starts the cursor at its anchor.
 */
using UnityEngine;

public class VirtualJoystickCursor : MonoBehaviour
{
    //-------------------------------------------------------------------------------------------------------------------
    // public
    //-------------------------------------------------------------------------------------------------------------------
    public Vector2 GetPos() { return m_position + m_movePos; }
    public void SetPos(float x, float y) { m_position.x = x; m_position.y = y; m_movePos = Vector2.zero; }
    /// <summary>
    /// Overwrites rather than adds, so callers pass the total offset from the anchor.
    /// </summary>
    public void MovePos(float x, float y) {  m_movePos.x = x; m_movePos.y = y; }
    public void SetVisible(bool visible)
    {
        m_visible = visible;
        // Showing or hiding also returns the cursor to its anchor.
        m_movePos = Vector2.zero;
    }
    //-------------------------------------------------------------------------------------------------------------------
    // private
    //-------------------------------------------------------------------------------------------------------------------
    bool    m_visible;
    Texture m_texture;
    Vector2 m_position = Vector2.zero;
    Vector2 m_movePos = Vector2.zero;
    Vector2 m_size = Vector2.zero;
    //-------------------------------------------------------------------------------------------------------------------
    // method
    //-------------------------------------------------------------------------------------------------------------------
    void Awake()
    {
        // A GUITexture with a texture is required; its size is read once here.
        GUITexture cursor = GetComponent<GUITexture>();
        m_texture = cursor.texture;

        // Drawn at the texture's native size, without the screen-width scaling used for the
        // background.
        m_size.x = m_texture.width;
        m_size.y = m_texture.height;
    }

    void OnGUI()
    {
        if (m_texture == null) return;
        if (m_visible == false) return;

        Vector2 pos = GetPos();
        // Flips y from touch space to GUI space and centers the texture on the position.
        Rect cursorRect = new Rect(pos.x - m_size.x * 0.5f, Screen.height - (pos.y + m_size.y * 0.5f), m_size.x, m_size.y);
        GUI.DrawTexture(cursorRect, m_texture, ScaleMode.ScaleToFit, true);
    }

    void Start() { }
    void Update() { }
}
