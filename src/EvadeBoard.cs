/*
 * Rewinds every UITweener on the image object to its start after BaseBoard.Init, so its animations
 * begin again from the first frame. With no image object assigned, Init only does the base work.
 */
using UnityEngine;

public class EvadeBoard : BaseBoard
{
    private float m_fElaspedTime = 0.0f;

    [SerializeField]
    private GameObject m_ImageObject = null;

    public override eBoardType GetBoardType()
    {
        return eBoardType.E_BOARD_TYPE_EVADE;
    }

    public override void Init()
    {
        base.Init();

        if (m_ImageObject == null)
            return;

        UITweener[] Tweeners = m_ImageObject.GetComponents<UITweener>();
        if (Tweeners != null)
        {
            for (int i = 0; i < Tweeners.Length; ++i)
            {
                if (Tweeners[i] == null)
                    continue;

                Tweeners[i].ResetToBeginning();
            }
        }
    }
}
