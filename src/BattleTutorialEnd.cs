/*
 * When this object is enabled, it opens three UI gate keys and switches the game state to the
 * lobby.
 */
using UnityEngine;

public class BattleTutorialEnd : CacheObject
{
    private void OnEnable()
    {
        UIGateKeeper.Open("MOVIE_EVENT_BLOCK_KEY");
        UIGateKeeper.Open("UI_TUTORIAL_EVENT_LOCK");
        UIGateKeeper.Open("UI_TUTORIAL_START_LOCK");

        BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_LOBBY);

    }
}
