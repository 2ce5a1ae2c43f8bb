/*
 * Draws the PVP stage's HP and roster display every frame. _UpdateTotalHP sums current and max HP
 * across the self and enemy main swap groups into two total bars, fills the enemy's active main
 * bar and toggles the enemy sub die icons. RefreshCurrentEnemyCorpsInfo then redraws the enemy
 * main icon, waiting list, sub HP bars and sub icons. Update runs these after base.Update and
 * finally passes the self side's waiting list to _RefreshWaitingMain. The self side is keyed by
 * SELF_LOGIN_ID and the enemy side by ENEMY_LAST_ADD_LOGIN_ID.
 */
using System.Collections.Generic;

using UnityEngine;

public class UI_PVPStage_GameGUI : GameGUI
{
	[SerializeField]
	private UISprite[]				m_arrEnemySubHPBar				= null;
	[SerializeField]
	private UISprite[]				m_arrEnemySubCharacterIconSprite	= null;
	[SerializeField]
	private UISprite[]				m_arrEnemySubDieIconSprite		= null;
	[SerializeField]
	private UISprite				m_SelfTotalHPSprite				= null;
	[SerializeField]
	private UISprite				m_EnemyTotalHPSprite			= null;
	[SerializeField]
	private	UISprite				m_EnemyMainIconSprite			= null;
	[SerializeField]
	private UISprite				m_EnemyMainHPBar				= null;

	protected override void Update()
	{
		base.Update();

		_UpdateTotalHP();
		RefreshCurrentEnemyCorpsInfo();

		// The self waiting list is drawn here, after the enemy's was drawn inside
		// RefreshCurrentEnemyCorpsInfo. When the self side has no main swap, _RefreshWaitingMain
		// is not called this frame.
		BaseSwapCharacter		selfMainSwap		= BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
		if (selfMainSwap != null)
		{
			List<GameCharacter>		mainCharacterList	= selfMainSwap.GetWaitCharacterList();
			_RefreshWaitingMain(mainCharacterList, eSelectSwapCharacterType.SELF_LOGIN_ID);
		}
	}

	private void _UpdateTotalHP()
	{
		BaseSwapCharacter		selfMainSwap		= BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
		if (selfMainSwap != null)
		{
			// The totals add up every character in the swap array, so the bar shows the whole
			// team. For example, characters at 300/500 and 200/500 give 500/1000, a fill of 0.5.
			int						maxHP				= 0;
			int						currentHP			= 0;
			GameCharacter			characterObject		= null;
			List<GameCharacter>		mainCharacterList	= selfMainSwap.GetCharacterArray();
			stGetCustomData			getCustomData		= new stGetCustomData();
			for (int i=0; i<mainCharacterList.Count; ++i)
			{
				characterObject	= mainCharacterList[i];
				// Each HP value is cast to int before it is added. The one stGetCustomData
				// instance is reused for every lookup in this block.
				maxHP			+= (int)characterObject.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, getCustomData);
				currentHP		+= (int)characterObject.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, getCustomData);
			}

			if (m_SelfTotalHPSprite != null)
			{
				m_SelfTotalHPSprite.fillAmount	= (float)currentHP / (float)maxHP;
			}
		}

		// The enemy block computes the same totals as the self block, then also fills the active
		// main's own bar and the sub die icons.
		BaseSwapCharacter		enemyMainSwap		= BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.ENEMY_LAST_ADD_LOGIN_ID);
		if (enemyMainSwap != null)
		{
			int						maxHP				= 0;
			int						currentHP			= 0;
			GameCharacter			characterObject		= null;
			List<GameCharacter>		mainCharacterList	= enemyMainSwap.GetCharacterArray();
			stGetCustomData			getCustomData		= new stGetCustomData();
			for (int i=0; i<mainCharacterList.Count; ++i)
			{
				characterObject	= mainCharacterList[i];
				maxHP			+= (int)characterObject.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, getCustomData);
				currentHP		+= (int)characterObject.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, getCustomData);
			}

			if (m_EnemyTotalHPSprite != null)
			{
				m_EnemyTotalHPSprite.fillAmount	= (float)currentHP / (float)maxHP;
			}

			// The current swap character is the enemy's active main. Its bar shows full (1) when
			// max HP is 0 or less; otherwise, for example, 120/480 fills 0.25.
			characterObject					= enemyMainSwap.GetCurrentSwapCharacter();
			float					currentMainHPMax		= (float)characterObject.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, getCustomData);
			float					currentMainHP			= (float)characterObject.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, getCustomData);
			if (m_EnemyMainHPBar != null)
			{
				m_EnemyMainHPBar.fillAmount	= (currentMainHPMax > 0f) ? (currentMainHP / currentMainHPMax) : 1f;
			}
			
			BaseObject[]			subObjectList		= enemyMainSwap.GetSubCharacter();
			if (subObjectList != null)
			{
				// 서브 HP 처리
				for (int i=0; i<subObjectList.Length; ++i)
				{
					// An empty sub slot leaves its die icon as it was.
					if (subObjectList[i] == null)
					{
						continue;
					}

					float	currentSubHP	= (float)subObjectList[i].Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, getCustomData);
					// The icon is touched only when the array has that index and the sprite
					// exists, which the bool cast on a Unity object tests. A sub at exactly 0
					// current HP shows the icon; any other HP hides it.
					if ((m_arrEnemySubDieIconSprite.Length > i) && ((bool)m_arrEnemySubDieIconSprite[i]))
					{
						if (currentSubHP == 0f)
						{
							m_arrEnemySubDieIconSprite[i].enabled	= true;
							m_arrEnemySubDieIconSprite[i].enabled	= true;
						}
						else
						{
							m_arrEnemySubDieIconSprite[i].enabled	= false;
							m_arrEnemySubDieIconSprite[i].enabled	= false;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns without drawing anything when the enemy has no current main character. Otherwise it
	/// sets the main icon and refreshes the enemy waiting list. It then clears every sub bar to 0
	/// and every sub icon name to empty, and refills only the slots that hold a sub.
	/// </summary>
	public	void	RefreshCurrentEnemyCorpsInfo()
	{
		GameCharacter			currentMainCharacter		= BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.ENEMY_LAST_ADD_LOGIN_ID);
		if (currentMainCharacter == null)
		{
			return;
		}
		BaseSwapCharacter		swapObject					= currentMainCharacter.SwapObject;
		List<GameCharacter>		waitingMainList				= swapObject.GetWaitCharacterList();
		if (m_EnemyMainIconSprite != null)
		{
			m_EnemyMainIconSprite.spriteName	= BaseManager<CharacterManager>.Instance.GetCharacterInfo(currentMainCharacter.ObjectData, eCharacterInfoDataType.ICON);
		}
		_RefreshWaitingMain(waitingMainList, eSelectSwapCharacterType.ENEMY_LOGIN_ID);

		BaseObject[]			subCharacterList			= swapObject.GetSubCharacter();

		// Clearing first means that a slot whose sub is gone, or a null sub array, shows empty
		// instead of the previous frame's values.
		for (int i=0; i<m_arrEnemySubHPBar.Length; ++i)
		{
			m_arrEnemySubHPBar[i].fillAmount	= 0f;
		}

		for (int i=0; i<m_arrEnemySubCharacterIconSprite.Length; ++i)
		{
			m_arrEnemySubCharacterIconSprite[i].spriteName	= string.Empty;
		}

		if (subCharacterList != null)
		{
			stGetCustomData			getCustomData				= new stGetCustomData();
			for (int i=0; i<m_arrEnemySubHPBar.Length; ++i)
			{
				if (subCharacterList[i] == null)
				{
					continue;
				}

				float					currentHPMax				= (float)subCharacterList[i].Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP, getCustomData);
				float					currentHP					= (float)subCharacterList[i].Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP, getCustomData);

				if ((m_arrEnemySubHPBar.Length > i) && ((bool)m_arrEnemySubHPBar[i]))
				{
					// A max HP of 0 or less shows a full bar. For example, 150/600 fills 0.25.
					m_arrEnemySubHPBar[i].fillAmount	= (currentHPMax > 0f) ? (currentHP / currentHPMax) : 1f;
				}
			}

			for (int i=0; i<m_arrEnemySubCharacterIconSprite.Length; ++i)
			{
				if (subCharacterList[i] == null)
				{
					continue;
				}

				// The icon name comes from CharacterManager's ICON info for the sub's object data.
				string					subCharacterIcon			= BaseManager<CharacterManager>.Instance.GetCharacterInfo(subCharacterList[i].ObjectData, eCharacterInfoDataType.ICON);
				m_arrEnemySubCharacterIconSprite[i].spriteName		= subCharacterIcon;
			}
		}
	}
}
