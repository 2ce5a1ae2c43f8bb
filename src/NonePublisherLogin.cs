/*
 * Drives the ID entry screen opened by NonePublisher.TryPublisherLogin. It prefills the last ID
 * saved in PlayerPrefs. On submit it passes a non-empty ID to NonePublisher.EnterID, saves that
 * ID, and moves the UI on. OnInvalidExit reports RESET to the stored callback.
 */
using System;
using UnityEngine;

public class NonePublisherLogin : MonoBehaviour 
{
	[SerializeField]
	private UILabel m_IDLabel;
	[SerializeField]
	private UIInput m_IDInput;

	/// <summary>
	/// Set by TryPublisherLogin once the screen object is ready. While it is null, a valid submit
	/// does nothing further.
	/// </summary>
	[NonSerialized] public NonePublisher NonePublisher;
	[NonSerialized] public PublisherCB CallBackMethod;
	
    string m_strID = string.Empty;

    public NonePublisherLogin() 
	{
	}

    public void OnEnable()
    {
        // 개발 시 편의성 증대를 위해 마지막에 입력했던 아이디 자동으로 세팅해주게 함.
        InitID();
    }

    public void InitID()
    {
        // Gives an empty string when no ID has been saved yet.
        m_strID = PlayerPrefs.GetString("ID");

        if (m_IDLabel != null)
        {
            m_IDLabel.text = m_strID;
        }
    }
	
	public void OnClickSubmit()
	{
		// The label's text, not the value InitID loaded, is what gets submitted.
		if ( m_IDLabel != null )
			m_strID = m_IDLabel.text;
		
		if ( _isValidID(m_strID) == false )
		{
			// A blank ID clears the label, the input and the stored ID, and the screen stays open.
			m_strID = string.Empty;
			m_IDLabel.text = m_strID;
			m_IDInput.value = m_strID;
			return;
		}
		
		if ( NonePublisher != null )
		{
			NonePublisher.EnterID(m_strID, CallBackMethod);

            // Saved only after EnterID, so the next InitID prefills this ID.
            PlayerPrefs.SetString("ID", m_strID);
			
			BaseManager<UIManager>.Instance.Next();
			return;
		}
	}
	
	private bool _isValidID ( string given )
	{
		if ( string.IsNullOrEmpty(given) == true )
		{
			return false;
		}
		
		return true;
	}

	public void OnInvalidExit()
	{
		if ( CallBackMethod != null )
		{
			CallBackMethod.Invoke(ePublisherResult.RESET);
		}
	}
}
