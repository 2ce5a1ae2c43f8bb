// Stand-in for the Unity engine's uGUI (UnityEngine.UI) and canvas types: nothing is drawn; widgets
// keep their values, buttons keep their onClick listeners, and mesh effects edit real vertex lists.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// The uGUI widgets here are holders of their settings. Value setters clamp or truncate, and
    /// they raise their change events only when the value actually changes. ResetForClone gives a
    /// copy fresh events. RectTransform.rect is computed from sizeDelta, the anchors and the
    /// parent's rect, and Shadow rewrites a VertexHelper's triangle list.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    /// <summary>The transform of a UI element: anchors, pivot and size kept as set; its rect follows from them.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// Here this is just the x and y of localPosition. In Unity it is measured from the
        /// anchors' reference point, so the two agree only when that point is the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (parent is RectTransform p) { Vector2 ps = p.rect.size; size += Vector2.Scale(ps, anchorMax - anchorMin); }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        internal void CopyLayout(RectTransform o) { anchorMin = o.anchorMin; anchorMax = o.anchorMax; pivot = o.pivot; sizeDelta = o.sizeDelta; }
    }

    public static class RectTransformUtility
    {
        /// <summary>Whether a screen point falls in the rectangle (seen through <paramref name="cam"/>, or in screen space when null).</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null) return false;
            Vector3 local;
            if (cam == null) local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            else
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                Vector3 n = rect.rotation * Vector3.back;
                float denom = Vector3.Dot(ray.direction, n);
                if (Math.Abs(denom) < 1e-6f) return false;
                float t = Vector3.Dot(rect.position - ray.origin, n) / denom;
                local = rect.InverseTransformPoint(ray.GetPoint(t));
            }
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
    }

    /// <summary>Alpha and interaction flags for a UI subtree, kept as set.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
    }


    /// <summary>The legacy screen-space texture component: keeps its texture, colour and pixel inset.</summary>
    public sealed class GUITexture : Behaviour
    {
        /// <summary>
        /// texture has no setter and stays null here, unlike Unity's GUITexture, whose texture can
        /// be set.
        /// </summary>
        public Texture texture { get; }
    }

    public sealed class GUISkin : ScriptableObject { }

    /// <summary>Immediate-mode GUI: nothing is drawn and no click ever arrives.</summary>
    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static bool Button(Rect position, string text) { return false; }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The base of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
    }
    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public bool alignByGeometry { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public struct ColorBlock
    {
        public Color disabledColor { get; set; }
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock { disabledColor = new Color32(200, 200, 200, 128) };
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public bool interactable { get; set; } = true;
        /// <summary>
        /// This ignores canvas groups, which in Unity can turn interaction off for a whole subtree.
        /// </summary>
        public virtual bool IsInteractable() { return interactable && isActiveAndEnabled; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        internal override void ResetForClone() { base.ResetForClone(); onClick = new ButtonClickedEvent(); }
    }

    public class Toggle : Selectable
    {
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        float m_value;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        internal override void ResetForClone() { base.ResetForClone(); onValueChanged = new ScrollEvent(); }
        public float size { get; set; } = 0.2f;
        public float value { get { return m_value; } set { value = Mathf.Clamp01(value); if (m_value == value) return; m_value = value; onValueChanged.Invoke(value); } }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public class OnChangeEvent : UnityEvent<string> { }

        string m_text = "";
        public string text
        {
            get { return m_text; }
            set
            {
                value = value ?? "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_text == value) return;
                m_text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public InputType inputType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public LineType lineType { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        internal override void ResetForClone() { base.ResetForClone(); onValueChanged = new OnChangeEvent(); }
    }

    public interface IMeshModifier { }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
        /// <summary>Adds a copy of every triangle, moved by the distance and in the effect colour, under the original.</summary>
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            var shadow = new List<UIVertex>(verts.Count * 2);
            foreach (UIVertex v in verts)
            {
                UIVertex s = v;
                s.position += (Vector3)effectDistance;
                Color32 c = effectColor;
                c.a = (byte)(c.a * v.color.a / 255);
                s.color = c;
                shadow.Add(s);
            }
            shadow.AddRange(verts);
            vh.Clear();
            vh.AddUIVertexTriangleStream(shadow);
        }
    }
    /// <summary>
    /// Outline adds nothing to Shadow here, so it draws one offset copy, unlike Unity's Outline,
    /// which draws four copies around the graphic.
    /// </summary>
    public class Outline : Shadow { }

    /// <summary>The vertex and index lists of a UI mesh being built.</summary>
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_vertices = new List<UIVertex>();
        readonly List<int> m_indices = new List<int>();
        public void Clear() { m_vertices.Clear(); m_indices.Clear(); }
        public void AddTriangle(int idx0, int idx1, int idx2) { m_indices.Add(idx0); m_indices.Add(idx1); m_indices.Add(idx2); }
        /// <summary>Every triangle's three vertices in order.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_indices) stream.Add(m_vertices[i]);
        }
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = m_vertices.Count;
            m_vertices.AddRange(verts);
            for (int i = 0; i + 2 < verts.Count; i += 3) AddTriangle(start + i, start + i + 1, start + i + 2);
        }
        public void Dispose() { Clear(); }
    }

    /// <summary>Scales a canvas to the screen: keeps its settings (the renderer does the scaling).</summary>
    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    /// <summary>Lays out its children in a column: keeps the settings of how children are sized.</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
    {
        public bool childControlWidth { get; set; }
        public bool childControlHeight { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
