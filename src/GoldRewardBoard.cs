/*
 * Shows a "+N" gold label that rises and fades above a world target. Init finds the label on the
 * child named GoldReward. A REWARD_COUNT request sets the label text and activates the object.
 * UpdateBoard replaces BaseBoard's update: it maps the target's world position through the main
 * camera's viewport into GUI camera space. Over one second it then fades the label and lifts it by
 * up to 0.2 units, and it sets m_bEnd once that time is exceeded.
 */
using UnityEngine;

public class GoldRewardBoard : BaseBoard
{
    private int m_gold = 0;

    private float m_fElaspedTime = 0.0f;

    /// <summary>
    /// Found by name in Init rather than assigned in the Inspector. It stays null if no child named
    /// GoldReward exists.
    /// </summary>
    private UILabel m_label = null;

    private float m_fLimitTime = 1.0f;
    private float m_fMaxHeight = 0.2f;

    public override eBoardType GetBoardType()
    {
        return eBoardType.E_BOARD_TYPE_GOLD_REWARD;
    }

    public override void Init()
    {
        base.Init();

        // The text stays unset whenever the GoldReward child is not found.
        Transform trGold = BaseObject.GetChildByName(SelfTransform, "GoldReward");
        if( trGold != null)
            m_label = trGold.GetComponent<UILabel>();
    }

    public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
    {
        base.SetData(boardDataType, stSetData);

        switch (boardDataType)
        {
            case eBoardDataType.E_BOARD_DATA_SET_REWARD_COUNT:
                {
                    int? nGold = stSetData.Temp_Int1;
                    if (nGold.HasValue == true)
                    {
                        m_gold = (int)nGold;
                        if( m_label != null)
                            m_label.text = "+" + nGold.ToString();

                    }

                    // The object is activated on every REWARD_COUNT request.
                    gameObject.SetActive(true);

                    break;
                }
        }
    }

    public override bool UpdateBoard()
    {
        // If the target, either camera, or InvalidCheck fails, the method returns false without
        // moving the label, advancing time or setting m_bEnd.
        if (Target == null)
        {
            return false;
        }

        if (MainCamera == null || GUICamera == null)
        {
            return false;
        }

        bool bFlag = InvalidCheck();
        if (bFlag == false)
        {
            return false;
        }

        Vector3 vPosition = GUICamera.ViewportToWorldPoint(MainCamera.WorldToViewportPoint(Target.position));

        // Keeps the label on the z = 0 plane of the GUI space.
        vPosition.z = 0.0f;

        m_fElaspedTime += Time.smoothDeltaTime;
        // At 0.5 s elapsed, alpha is 0.5 and the lift is 0.5 × 0.2 = 0.1. From 1 s on, the lift
        // stays clamped at 0.2.
        float fRate = (m_fElaspedTime / m_fLimitTime);
        if (m_label != null)
        {
            m_label.alpha = (1.0f - fRate);
        }

        fRate = fRate * m_fMaxHeight;
        if (fRate > m_fMaxHeight)
        {
            fRate = m_fMaxHeight;
        }

        vPosition.y += fRate;

        transform.position = vPosition;

        // The end flag is set only once elapsed time is strictly greater than the one-second
        // limit.
        if (m_fElaspedTime > m_fLimitTime)
        {
            m_bEnd = true;
        }

        return true;
    }
}
