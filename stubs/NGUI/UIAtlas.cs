// Stands in for NGUI (UIAtlas): a material with a list of named sprites.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    Material material;
    List<UISpriteData> mSprites = new List<UISpriteData>();

    public Material spriteMaterial { get { return material; } }
    public List<UISpriteData> spriteList { get { return mSprites; } }

    /// <summary>The sprite of that name, or null.</summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData s in mSprites) if (s != null && s.name == name) return s;
        return null;
    }
}
