/*
 * Tooltip row for one passive skill; ToggleTip colours its tooltip label with the inspector's
 * acquired or not-acquired colour.
 */
using UnityEngine;

public class Popup_PassiveToolTip_Node : MonoBehaviour {

    [SerializeField]
    UILabel     m_labelToolTip;
    [SerializeField]
    UILabel     m_labelData;
    [SerializeField]
    UILabel     m_labelTitle;

    [SerializeField]
    Color32         m_RGB_acquired;     // 습득했을때 색상
    [SerializeField]
    Color32         m_RGB_notAcquired;  // 습득 못했을때 색상


    public void ToggleTip(bool bOn)
    {
        // Without an assigned label the call does nothing.
        if (m_labelToolTip == null)
            return;

        if (bOn)
            m_labelToolTip.color = m_RGB_acquired;
        else
            m_labelToolTip.color = m_RGB_notAcquired;
    }

    public void UpdateNode(CharacterInstanceData characterInstance, int nSkillIndex, int nArrayIndex)
    {
    }
}
