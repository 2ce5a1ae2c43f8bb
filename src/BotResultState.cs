/*
 * Bot state with no actions and no state weights that reports Lobby as its StateType; DoAction
 * sends nothing and returns false.
 */
using UnityEngine;

public class BotResultState : BotBaseState
{
    public override eBot_StateType StateType { get { return eBot_StateType.Lobby; } }

    protected override bool InitializeNextStateRatio()
    {
        return true;
    }

    protected override bool InitializeActions()
    {
        return true;
    }

    public override void StartState()
    {
    }

    protected override bool DoAction()
    {
        return false;
    }
}
