/*
 * Toggles a result message panel. Begin and End show and hide the whole object, while
 * SetMessageResult stores a message type and refreshes the success and fail objects.
 */
using UnityEngine;

public class ResultMessage_EventHandler : MonoBehaviour
{
    [SerializeField]
    GameObject m_SuccessObject;
    [SerializeField]
    GameObject m_FailObject;

    public void Begin()
    {
        gameObject.SetActive(true);
    }

    eResultMessageType m_MessageType;

    public void SetMessageResult(eResultMessageType messageType)
    {
        // The stored type is not read by _Refresh, which hides both objects for every type.
        m_MessageType = messageType;
        _Refresh();
    }

    public void End()
    {
        gameObject.SetActive(false);
    }

    ResultRevival_EventHandler m_RevivalEventHandler;

    void _Refresh()
    {
        m_SuccessObject.SetActive(false);
        m_FailObject.SetActive(false);
    }
}
