/*
 * Grid cell view for one friend. UpdateData takes an FB_FriendCellData from the reusable grid;
 * only when its profile differs from the one shown does it copy the profile and confirm callback,
 * fill the data's cached picture from the profile if empty, and call Refresh to show the name and
 * picture.
 */
using UnityEngine;
using FendeVio.Social;
using FendeVio.Social.Model;

public class Ui_FB_Friend_Invitation : UIReuseScrollViewCell
{
    [SerializeField]
    UITexture m_PictureImg = null;

    [SerializeField]
    UILabel m_Nickname = null;

    [SerializeField]
    GameObject m_ActiveInvite = null;

    [SerializeField]
    GameObject m_InactiveInvite = null;

    FB_FriendCellData m_FriendCellData = null;
    FacebookUser m_Profile = null;
    public FacebookUser Profile
    {
        get { return m_Profile; }
    }

    System.Action<string> m_OnSuccessMethod = null;
    System.Action<Ui_FB_Friend_Invitation> m_OnConfirmMethod = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_FriendCellData = CellData as FB_FriendCellData;
        if (null == m_FriendCellData)
        {
            return;
        }

        // An unchanged profile leaves the cell as it is, so repeated updates with the same data do
        // no work.
        if (m_Profile != m_FriendCellData.FBProfile)
        {
            m_Profile = m_FriendCellData.FBProfile;
            m_OnConfirmMethod = m_FriendCellData.onConfirmMethod;

            if (null == m_FriendCellData.PROFILE_TEXUTRE)
            {
                m_FriendCellData.PROFILE_TEXUTRE = m_FriendCellData.FBProfile.pictureTex;
            }

            Refresh();
        }
    }

    public override void Refresh()
    {
        if (null == m_Profile)
        {
            return;
        }

        if (null != m_Nickname)
        {
            m_Nickname.text = m_Profile.name;
        }

        // The picture needs both the texture widget and cell data; the nickname is set
        // independently of them.
        if (null != m_PictureImg && null != m_FriendCellData)
        {
            m_PictureImg.mainTexture = m_FriendCellData.PROFILE_TEXUTRE;
        }
    }
}
