/*
 * Destroys its object a set time after InitData, measured with smoothed frame time. Calling
 * InitData again before the end-of-frame destroy runs cancels the destroy.
 */
using UnityEngine;
using System.Collections;

public class LoopDeadTime : MonoBehaviour {

    private float m_fElapsedTime;
    private bool bEnd = false;
    // 기본 1초
    [SerializeField]
    private float m_DeadTime = 1;

    public void InitData() {
        bEnd = false;
        m_fElapsedTime = 0;
    }

    void Update() {
        if (bEnd) return;

        m_fElapsedTime += Time.smoothDeltaTime;
        if (m_fElapsedTime >= m_DeadTime) {
            bEnd = true;
            StartCoroutine(DestroyData());
        }
    }

    private IEnumerator DestroyData() {
        yield return new WaitForEndOfFrame();
        if (bEnd) {
            Destroy(gameObject);
        }
    }
}
