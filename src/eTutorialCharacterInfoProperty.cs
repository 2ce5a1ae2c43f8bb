/// <summary>
/// Character info fields for tutorials: tree index, level, reinforce and rank, numbered zero to
/// three.
/// </summary>
public enum eTutorialCharacterInfoProperty
{
	TREE_INDEX,
	LEVEL,
	REINFORCE,
	RANK
}
