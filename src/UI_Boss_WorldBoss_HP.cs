/*
 * World-boss HP HUD. It works like the base Update but computes in double and never destroys
 * itself at zero HP.
 */
using UnityEngine;

public class UI_Boss_WorldBoss_HP : UI_Boss_Base {

	protected override void Update()
	{
		if( m_Gamecharacter == null )
			return;
		
		stGetCustomData arg = new stGetCustomData();
		
		double fMaxHp    = m_Gamecharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, arg);
		double fCurHp	= m_Gamecharacter.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP,arg);
		
		if(m_BossHPSprite != null)
			m_BossHPSprite.fillAmount = (fMaxHp > 0f) ? (float)(fCurHp / fMaxHp) : 1f;
		
		if(m_BossHPLabel != null)
		{
			m_BossHPLabel.text = fCurHp.ToString("0");
		}
	}
}
