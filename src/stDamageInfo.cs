/// <summary>
/// Result of one attack: success check, damage type, attack type, damage amount and whether the
/// target died.
/// </summary>
public struct stDamageInfo
{
	public eAttackSuccessCheck successCheck;

	public static stDamageInfo m_Empty;

	public eAttackDamageTypeCheck damageTypeCheck;

	public eAttackType attackTypeCheck;

	public int nDamage;

	public bool bDie;

	/// <summary>
	/// Resets to a successful normal hit with no damage and no death.
	/// </summary>
	public void InitData()
	{
		this.successCheck = eAttackSuccessCheck.SUCCESS;
		this.damageTypeCheck = eAttackDamageTypeCheck.NORMAL;
		this.attackTypeCheck = eAttackType.NORMAL;
		this.bDie = false;
		this.nDamage = 0;
	}
}
