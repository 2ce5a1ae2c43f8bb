/*
 * Fills a boss skill node's two labels with a skill's localized name and tooltip. The skill is
 * looked up by index through SkillManager, and its string keys are resolved through StringTable.
 */
using UnityEngine;

//-------------------------------------------------------------------------------------------------
//! @fn		BossSkillNode_EventHandler
//! @brief	보스 스킬 노드
//! @date	2015/11/25
//-------------------------------------------------------------------------------------------------
public class BossSkillNode_EventHandler : MonoBehaviour 
{
	//-------------------------------------------------------------------------------------
	// member variable	
	[SerializeField] UILabel	m_labelSkillName;
	[SerializeField] UILabel	m_labelSkillToolTip;
	//-------------------------------------------------------------------------------------
	// member function
	public void UpdateBossSkillNode(int nSkillIndex)
	{
		// Both labels are required. If either one is missing, nothing is written.
		if( m_labelSkillName == null )
			return;

		if( m_labelSkillToolTip == null )
			return;

		SkillDataSet sSKillDataSet;
		// An unknown skill index leaves both labels unchanged.
		if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillIndex, out sSKillDataSet) == false)
			return;

		// 스킬 툴팁
		string sSkillToolTip = sSKillDataSet.TOOLTIP;
		m_labelSkillToolTip.text = BaseManager<StringTable>.Instance.GetString(sSkillToolTip);
		string sSkillName = sSKillDataSet.NAME;
		m_labelSkillName.text = BaseManager<StringTable>.Instance.GetString(sSkillName);
	}
	//-------------------------------------------------------------------------------------
}
