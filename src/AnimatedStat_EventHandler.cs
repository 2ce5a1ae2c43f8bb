/*
 * Replays this object's TweenScale components by group: InitAnimation restarts the tweens in group
 * 0 and ReturnSize restarts those in group 1, leaving the other group alone.
 */
using UnityEngine;

public class AnimatedStat_EventHandler : MonoBehaviour 
{
	//-------------------------------------------------------------------------------------
	// member function
	public void InitAnimation()
	{
        TweenScale[] tweenList = GetComponents<TweenScale>();
        if (tweenList == null)
            return;

        for (int nCnt = 0; nCnt < tweenList.Length; ++nCnt)
        {
            if (tweenList[nCnt].tweenGroup == 0)
            {
                // Resetting before enabling makes the tween run again from its start values, even
                // if it has already played to the end.
                tweenList[nCnt].ResetToBeginning();
                tweenList[nCnt].enabled = true;
            }
        }
    }

    public void ReturnSize()
    {
        TweenScale[] tweenList = GetComponents<TweenScale>();
        if (tweenList == null)
            return;

        for (int nCnt = 0; nCnt < tweenList.Length; ++nCnt)
        {
            if (tweenList[nCnt].tweenGroup == 1)
            {
                tweenList[nCnt].ResetToBeginning();
                tweenList[nCnt].enabled = true;
            }
        }
    }
    //-------------------------------------------------------------------------------------
}
