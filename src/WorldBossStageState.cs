/*
 * Runs a world-boss stage: starting the state begins the stage in UserManager, and ending it
 * clears the swap characters that the battle HUD and result screen look up by name.
 */
using UnityEngine;

public class WorldBossStageState : BaseState {
	StageBaseTemplateData m_StageTemplate;

	public override eStateType GetStateType()
	{
		return eStateType.E_STATE_TYPE_WORLD_BOSS_STAGE;
	}

	public override void StartState()
	{
		base.StartState();

		BaseManager<UserManager>.Instance.BeginStage(m_StageTemplate);
	}

	public override void EndState()
	{
		BaseManager<SwapCharacterManager>.Instance.Clear();
		m_NextState = null;
		_DestroyStateUI();
	}

	public override bool UpdateState()
	{
		return true;
	}

	public override void ProcessUIEvent(eUIEvent uiEvent, object[] parameters)
	{
		base.ProcessUIEvent(uiEvent, parameters);
	}
}
