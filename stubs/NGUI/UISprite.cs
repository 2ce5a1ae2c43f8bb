// Stands in for NGUI (UISprite): a widget that shows one sprite of an atlas by name.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    UIAtlas mAtlas;
    string mSpriteName;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}
