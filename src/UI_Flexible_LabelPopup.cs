/*
 * Shows a label for a short time. Awake records the start time, and Update destroys the object
 * once m_ViewTime seconds have passed and then invokes the callback stored by SetLabel.
 */
using UnityEngine;

public class UI_Flexible_LabelPopup : MonoBehaviour {

	[SerializeField]
	private UILabel m_Label;

    [SerializeField]
    private float m_ViewTime = 1.0f;
    private float m_startTime;

	private System.Action m_EndCB;

	public void SetLabel(string str, System.Action endCB = null)
	{
		if(str == null)
			str = string.Empty;

		if(m_Label != null)
        {
            m_Label.text = str;
        }
		
		m_EndCB = endCB;
    }

    public void Awake()
    {
        m_startTime = Time.time;
    }

    public void Update()
    {
        if (Time.time > m_startTime + m_ViewTime)
        {
            // Unity defers Destroy until after the current update, so the callback below still
            // runs this frame.
            GameObject.Destroy(this.gameObject);

			if(m_EndCB != null)
				m_EndCB();
		}

    }

	/// <summary>
	/// Empty by default; the icon subclass overrides it.
	/// </summary>
	public virtual void SetIcon(int nItemID, int nItemCount)
	{
	}
}
