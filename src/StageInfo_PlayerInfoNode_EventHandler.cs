/*
 * Sums the numbers shown in two groups of labels into a total attack and a total defense and
 * writes them into two summary labels; UpdatePlayerInfo recomputes both totals from zero on each
 * call.
 */
using UnityEngine;

public class StageInfo_PlayerInfoNode_EventHandler : MonoBehaviour
{
	// serialize fields - start
	[SerializeField] private UILabel			m_labelAttackData;
	[SerializeField] private UILabel			m_labelDefenseData;
	[SerializeField] private UILabel[]			m_arrayTotalAttack;
	[SerializeField] private UILabel[]			m_arrayTotalDefense;
	// serialize fields - end

	// member variables 
	private int									m_nAttack;
	private int									m_nDefense;

	// public interfaces - start
	// animation event handler
	public void UpdatePlayerInfo()
	{	
		// 1. init member variable
		m_nAttack = 0;
		m_nDefense = 0;

		// 2. aggregate attack value
		if( m_arrayTotalAttack == null )
			return;
		if( m_arrayTotalDefense == null )
			return;
		for(int i = 0; i < m_arrayTotalAttack.Length; ++ i )
		{
			if( m_arrayTotalAttack[i] == null )
				continue;
			string strVal = m_arrayTotalAttack[i].text;
			int nVal = int.Parse( strVal );
			m_nAttack += nVal;
		}
		m_labelAttackData.text = m_nAttack.ToString();

		// 3. aggregate defense value
		for(int i = 0; i < m_arrayTotalDefense.Length; ++ i )
		{
			if( m_arrayTotalDefense[i] == null )
				continue;
			string strVal = m_arrayTotalDefense[i].text;
			int nVal = int.Parse( strVal );
			m_nDefense += nVal;
		}
        m_labelDefenseData.text = m_nDefense.ToString();
	}

	/// <summary>
	/// These setters only change the stored totals; the labels are not updated, and the next
	/// UpdatePlayerInfo overwrites the values.
	/// </summary>
	public int TOTAL_ATTACK
    {
        set
        {
			m_nAttack = value; 
		}
    }

	public int TOTAL_DEFENSE
    {
        set
        {
			m_nDefense = value; 
		}
    }

	// public interfaces - end
}
