/*
 * Shows a text message and hides itself once elapsedTime passes aliveTime (3 seconds by default).
 * SetMessageLabel restarts the display and timer, and Update adds the smoothed frame time while
 * the object is active.
 */
using UnityEngine;

public class TroopStatMessage : MonoBehaviour {

	[SerializeField]
	private UILabel m_MessageLabel = null;
    private float elapsedTime = 0;
	[SerializeField]
	private float aliveTime = 3.0f;

	public void SetMessageLabel(string _message)
	{
		gameObject.SetActive (false);
		elapsedTime = 0;
		if (m_MessageLabel != null)
			m_MessageLabel.text = _message;
		gameObject.SetActive (true);
	}

    public void Update()
    {

		if (this.gameObject.activeSelf) {
			elapsedTime += Time.smoothDeltaTime;
		}
		// estmateTime이 기준을 넘으면
		if (elapsedTime > aliveTime)
		{
			this.gameObject.SetActive (false);
		}
    }

    // Refactoring TroopMessage UI popup at stage select point
    public void Init()
    {
		gameObject.SetActive (false);
    }
}
