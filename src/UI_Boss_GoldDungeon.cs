/*
 * Boss HUD for the gold dungeon. After the base refresh, a goblin-type stage hands its gold
 * dungeon panel to GoldDungeonManager and starts the anger gauge.
 */
using UnityEngine;

public class UI_Boss_GoldDungeon : UI_Boss_Base {
	
	[Header("GoldDungeon UI")]
	[SerializeField] private GameGUI_GoldDungeon		m_GoldDungeonUI;
	[SerializeField] private UIHitAnimationEvent					m_HitEventHandler;				// Hit ani 시작 및 종료
	[SerializeField] private UIStunTimerAnimationEvent 				m_StunTimerEventHandler;		// 스턴 유지ani 시작 및 종료 
	
	private eBossHitUIAnimationType	m_HitAnitType;
	public GameGUI_GoldDungeon GOLD_DUNGEON_UI	{ get { return m_GoldDungeonUI; } }
	
	protected override void _Refresh()
	{
		base._Refresh ();

		// All three conditions are required. The panel and the bar's initial time are registered
		// before StartAngerGageBar so the gauge starts with them set.
		if (BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_GOBLIN
			&& m_GoldDungeonUI != null 
			&& m_Gamecharacter != null )
		{
			m_GoldDungeonUI.SettingInfo(m_Gamecharacter.Parent as HaObject);
			BaseManager<GoldDungeonManager>.Instance.GOLD_DUNGEON_UI = m_GoldDungeonUI;
			BaseManager<GoldDungeonManager>.Instance.BarInitTime = m_GoldDungeonUI.ANGER_BAR_INIT_TIME; 
			BaseManager<GoldDungeonManager>.Instance.StartAngerGageBar();
		}
	}

	// 진노게이지 상태에 따른 에니 시작.
	private void UpdateBossState()
	{
		if(m_Gamecharacter == null)
			return;

		// Returns when no hit animation type is selected.
		if(m_HitAnitType == eBossHitUIAnimationType.E_BOSS_HIT_UI_ANI_TYPE_NONE)
			return;


	}

	protected override void Update()
	{
		base.Update();
	}
}
