public enum eCharacterType
{
	E_HERO = 0,		// 일반 히어로
	/// <summary>
	/// Takes 1 because it follows the explicit 0 of E_HERO.
	/// </summary>
	E_MASTER,		// 관리자
}
