/*
 * When OnClick is invoked on this object, switches the game state to the world map.
 */
using UnityEngine;

public class LobbyGateEvent : MonoBehaviour
{
    void OnClick()
    {
        BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_WORLD_MAP);
    }
}
