// Stands in for NGUI (NGUITools): helpers to add, find and destroy objects of the UI.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates <paramref name="prefab"/> under <paramref name="parent"/> with an identity local transform and the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null)
        {
            go.name = prefab.name;
            if (parent != null)
            {
                Transform t = go.transform;
                t.SetParent(parent.transform, false);
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
                go.layer = parent.layer;
            }
        }
        return go;
    }

    /// <summary>The component of type T on <paramref name="go"/>, added when it has none.</summary>
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        return comp;
    }

    /// <summary>Destroys an object; a game object (or a transform's) is first taken out of its parent so that it is gone from the hierarchy at once.</summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is Transform t) obj = t.gameObject;
        if (obj is GameObject go) go.transform.parent = null;
        Object.Destroy(obj);
    }

    /// <summary>Destroys every child of <paramref name="t"/>.</summary>
    public static void DestroyChildren(this Transform t)
    {
        while (t.childCount != 0) Destroy(t.GetChild(0).gameObject);
    }

    /// <summary>The first component of type T on <paramref name="go"/> or one of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    /// <summary>The top-most object above <paramref name="go"/>.</summary>
    public static GameObject GetRoot(GameObject go)
    {
        if (go == null) return null;
        return go.transform.root.gameObject;
    }

    /// <summary>Tells the widgets under <paramref name="go"/> that their parent changed, so that they find their panel again.</summary>
    public static void MarkParentAsChanged(GameObject go)
    {
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.ParentHasChanged();
    }

    /// <summary>Fits the BoxCollider of <paramref name="go"/> around the widgets under it.</summary>
    public static void UpdateWidgetCollider(GameObject go)
    {
        if (go == null) return;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null) return;
        Vector3 min, max;
        if (!NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform, false, out min, out max)) return;
        box.center = (min + max) * 0.5f;
        Vector3 size = max - min;
        box.size = new Vector3(size.x, size.y, box.size.z);
    }

    /// <summary>The camera that draws <paramref name="layer"/>: the active one whose culling mask holds it.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            if ((cam.cullingMask & mask) != 0) return cam;
        return null;
    }
}
