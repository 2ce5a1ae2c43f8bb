// Stands in for NGUI (UITexture): a widget that shows a whole texture (or a part of it, uvRect).
using UnityEngine;

public class UITexture : UIBasicSprite
{
    Texture mTexture;
    Material mMaterial;
    Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public Material material { get { return mMaterial; } set { mMaterial = value; } }
    public Rect uvRect { get { return mRect; } set { mRect = value; } }
}
