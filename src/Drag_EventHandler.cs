/*
 * Sets the scene's troop icon handler to dragged on each drag event this object receives, and does
 * nothing if no handler was found.
 */
using UnityEngine;

public class Drag_EventHandler : MonoBehaviour
{
    [SerializeField]
	private TroopIcons_EventHandler m_troopIconsEvent;

    private void Awake()
    {
        m_troopIconsEvent = GameObject.FindObjectOfType<TroopIcons_EventHandler>();
    }

    void OnDrag(Vector2 delta)
    {
		if (m_troopIconsEvent == null)
		{
			return;
		}
		m_troopIconsEvent.DRAGGED = true;
    }
}
