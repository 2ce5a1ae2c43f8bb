/*
 * Keeps the world-boss lobby as a near-empty state: it reports its type, leaves start and UI
 * events to BaseState, and on end clears the next state and destroys its UI.
 */
using UnityEngine;

public class WorldBossLobbyState : BaseState {
	public override eStateType GetStateType()
	{
		return eStateType.E_STATE_TYPE_WORLD_BOSS_LOBBY;
	}

	public override void StartState()
	{
		base.StartState();
	}
	public override void EndState()
	{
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
