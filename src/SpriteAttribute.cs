using System;

/// <summary>
/// Names the atlas and the sprite that an enum member is drawn with.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SpriteAttribute : Attribute
{
	public readonly string ATLAS_NAME;
	public readonly string SPRITE_NAME;

	public SpriteAttribute(string strAtlasName, string strSpriteName)
	{
		ATLAS_NAME = strAtlasName;
		SPRITE_NAME = strSpriteName;
	}
}
