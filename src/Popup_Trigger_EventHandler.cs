/*
 * Opens a popup from a press on this UI object. For POPUP_INFO, a press starts a delayed check. It
 * fires only if, after m_fWaitSec seconds, the pointer is still within m_nAcceptableDist pixels of
 * where it was pressed; releasing first cancels it. For BY_CLICK, the release triggers the popup
 * directly.
 */
using UnityEngine;
using System.Collections;

public class Popup_Trigger_EventHandler : MonoBehaviour
{
    [SerializeField] private ePopupType m_popupType;
    [SerializeField] private ePopupTriggerType m_eTriggerType;
    [SerializeField] private float m_fWaitSec = 0.5f;
    [SerializeField] private int m_nAcceptableDist = 100;

    private Vector3 m_vecMousePos = new Vector3(0, 0, 0);

    private void OnDrag()
    {
    }

    private void OnPress(bool isDown)
    {
        if (m_eTriggerType == ePopupTriggerType.POPUP_INFO)
        {
            // The position is taken on both press and release, but only the press value matters to
            // the coroutine.
            m_vecMousePos = Input.mousePosition;

            if (isDown == true)
            {
                // Stopping first keeps repeated presses from running several delayed checks at
                // once.
                StopAllCoroutines();
                StartCoroutine(_ShowPopup());
            }
            else
            {
                StopAllCoroutines();
            }
        }

        if (m_eTriggerType == ePopupTriggerType.BY_CLICK)
        {
            if (isDown == false)
            {
                _OnShow();
            }
        }
    }

    private IEnumerator _ShowPopup() 
    {
        yield return new WaitForSeconds(m_fWaitSec);

        // For example, a press at (100, 100) with the pointer still at (180, 100) after 0.5
        // seconds gives a distance of 80. That is within 100, so the popup is shown; a pointer at
        // (250, 100) gives 150 and cancels it.
        float fDist = Vector3.Distance(m_vecMousePos, Input.mousePosition);
        if (fDist > m_nAcceptableDist)
            yield break;

        _OnShow(); 
    }
    
    private void _OnShow()
    {
        // An unset popup type is reported with this object's name instead of being shown.
        if (m_popupType == ePopupType.NONE)
        {
            BaseManager<DebugManager>.Instance.Log("please designate popup type! " + gameObject.name);
            return;
        }
    }

    public void ShowPopup()
    {
        _OnShow();
    }
}
