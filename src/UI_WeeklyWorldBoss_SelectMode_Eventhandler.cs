/*
 * Sets the season title on the world boss mode selection screen. A daily-mode click first sets the
 * top menu ticket type to world boss wealth, then opens the weekly world boss UI, whose handler
 * _WorldBossDailymode initialises as the show callback.
 */
using UnityEngine;

public class UI_WeeklyWorldBoss_SelectMode_Eventhandler : CacheObject
{
	[SerializeField] private UILabel	m_TitleLabel;

	public void Init()
	{
		Refresh();
	}

	private void Refresh()
	{
		if ( m_TitleLabel != null )
		{
			string szTitle = BaseManager<StringTable>.Instance.GetString( BaseManager<WorldBossManager>.Instance.WorldBossUIInfo.WORLDBOSS_SEASON_1_NAME );
			m_TitleLabel.text = szTitle;
		}
	}

	public void OnClickDailyMode()
	{
		UI_TopMenu_EventHandler.SetTicketType( eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_WORLD_BOSS );
		BaseManager<UIManager>.Instance.ShowStackUI( eUIName.Pf_Ui_WeeklyWorldBoss, eUIPriority.Pf_Ui_Priority_1, _WorldBossDailymode );
	}
	public void OnClickCrazyMode()
	{
	}

	private void _WorldBossDailymode( GameObject uiObject, object[] paramData )
	{
		if ( uiObject == null )
		{
			return;
		}

		UI_WeeklyWorldBoss_Eventhandler resultListGUI = uiObject.GetComponent<UI_WeeklyWorldBoss_Eventhandler>();
		if ( resultListGUI != null )
		{
			resultListGUI.Init();
		}
	}
}
