using UnityEngine;

/// <summary>
/// One friend row in a friend page's grid: shows the friend's level and nickname. The page that
/// made it is Parent_Handler, the friend window is Ancestor_Handler.
/// </summary>
public class Ui_Friend_BaseGridItem : BaseScrollItem
{
    [SerializeField]
    protected UILabel m_LevelLabel;
    [SerializeField]
    protected UILabel m_NickNameLabel;

    public Ui_Friend_BasePageHandler Parent_Handler;
    public Ui_Friend_EventHandler Ancestor_Handler;

    private FriendInstanceData m_FriendInstance;

    public FriendInstanceData FRIEND_INSTANCE
    {
        get { return m_FriendInstance; }
    }

    /// <summary>Empties the row before data is set.</summary>
    public virtual void InitView()
    {
        if (m_LevelLabel != null)
            m_LevelLabel.text = string.Empty;
        if (m_NickNameLabel != null)
            m_NickNameLabel.text = string.Empty;
    }

    /// <summary>Shows the friend; null leaves the row empty.</summary>
    public virtual void SetData(FriendInstanceData friendData)
    {
        m_FriendInstance = friendData;
        if (friendData == null || friendData.REPRESENT_INSTANCE == null)
            return;

        if (m_LevelLabel != null)
            m_LevelLabel.text = StringUtils.Append("Lv.", friendData.REPRESENT_INSTANCE.GetAccountLevel().ToString());
        if (m_NickNameLabel != null)
            m_NickNameLabel.text = friendData.REPRESENT_INSTANCE.VIEW_NICKNAME;
    }
}
