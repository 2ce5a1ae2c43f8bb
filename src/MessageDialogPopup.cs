/*
 * A popup with a message label whose OK and cancel handlers each run their optional callback and
 * then destroy the popup object.
 */
using UnityEngine;

public class MessageDialogPopup : MonoBehaviour 
{
	public UILabel m_messageLabel;

	public delegate void CallbackFunc();

	public CallbackFunc OkButtonCallback { get; set; }
	public CallbackFunc CancelButtonCallback { get; set; }

	public UILabel MessageLabel {
		get { return m_messageLabel; }
	}

	// Use this for initialization
	void Start () 
	{
	
	}

    public void OnClickOkButton()
    {
        // The callback runs before Destroy, and Unity removes the object only at the end of the
        // frame.
        if (OkButtonCallback != null)
            OkButtonCallback.Invoke();

        Destroy(this.gameObject);
    }

	public void OnClickCancleButton()
	{		
		if( CancelButtonCallback != null )
			CancelButtonCallback.Invoke();
		
		Destroy(this.gameObject);
	}
}
