/*
 * Runs the confirm popup for deleting a friend. ShowDeleteConfirmPopup stores the row's delete
 * callback and writes the friend's level and nickname into the label. Confirm invokes that stored
 * callback, and cancel drops it and hides the popup. Confirm leaves the popup open. The two result
 * methods hide the popup, replay the fade tween and show a success or failure text.
 */
using UnityEngine;
using System;

public class Ui_FriendList_DeleteHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject          m_DeleteFriendPopup;
    [SerializeField]
    private UILabel             m_DeleteFriendLabel;

    [SerializeField]
    private TweenAlpha          m_DeletedMessageTween;
    [SerializeField]
    private UILabel             m_DeleteResultLabel;

    /// <summary>
    /// Member names are passed through ToString() as string-table keys, so renaming a member
    /// changes the key that is looked up.
    /// </summary>
    enum eDeleteResultMessageString
    {
        STRING_FRIEND_DELETE_SUCCESSED,
        STRING_FRIEND_DELETE_FAILED,
    }

    private Action          m_onDeleteMethod;

    public void ShowDeleteConfirmPopup(Ui_FriendList_GridItem targetGrid)
    {
        if (targetGrid == null)
            return;

        // This overwrites any callback from an earlier popup, so confirm always acts on the most
        // recently shown row.
        m_onDeleteMethod = targetGrid.DeleteMethod;

        if (m_DeleteFriendPopup)
        {
            m_DeleteFriendPopup.SetActive(true);
        }

        if (m_DeleteFriendLabel)
        {
            // For a level-12 friend the label reads "Lv.12 " followed by the nickname.
            m_DeleteFriendLabel.text = StringUtils.Append("Lv.",
                targetGrid.FRIEND_INSTANCE.REPRESENT_INSTANCE.GetAccountLevel().ToString(), " ",
                targetGrid.FRIEND_INSTANCE.REPRESENT_INSTANCE.VIEW_NICKNAME);
        }
    }

    public void OnClickDelete_Confirm()
    {
        // The callback is not cleared here, so each further click invokes it again.
        if (m_onDeleteMethod != null)
            m_onDeleteMethod();
    }

    public void OnClickDelete_Cancel()
    {
        m_onDeleteMethod = null;

        if (m_DeleteFriendPopup)
        {
            m_DeleteFriendPopup.SetActive(false);
        }
    }

    public void ShowDeleteSuccessMessage()
    {
        if (m_DeleteFriendPopup)
        {
            m_DeleteFriendPopup.SetActive(false);
        }

        if (m_DeletedMessageTween)
        {
            // Rewinding before enabling makes the message replay from its start, even if a
            // previous run finished or is still playing.
            m_DeletedMessageTween.ResetToBeginning();
            m_DeletedMessageTween.enabled = true;
        }

        if (m_DeleteResultLabel)
        {
            m_DeleteResultLabel.text = BaseManager<StringTable>.Instance.GetString(eDeleteResultMessageString.STRING_FRIEND_DELETE_SUCCESSED.ToString());
        }
    }

    public void ShowDeleteFailedMessage()
    {

        if (m_DeleteFriendPopup)
        {
            m_DeleteFriendPopup.SetActive(false);
        }

        if (m_DeletedMessageTween)
        {
            m_DeletedMessageTween.ResetToBeginning();
            m_DeletedMessageTween.enabled = true;
        }

        if (m_DeleteResultLabel)
        {
            m_DeleteResultLabel.text = BaseManager<StringTable>.Instance.GetString(eDeleteResultMessageString.STRING_FRIEND_DELETE_FAILED.ToString());
        }
    }
}
