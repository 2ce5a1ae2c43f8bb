/*
 * Runs the emergence raid pause popup: enabling registers it on the game GUI and sets the global
 * pause flag, and disabling clears the flag. CreateForceEnd opens a confirmation box with two
 * outcomes. Its OK button calls _ForceEnd, which tells the raid manager to end the raid before
 * closing the pause popup. Its Cancel button calls _RetrunGame, which destroys the box and
 * continues play.
 */
using UnityEngine;


public class EmergenceRaid_Pause_Handler : Pause_Handler
{
	[SerializeField] private GameObject m_EmergemceRanidForceEndPrefab;

	private MessageBox_EventHandler m_MessageBoxEventHandler = null;

	protected override void OnEnable()
	{
		if( BaseManager<UIManager>.Instance.GAME_GUI != null )
		{
			BaseManager<UIManager>.Instance.GAME_GUI.EmergemceRaidPauseHandler = this;
		}
		
		OptionManager.IS_PAUSE		= true;

	}
	
	#region enable_disable
	public override void OnDisable()
	{
		OptionManager.IS_PAUSE = false;
	}
	#endregion enable_disable

	public override void OnClickExit()
	{
		BaseManager<StateManager>.Instance.NotifyUIEvent( eUIEvent.E_UI_GAME_BACK, this );
	}

	public override void OnClickContinue()
	{
		// Unregistering after OnCancleClick leaves GAME_GUI with no reference to this handler once
		// play resumes.
		OnCancleClick();
		
		if( BaseManager<UIManager>.Instance.GAME_GUI != null )
		{
			BaseManager<UIManager>.Instance.GAME_GUI.EmergemceRaidPauseHandler = null;
		}
	}

	/// <summary>
	/// 에메르시드레이드 강제퇴장
	/// </summary>
	public override void CreateForceEnd()
	{
		// Without a prefab or a spawned object there is nothing to confirm, so the pause popup is
		// simply closed.
		if( m_EmergemceRanidForceEndPrefab == null )
		{
			OnCancleClick();
			return;
		}

		GameObject pObj = NGUITools.AddChild( null, m_EmergemceRanidForceEndPrefab );

		if( pObj == null )
		{
			OnCancleClick();
			return;
		}

		m_MessageBoxEventHandler = pObj.GetComponent<MessageBox_EventHandler>();

		if( m_MessageBoxEventHandler != null )
		{
			string strTitle	= BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.EXIT_EMERGENCE_RAID_TITLE;
			string strText	= BaseManager<EmergenceRaid_Manager>.Instance.EmergenceRaid_UIInfo.EXIT_EMERGENCE_RAID_TOOLTIP;
			
			m_MessageBoxEventHandler.SetTitle( BaseManager<StringTable>.Instance.GetString( strTitle ) );
			m_MessageBoxEventHandler.SetText( BaseManager<StringTable>.Instance.GetString( strText ) );
			
			// These strings name the private methods below, and both must stay in step.
			m_MessageBoxEventHandler.OKButtonEvent( this, "_ForceEnd", true );
			m_MessageBoxEventHandler.CancelButtonEvent( this, "_RetrunGame", true );
		}
	}

	private void _ForceEnd()
	{
		if( m_MessageBoxEventHandler != null )
		{
			m_MessageBoxEventHandler.OnClickDestroy();
		}

		BaseManager<EmergenceRaid_Manager>.Instance.ForceEndEmergenceRaid();

		OnCancleClick();

		if( BaseManager<UIManager>.Instance.GAME_GUI != null )
		{
			BaseManager<UIManager>.Instance.GAME_GUI.EmergemceRaidPauseHandler = null;
		}
	}

	private void _RetrunGame()
	{
		if( m_MessageBoxEventHandler != null )
		{
			m_MessageBoxEventHandler.OnClickDestroy();
		}

		OnClickContinue();
	}

	public override void DestroyExitPopup()
	{
		if( m_MessageBoxEventHandler != null )
		{
			m_MessageBoxEventHandler.OnClickDestroy();
		}

		_RetrunGame();
	}

}
