/*
 * Turns touch callbacks into orders for the player's main character. Press records the selection
 * from StateManager. A drag over the world chooses between moving and attacking by what lies under
 * the finger. Release queues that order on the character's AI, replacing anything pending, and a
 * release without a drag goes to MiniGameHandler as a tap.
 */
using UnityEngine;

public class MiniGameGUI_Touch_EventHandler : MonoBehaviour
{
	public enum eGameGUI_Touch_Type
	{
		Press,
		Drag,
		Release
	}

	private bool m_bPress;

	private float m_fPressTime;

	private stTouchEventData m_touchEventData = default(stTouchEventData);

	private MiniGameGUI_Touch_EventHandler.eGameGUI_Touch_Type m_currentTouchType;

	private eTouchSelectType m_touchSelectType;

	private Vector3 prevPosition = Vector3.zero;

	private bool bMove;

	/// <summary>
	/// Starts a gesture; resetting prevPosition means a drag only reuses points hit during this
	/// gesture.
	/// </summary>
	public void touchEventPress()
	{
		if (MiniGameHandler.Instance == null)
		{
			return;
		}
		this.m_bPress = true;
		this.prevPosition = Vector3.zero;
		this.m_fPressTime = Time.time;
		this.m_touchSelectType = BaseManager<StateManager>.Instance.TouchEvent(out this.m_touchEventData);
		this.m_currentTouchType = MiniGameGUI_Touch_EventHandler.eGameGUI_Touch_Type.Press;
	}

	/// <summary>
	/// Only drags that began on the player's own main character count. Each call raycasts 100 units
	/// into the Terrain and Character layers: a hit updates prevPosition, a miss reuses it, and
	/// zero means no point has been recorded yet.
	/// </summary>
	private void OnDrag(Vector2 delta)
	{
		if (MiniGameHandler.Instance == null)
		{
			return;
		}
		if (!this.m_bPress)
		{
			return;
		}
		if (this.m_touchEventData.SELECT_OBJECT == null)
		{
			return;
		}
		eTouchSelectType touchSelectType = this.m_touchSelectType;
		if (touchSelectType != eTouchSelectType.CHARACTER_SELF_MAIN)
		{
			return;
		}
		Vector2 pos = UICamera.currentTouch.pos;
		Ray ray = Camera.main.ScreenPointToRay(pos);
		int layerMask = 0;
		layerMask |= 1 << LayerMask.NameToLayer("Terrain");
		layerMask |= 1 << LayerMask.NameToLayer("Character");
		RaycastHit raycastHit = default(RaycastHit);
		bool hit = Physics.Raycast(ray, out raycastHit, 100f, layerMask);
		MiniGameObject miniGameObject = null;
		Vector3 touchPoint = Vector3.zero;
		if (hit)
		{
			touchPoint = raycastHit.point;
			GameObject hitObject = raycastHit.collider.gameObject;
			miniGameObject = hitObject.GetComponent<MiniGameObject>();
			this.prevPosition = touchPoint;
		}
		else if (this.prevPosition != Vector3.zero)
		{
			touchPoint = this.prevPosition;
		}
		bool onEnemy = false;
		if (miniGameObject != null)
		{
			if (miniGameObject.TeamType != eHavanaTeamType.E_TEAM_PLAYER)
			{
				onEnemy = true;
			}
		}
		// Over an enemy, that enemy becomes the selected character's target and release will
		// attack it; anywhere else, release will move.
		if (!onEnemy)
		{
			this.bMove = true;
		}
		else
		{
			GameObject selectObject = this.m_touchEventData.SELECT_OBJECT;
			if (selectObject != null)
			{
				MiniGameObject component = selectObject.GetComponent<MiniGameObject>();
				if (component != null)
				{
					component.TargetObject = miniGameObject;
				}
			}
			this.bMove = false;
		}
		this.m_currentTouchType = MiniGameGUI_Touch_EventHandler.eGameGUI_Touch_Type.Drag;
	}

	public void touchEventRelease()
	{
		if (MiniGameHandler.Instance == null)
		{
			return;
		}
		this.m_bPress = false;
		// Only a gesture that dragged produces a move or an attack; a plain press and release
		// counts as a tap.
		if (this.m_currentTouchType == MiniGameGUI_Touch_EventHandler.eGameGUI_Touch_Type.Drag)
		{
			GameObject selectObject = this.m_touchEventData.SELECT_OBJECT;
			if (null != selectObject)
			{
				MiniGameObject component = selectObject.GetComponent<MiniGameObject>();
				if (component != null)
				{
					if (this.bMove)
					{
						MiniGameAI ai = component.GetAI();
						if (ai != null)
						{
							component.TargetObject = null;
							// Clearing first lets the new order replace pending transitions
							// instead of waiting behind them.
							ai.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
							// Temp_Bool1 true marks a collision move, so Move walks to the point
							// without stopping to attack on the way.
							ai.AddNextAI(eAIStatus.E_AI_STATUS_MOVE, new stGetCustomData
							{
								Temp_Object1 = this.prevPosition, 
								Temp_Bool1 = true, 
								Temp_Object2 = null, 
								Temp_Object3 = eAIAutoType.E_AI_AUTO_ENABLE_JOYSTICK, 
								Temp_Bool2 = true
							});
						}
					}
					else
					{
						MiniGameAI ai = component.GetAI();
						if (ai != null)
						{
							ai.ClearNextAI(eAIStatus.E_AI_STATUS_NONE);
							ai.AddNextAI(eAIStatus.E_AI_STATUS_ATTACK, new stGetCustomData
							{
								Temp_Object1 = component.TargetObject, 
								Temp_Int1 = 0, 
								Temp_Bool1 = false
							});
						}
					}
				}
			}
		}
		else
		{
			MiniGameHandler.Instance.TouchEvent();
		}
		this.m_currentTouchType = MiniGameGUI_Touch_EventHandler.eGameGUI_Touch_Type.Release;
		// Clears the selection so the next gesture starts from a fresh TouchEvent.
		this.m_touchEventData = default(stTouchEventData);
	}
}
