using UnityEngine;

/// <summary>
/// Plays the intro movie, then moves once to character creation.
/// </summary>
public class PrologueState : BaseState
{
	bool						bEventHandlerInstanceLoaded = false;
	bool						bChangeState = false;

	public PrologueState()
	{	
	}

	public override eStateType	GetStateType()
	{
		return eStateType.E_STATE_TYPE_PROLOGUE;
	}

	public override void		StartState()
	{
		base.StartState();
		// The state manager keeps this state for the run: each entry plays the movie and changes state once again.
		bEventHandlerInstanceLoaded = bChangeState = false;
	}
	
	public override bool		UpdateState()
	{
		if (!bEventHandlerInstanceLoaded)
		{
			// The handler instance appears only after the scene-load event. Until then this
			// returns and polls again on the next update.
			if (Prologue_EventHandler.INSTANCE == null)
			{
				//PrologueState 가 시작하면서 UpdateState 될때
				//Prologue_EventHandler.INSTANCE 컴포넌트 인스턴스가 가지고 있는 팝페이런 씬-로드 이벤트가 호출전이므로, 리턴함.
				return true;
			}
			else
			{
				Prologue_EventHandler.INSTANCE.PlayPrologueMovie();//동영상 실행
				bEventHandlerInstanceLoaded = true;
			}
		}

		// After the change is requested, updates do nothing, so ChangeState is never called twice.
		if (bChangeState)
		{
			return true;
		}

		if (Prologue_EventHandler.INSTANCE != null && Prologue_EventHandler.INSTANCE.IsEndMovie() && !bChangeState)
		{
			ChangeState(eStateType.E_STATE_TYPE_CHARACTER_CREATE);
			bChangeState = true;
		}
		return true;
	}

	public override void		EndState()
	{
		_DestroyStateUI();
	}
}
