/// <summary>
/// Lays the ground decals of characters: the range of a dynamic trap (RangeSkill) and the circle
/// under a summoned character (SummonCircle). The decals left are removed when the manager's data
/// is cleaned.
/// </summary>
public class CharacterDecalManager : BaseManager<CharacterDecalManager>
{
	private CharacterDecalGroup m_RangeSkill = new CharacterDecalGroup();
	private CharacterDecalGroup m_SummonCircle = new CharacterDecalGroup();

	public CharacterDecalGroup RangeSkill
	{
		get { return m_RangeSkill; }
	}

	public CharacterDecalGroup SummonCircle
	{
		get { return m_SummonCircle; }
	}

	/// <summary>Removes the decal from the group that laid it.</summary>
	public void RemoveDecal(CharacterDecal decal)
	{
		if (m_RangeSkill.RemoveDecal(decal) == false)
			m_SummonCircle.RemoveDecal(decal);
	}

	protected override void OnCleanManager()
	{
		base.OnCleanManager();

		m_RangeSkill.RemoveAll();
		m_SummonCircle.RemoveAll();
	}
}
