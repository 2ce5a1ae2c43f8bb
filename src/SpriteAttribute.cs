using System;

/// <summary>
/// Names the atlas and the sprite that an enum member is drawn with.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SpriteAttribute : Attribute
{
	public SpriteAttribute(string strAtlasName, string strSpriteName)
	{
	}
}
