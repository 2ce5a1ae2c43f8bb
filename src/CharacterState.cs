/*
 * Character game state: it stores a tree index from SetParam, reports E_STATE_TYPE_CHARACTER, and
 * on exit clears m_NextState and destroys the state's UI.
 */
using uLink;
using SimpleJSON;
using UnityEngine;



public class CharacterState : BaseState
{
    int m_nTreeIndex = 0;



    public CharacterState()
    {

    }

    public override eStateType GetStateType()
    {
        return eStateType.E_STATE_TYPE_CHARACTER;
    }

    public override void SetParam(object[] param)
    {
        if (param != null && param.Length > 0)
        {
            // param[0] must be a boxed int, or the unboxing cast throws. A null or empty array
            // keeps the previous index.
            m_nTreeIndex = (int)param[0];
        }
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

    public override object GetData(eStateDataType stateDataType)
    {
        // Returns a boxed 0 for every data type.
        return 0;
    }
}
