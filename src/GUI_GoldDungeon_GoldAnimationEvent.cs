/*
 * Starts its animation by setting the animator state to 1.
 */
using UnityEngine;

public class GUI_GoldDungeon_GoldAnimationEvent : BaseUIAnimation
{
	public GUI_GoldDungeon_GoldAnimationEvent()
        : base()
	{

	}

    public void Play()
	{
		_ChangeAniState(1);
	}
}
