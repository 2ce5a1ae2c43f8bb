using UnityEngine;

public class RepeatAdventurePopup_EventHandler : CacheObject
{

    /// <summary>
    /// 나가기
    /// </summary>
    public void OnClickExit()
    {
        // Destroys this popup's own object to close it.
        NGUITools.Destroy(SelfObject);
    }

    /// <summary>
    /// 입장하기(반복모험) NGUIButton
    /// </summary>
    public void OnClickEnter()
    {
	}

}
