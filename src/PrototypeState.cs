/*
 * A prototype state with no behaviour of its own: it starts through the base class, always returns
 * true from update, does nothing on end, and passes UI events to the base class.
 */
using UnityEngine;

public class PrototypeState : BaseState
{
	public PrototypeState()
	{	
	}

	public override eStateType	GetStateType()
	{
		return eStateType.E_STATE_TYPE_PROTO_TYPE;
	}	

	public override void		StartState()
	{
		base.StartState();	
	}
	
	public override void		EndState()
	{
	}

	public	override bool		UpdateState()
	{		
		return true;
	}

	public override void		ProcessUIEvent(eUIEvent uiEvent, params object[] parameters)
	{
		base.ProcessUIEvent(uiEvent , parameters);
	}
}
