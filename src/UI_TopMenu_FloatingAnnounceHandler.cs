/*
 * Shows an announcement as a label that scrolls sideways through a band bounded by two constraint
 * transforms, then hides the container. ShowGeneralMsg puts the label at the right constraint,
 * shows the container, sets the text and restarts the scrolling coroutine. The coroutine moves the
 * label each frame until its right pivot passes the left constraint, then resets the label and
 * hides the container.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_TopMenu_FloatingAnnounceHandler : MonoBehaviour {
    /// <summary>
    /// Seconds the label needs to cover the distance between the constraints. The whole run lasts
    /// longer, because the loop waits until the label's right pivot clears the left constraint.
    /// </summary>
    const float MovingTime = 6f;
    [SerializeField]
    GameObject m_TotalObject = null;
    [SerializeField]
    UILabel m_AnnounceLabel = null;
    [SerializeField]
    Transform m_LeftSideConstraint = null;
    [SerializeField]
    Transform m_RightSideConstraint = null;

    [SerializeField]
    Transform m_PivotLeft = null;
    [SerializeField]
    Transform m_PivotRight = null;

    void ResetLabelPosition() {
        if (m_AnnounceLabel != null) {
            // Only x changes, so the label's row height and depth stay as placed. The right
            // constraint is where every scroll starts.
            m_AnnounceLabel.transform.position = new Vector3(m_RightSideConstraint.position.x, m_AnnounceLabel.transform.position.y, m_AnnounceLabel.transform.position.z); 
        }
    }

    public void ShowGeneralMsg(string strContent) {
        if (m_LeftSideConstraint == null || m_RightSideConstraint == null) {
            return;
        }

        if (m_AnnounceLabel == null || m_TotalObject == null) {
            return;
        }
        ResetLabelPosition();

        m_TotalObject.SetActive(true);
        // Stopping first keeps a single scroll running. A message that arrives mid-scroll restarts
        // from the right edge with the new text.
        StopAllCoroutines(); //이전 Coroutine은 종료.
        m_AnnounceLabel.text = strContent;
        StartCoroutine(_MoveFloatLabel());
    }

    /// <summary>
    /// Missing references count as a hit, so the scroll loop ends at once and the container is
    /// hidden.
    /// </summary>
    bool _IsRightPivotHitLeftConstraint() {
        if (m_LeftSideConstraint == null || m_PivotRight == null) {
            return true;
        }

        if (m_LeftSideConstraint.position.x > m_PivotRight.position.x ) {
            return true;
        }

        return false;
    }

    private IEnumerator _MoveFloatLabel () {
        // This value is signed, left minus right, so the label moves toward the left constraint.
        // Example: left x -2 and right x 2 give -4, or about -0.67 units per second.
        float getViewXlength = m_LeftSideConstraint.position.x - m_RightSideConstraint.position.x;

        float getVelocityX_perSecond = getViewXlength / MovingTime; //6초안에 빠져나감.

        yield return null;
        yield return null; //이펙트처럼 쓰레기 1프레임 걸림.

        while (!_IsRightPivotHitLeftConstraint()) {
            // 우측 피벗을 기준으로 좌측 포지션에 닿았는가.

            float deltaTime = Time.unscaledDeltaTime;
            // Unscaled time keeps the announcement moving while Time.timeScale is 0.
            float deltaDistance = getVelocityX_perSecond * deltaTime;

            if (m_AnnounceLabel != null) {
                m_AnnounceLabel.transform.position = new Vector3(m_AnnounceLabel.transform.position.x + deltaDistance, m_AnnounceLabel.transform.position.y, m_AnnounceLabel.transform.position.z);
            }

            yield return null;
        }

        // The label goes back to the start position so the next message begins at the right edge.
        ResetLabelPosition();
        if (m_TotalObject != null) {
            m_TotalObject.SetActive(false);
        }
    }
}
