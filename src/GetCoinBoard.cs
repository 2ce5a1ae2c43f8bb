/*
 * Shows a coin count. Init rewinds every UITweener on the tween object after BaseBoard.Init. A
 * GET_COIN_COUNT request stores Temp_Int1 and writes it to the label.
 */
using UnityEngine;

public class GetCoinBoard : BaseBoard
{
    [SerializeField]
    private GameObject m_TweenObject = null;

    [SerializeField]
    private UILabel m_CoinCountLabel = null;

    private int m_nCoinCount = 0;

    public override eBoardType GetBoardType()
    {
        return eBoardType.E_BOARD_TYPE_GET_COIN;
    }

    public override void Init()
    {
        base.Init();

        // Init requires m_TweenObject to be assigned, because this call uses it without a null
        // check.
        UITweener[] Tweeners = m_TweenObject.GetComponents<UITweener>();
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

    public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
    {
        base.SetData(boardDataType, stSetData);

        switch (boardDataType)
        {
            case eBoardDataType.E_BOARD_DATA_SET_GET_COIN_COUNT:
                {
                    // The label shows the raw count with no sign, so 25 becomes "25".
                    m_nCoinCount = stSetData.Temp_Int1;

                    if (m_CoinCountLabel != null)
                    {
                        m_CoinCountLabel.text = m_nCoinCount.ToString();
                    }
                    break;
                }
        }
    }
}
