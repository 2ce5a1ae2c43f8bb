/*
 * Builds the row of troop selection icons. InitDefaultSettings creates one icon from the prefab
 * under m_objWrap for each of the player's sub-characters and links it to this component and to
 * the parent base panel. The created handlers are kept in a list returned by GetTroopIcons.
 * DRAGGED holds a drag flag and FRAME_EFFECT_DIST exposes a configured distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class TroopIcons_EventHandler : MonoBehaviour
{
	// serialize fields - start
	[ SerializeField ] private GameObject			m_objWrap;
	[ SerializeField ] private GameObject			m_objTroopIconPrefab;
	// serialize fields - end

	// member variables
	private bool m_bIsBeingDragged = false;


	// public interfaces - start

	public float FRAME_EFFECT_DIST
	{
		get { return this.m_fTroopFrameEffectDistance; }
	}

	[SerializeField]
	private float m_fTroopFrameEffectDistance = 0.1f;

	[SerializeField]
	private List<TroopSelectionIcon_EventHandler> m_listTroopSelectionIconEvents
		= new List<TroopSelectionIcon_EventHandler>();

	public List<TroopSelectionIcon_EventHandler>	GetTroopIcons()
	{
		return m_listTroopSelectionIconEvents;
	}

	public bool			DRAGGED
	{
		get { return m_bIsBeingDragged; }
		set { m_bIsBeingDragged = value; }
	}
	
	/// <summary>
	/// Needs a TroopDetail_BasePanel_EventHandler in a parent; without one nothing changes. The
	/// list is rebuilt from the player's sub-characters, and an icon whose prefab lacks the handler
	/// is still added to the list as null but is not initialised.
	/// </summary>
	public void			InitDefaultSettings( CharacterInstanceData troopInstanceData )
	{
		TroopDetail_BasePanel_EventHandler basePanelEvent = this.gameObject.GetComponentInParent< TroopDetail_BasePanel_EventHandler >();
		if( basePanelEvent == null )
			return;
		
		m_listTroopSelectionIconEvents.Clear();
		List< CharacterInstanceData > charInstList = new List< CharacterInstanceData >();
		charInstList = BaseManager< UserManager >.Instance.GetSelf().Character_Instance.GetSubCharacterList( false );
        
        if( m_objWrap == null )
            return;
		foreach( var charInst in charInstList )
		{
			// create object, add TroopSelectionIcon_EventHandler to object add list CharacterInstanceEvents
			GameObject gameObj = NGUITools.AddChild( m_objWrap, m_objTroopIconPrefab );
			TroopSelectionIcon_EventHandler icon = gameObj.GetComponent< TroopSelectionIcon_EventHandler >();
			
            m_listTroopSelectionIconEvents.Add( icon );

			// refreshing in other function
			if( icon != null )
			{
				icon.BASE_PANEL_EVENT = basePanelEvent;
				icon.TROOP_ICONS_EVENT = this;
				icon.UpdateTroopSelectionIcon( charInst );
			}
		}
	}
	// public interfaces - end
}
