/*
 * Scales a troop icon by its distance from a scene object named "SelectionCenter". The icon
 * shrinks as it moves away, and a back effect is shown when the icon is nearly centered. The
 * center is looked up by name every LateUpdate.
 */
using UnityEngine;

public class TroopIcon_EventHandler : MonoBehaviour {

	[SerializeField] private Transform		m_SelectionCenter;
	[SerializeField] private UISprite		m_TroopIcon;
	[SerializeField] private GameObject		m_objBackEffect;

	/// <summary>
	/// Scale factor is 1 − distance / this value, so the icon reaches zero size at 1.5 units.
	/// </summary>
	private float m_fMaxDistance				= 1.5f;
	private float m_fDistanceFromCenter			= 0.0f;
	private float m_fAbsDistanceFromCenter		= 0.0f;
	public int m_nTreeIndex						= 0;

	/// <summary>
	/// Uses the center cached by the last LateUpdate; without one it returns the last stored
	/// distance, which starts at 0.
	/// </summary>
	public float GetDistanceFromCenter()
	{
		if ( m_SelectionCenter != null)
		{
			m_fDistanceFromCenter = Vector3.Distance(this.transform.position, m_SelectionCenter.position);
			m_fAbsDistanceFromCenter = Mathf.Abs(m_fDistanceFromCenter);
		}
		return m_fDistanceFromCenter;
	}

	void LateUpdate()
	{

		GameObject selectionCenterObject = GameObject.Find("SelectionCenter");
		// When no center object exists, the frame returns early and the last scale and effect
		// state stay as they were.
		m_SelectionCenter = (selectionCenterObject != null) ? selectionCenterObject.transform : null;
		if( m_SelectionCenter == null )
		{
			return;
		}
		
		if ( m_SelectionCenter != null)
		{
			m_fDistanceFromCenter = Vector3.Distance(this.transform.position, m_SelectionCenter.position);
			m_fAbsDistanceFromCenter = Mathf.Abs(m_fDistanceFromCenter);
		}

		// For example, a distance of 0.75 gives a rate of 0.5 and a scale of (0.5, 0.5, 1).
		float fRate = m_fAbsDistanceFromCenter / m_fMaxDistance;
		this.gameObject.transform.localScale = new Vector3( 1.0f * (1-fRate) , 1.0f * (1-fRate) , 1.0f );
		float fDistance = Vector3.Distance(this.transform.position, m_SelectionCenter.position);
		
		if( m_objBackEffect )
		{
			// The back effect is on only within 0.15 units of the center.
			if(fDistance < 0.15f)
			{
				m_objBackEffect.gameObject.SetActive( true );
			}
			else
			{
				m_objBackEffect.gameObject.SetActive( false );
			}		
		}

		// Releasing the left mouse button while the icon is within the same 0.15 band calls
		// ResetCurrentDummy.
		if(Input.GetMouseButtonUp(0))
		{
			if(fDistance < 0.15f )
			{
				this.ResetCurrentDummy();
			}
		}
	}

	public void ResetCurrentDummy()
	{

	}


	public void UpdateTroopIcon(string iconName)
	{
		if ( m_TroopIcon != null)
		{
			m_TroopIcon.spriteName = iconName;
		}
	}


    public void OnClick_TroopSelectionIcon()
	{

	}

	private void _RefreshTroops()
	{
	}

}
