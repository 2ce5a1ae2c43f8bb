/*
 * Leah's variant of the PVP swap AI, with the same timing setup in InitAI. SwapCheck gives a
 * 1-in-5 chance of the base default swap. Otherwise, when the first swap-array entry is below 30%
 * HP, it makes a targeted swap to Kei or Irene, choosing among entries above half HP.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainCharacterPVP_Leah_AI : MainCharacterAI
{
	public override void InitAI ()
	{
		m_bAutoSwap			= true;
		m_bAutoSkill		= true;
		
		// The first usable skill time is randomized, but the first swap time is not.
		m_fEnableAutoSkillUseTime	= Time.time + Random.Range (0.0f, m_fAutoSkillCooltime * 0.5f);
		m_fEnableAutoSwapUseTime	= Time.time + m_fAutoSwapCooltime;
	}

	protected override bool RunSkill ()
	{
		return base.RunSkill();
	}
	
	protected override bool SwapCheck (int nIndex = -1)
	{
		GameCharacter baseObject = m_baseObject;
		BaseSwapCharacter swapObject = baseObject.SwapObject;
		List < GameCharacter > aObject = swapObject.GetCharacterArray ();
		
		int nPlantID = 0;
		bool bCheckKei = false;
		bool bCheckIrene = false;
		
		GameCharacter character = null;
		for ( int i = 0; i < aObject.Count; ++i )
		{
			character = aObject[i];
			
			if ( i == 0 )
			{
				int nCurrentHPKei	= character.Parent.GetCustomDataInt (eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
				int nMaxHPKei		= character.Parent.GetCustomDataInt (eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
				float fPersentKei	= (float)nMaxHPKei / (float)nCurrentHPKei;
				
				if ( Random.Range ( 0, 5) == 1 )
				{
					nPlantID = 1;
				}
				else if ( fPersentKei < 0.3f )
				{
					nPlantID = 2;
				}
				
				if ( nPlantID == 0 )
				{
					break;
				}
			}
			else
			{
				int nCurrentHP		= character.Parent.GetCustomDataInt (eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
				int nMaxHP			= character.Parent.GetCustomDataInt (eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
				// A second or third entry qualifies only when strictly above 0.5, so exactly half
				// HP, such as 50 of 100, does not.
				float fPersent		= (float)nMaxHP / (float)nCurrentHP;
				
				if ( fPersent > 0.5f )
				{
					if ( i == 1 )
					{
						bCheckKei = true;
					}
					else if ( i == 2 )
					{
						bCheckIrene = true;
					}
				}
			}
		}
		
		if ( nPlantID == 1 )
		{
			return base.SwapCheck ();
		}
		else if ( nPlantID == 2 )
		{
			// 체력캐릭터가 50%가 넘지 않는다면 패스.
			
			if ( Random.Range ( 0, 2 ) == 0 )
			{
				if ( bCheckKei == true )
				{
					return base.SwapCheck ( 0 );
				}
				else if ( bCheckIrene == true )
				{
					return base.SwapCheck ( 1 );
				}
			}
			else
			{
				if ( bCheckIrene == true )
				{
					return base.SwapCheck ( 1 );
				}
				else if ( bCheckKei == true )
				{
					return base.SwapCheck ( 0 );
				}
			}
		}
		
		// Reached when there is no plan, or when plan 2 finds no entry above half HP.
		return false;
	}
}
