/// <summary>
/// Character instance and template data, level, and an enemy info flag.
/// </summary>
public struct stPopupCharacterInfo
{
	public CharacterInstanceData m_CharacterInstanceData;
	public CharacterTemplateData m_CharacterTemplateData;
	public int m_nCharacterLV;
	public bool	m_bEnemyInfo;
}
