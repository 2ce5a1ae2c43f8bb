/*
 * Holds a stage clear time and a die count, with a reset to zero.
 */
using UnityEngine;

public class TempConditionData
{
    public float m_fStageClearTime;
    public int m_nDieCount;

    public void clear()
    {
        m_fStageClearTime = 0;
        m_nDieCount = 0;
    }

}
