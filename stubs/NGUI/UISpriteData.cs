// Stands in for NGUI (UISpriteData): where one sprite lies in its atlas, in pixels.
[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x;
    public int y;
    public int width;
    public int height;
}
