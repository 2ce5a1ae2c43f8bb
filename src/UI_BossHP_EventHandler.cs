/*
 * Each frame while a boss object is assigned, reads its max and current HP and shows them as a
 * fill ratio and a whole-number label. It destroys this UI object once current HP reads 0.
 */
using UnityEngine;

public class UI_BossHP_EventHandler : MonoBehaviour {

	[SerializeField]
	UISprite m_BossHPSprite;
	[SerializeField]
	UILabel m_BossHPLabel;

	HaObject m_BossHaObject;
	public HaObject BOSS_HAOBJECT
	{
		get { return m_BossHaObject; }
		set { m_BossHaObject = value; }
	}


	void Update()
	{
		if(m_BossHaObject == null)
			return;
		
		stGetCustomData		sGetCustomData = new stGetCustomData();
		int nMaxHP = BOSS_HAOBJECT.GetCustomDataInt( eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, sGetCustomData );
		int nCurrentHP = BOSS_HAOBJECT.GetCustomDataInt( eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, sGetCustomData );

		if ( m_BossHPSprite != null )
		{
			// A max HP of 0 or less shows a full bar instead of dividing by zero. For example, 250
			// of 1000 gives 0.25.
			m_BossHPSprite.fillAmount = nMaxHP > 0 ? (float)nCurrentHP / (float)nMaxHP : 1f;
		}
		if ( m_BossHPLabel != null )
		{
			m_BossHPLabel.text = nCurrentHP.ToString( "0" );
		}
		if(nCurrentHP == 0)
		{
			Destroy(gameObject);
		}

	}
}
