/*
 * Camp game state: it reports E_STATE_TYPE_CAMP, leaves start and UI events to BaseState, and on
 * exit clears m_NextState and destroys the state's UI.
 */
using uLink;
using SimpleJSON;
using UnityEngine;



public class CampState : BaseState
{

    public CampState()
    {

    }

    public override eStateType GetStateType()
    {
        return eStateType.E_STATE_TYPE_CAMP;
    }

    public override void StartState()
    {        
        base.StartState();
    }

	public override void EndState()
	{
        m_NextState = null;

        _DestroyStateUI();

    }

    public override bool UpdateState()
    {

        return true;
    }

    public override void ProcessUIEvent(eUIEvent uiEvent, object[] parameters)
    {
        base.ProcessUIEvent(uiEvent, parameters);

    }


}
