using System;

/// <summary>
/// Enhancement level reached in one enhancement group of a character.
/// </summary>
[Serializable]
public struct stEnhanceLevelGroup
{
	public int nGroupNumber;
	public int nLevel;

	public stEnhanceLevelGroup(int nGroupNumber, int nLevel)
	{
		this.nGroupNumber = nGroupNumber;
		this.nLevel = nLevel;
	}
}
