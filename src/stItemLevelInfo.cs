using UnityEngine;

using System.Collections.Generic;
// 아이템의 현재 레벨과
// 강화에 필수적으로 필요한 정보
// 그리고 현재 레벨에서 능력
public struct stItemLevelInfo
{
	public int m_Level;
	public int m_Require_Gold_Cost;
	public long m_Require_Exp;
	public List<string> m_listAbility;
}
