/*
 * Runs the arena pause popup: while enabled it registers itself on the game GUI and holds the
 * global pause flag, and Continue or a confirmed exit unregisters it. CreateForceEnd spawns a
 * confirmation message box whose OK and Cancel buttons call back into _ForceEnd or _RetrunGame by
 * name. Both destroy the box first and then close the pause popup, and _ForceEnd also marks the
 * current stage as force-exited.
 */
using UnityEngine;

public class Arena_Pause_Handler : Pause_Handler
{
	/// <summary>
	/// Confirmation box prefab for CreateForceEnd; when left empty, asking to force-end just closes
	/// the pause popup.
	/// </summary>
	[SerializeField] private GameObject m_ArenaForceEndPrefab;

	/// <summary>
	/// Handler of the confirmation box spawned last; _ForceEnd, _RetrunGame and DestroyExitPopup
	/// destroy the box through it.
	/// </summary>
	private MessageBox_EventHandler m_MessageBoxEventHandler = null;

	protected override void OnEnable()
	{
		if( BaseManager<UIManager>.Instance.GAME_GUI != null )
		{
			BaseManager<UIManager>.Instance.GAME_GUI.ArenaPauseHandler = this;
		}
		
		OptionManager.IS_PAUSE	= true;
	}

	public override void OnDisable()
	{
		OptionManager.IS_PAUSE = false;
	}

	public override void OnClickExit()
	{
		BaseManager<StateManager>.Instance.NotifyUIEvent( eUIEvent.E_UI_GAME_BACK, this );
	}
	
	public override void OnClickContinue()
	{
		OnCancleClick();

		if( BaseManager<UIManager>.Instance.GAME_GUI != null )
		{
			BaseManager<UIManager>.Instance.GAME_GUI.ArenaPauseHandler = null;
		}
	}

	public override void CreateForceEnd()
	{
		if( m_ArenaForceEndPrefab == null )
		{
			OnCancleClick();
			return;
		}

		GameObject pObj = NGUITools.AddChild( null, m_ArenaForceEndPrefab );
		
		if( pObj == null )
		{
			OnCancleClick();
			return;
		}

		m_MessageBoxEventHandler = pObj.GetComponent<MessageBox_EventHandler>();
		
		if( m_MessageBoxEventHandler != null )
		{
			string strTitle	= BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.FORCE_QUIT_TITLE;
			string strText	= BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.FORCE_QUIT_TOOLTIP;

			m_MessageBoxEventHandler.SetTitle( BaseManager<StringTable>.Instance.GetString( strTitle ) );
			m_MessageBoxEventHandler.SetText( BaseManager<StringTable>.Instance.GetString( strText ) );

			// The method names given here must match the private methods below exactly, so
			// renaming either side breaks the buttons.
			m_MessageBoxEventHandler.OKButtonEvent( this, "_ForceEnd", true );
			m_MessageBoxEventHandler.CancelButtonEvent( this, "_RetrunGame", true );
		}
	}

	/// <summary>
	/// 아레나 강제 퇴장
	/// </summary>
	private void _ForceEnd()
	{
		if( m_MessageBoxEventHandler != null )
		{
			m_MessageBoxEventHandler.OnClickDestroy();
		}

		OnCancleClick();

		BaseManager<UserManager>.Instance.PlayStageInfo.m_bForceExit	= true;

		if( BaseManager<UIManager>.Instance.GAME_GUI != null )
		{
			BaseManager<UIManager>.Instance.GAME_GUI.ArenaPauseHandler = null;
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
