/*
 * Fills the friend invitation screen: resets its labels and reward slots, shows reward templates
 * with zero counts, and builds one reusable grid cell per friend profile. InitUI is the entry
 * point; it hides the reward popup, makes the back button advance the UI, then calls
 * _RefreshInviteNum and _RefreshGrid. FB_FriendCellData carries each friend's index, profile,
 * cached picture and confirm callback to the grid cells, while Ui_FBRewardData drives the icon,
 * amount, requirement and check mark of one reward slot. OnDisable removes every grid cell.
 */
using UnityEngine;
using FendeVio.Social;
using FendeVio.Social.Model;
using System.Collections.Generic;

public class FB_FriendCellData : IReuseCellData
{
    /// <summary>
    /// Position of the profile in the source list; -1 until _RefreshGrid sets it.
    /// </summary>
    public int m_Index = -1;
    FacebookUser m_Profile = null;
    Texture2D m_ProfileTexutre = null;

    // UI 업데이트 될 때 마다 2장 이상 프로필 사진을 요청하지 않도록 Controller에서 셋팅
    public int Index
    {
        get
        {
            return m_Index;
        }
        set
        {
            m_Index = value;
        }
    }
    public FacebookUser FBProfile
    {
        get
        {
            return m_Profile;
        }
        set
        {
            m_Profile = value;
        }
    }
    /// <summary>
    /// Picture cached for the cell; filled from the profile by the cell view when still null and
    /// dropped by ClearData.
    /// </summary>
    public Texture2D PROFILE_TEXUTRE
    {
        get
        {
            return m_ProfileTexutre;
        }
        set
        {
            m_ProfileTexutre = value;
        }
    }
    /// <summary>
    /// Set by _RefreshGrid to _ShowConfirmPopup and copied by the cell view whenever it receives a
    /// new profile.
    /// </summary>
    public System.Action<Ui_FB_Friend_Invitation> onConfirmMethod = null;
    /// <summary>
    /// Drops only the cached texture; index, profile and callback stay.
    /// </summary>
    public void ClearData()
    {
        m_ProfileTexutre = null;
    }
}

//------------------------------------------------
[System.Serializable]
class Ui_FBRewardData
{
    [SerializeField]
    UISprite m_Icon = null;
    [SerializeField]
    UILabel m_Amount = null;
    [SerializeField]
    UILabel m_ReqNum = null;
    [SerializeField]
    GameObject m_CheckObj = null;

    /// <summary>
    /// Blanks every assigned widget and hides the check mark; unassigned widgets are skipped.
    /// </summary>
    public void Init()
    {
        if (null != m_Icon)
        {
            m_Icon.spriteName = string.Empty;
        }
        if (null != m_Amount)
        {
            m_Amount.text = string.Empty;
        }
        if (null != m_ReqNum)
        {
            m_ReqNum.text = string.Empty;
        }
        if (null != m_CheckObj)
        {
            m_CheckObj.SetActive(false);
        }
    }

    public void SetData(PublisherInviteRewardTemplate dataTemplate)
    {
        // Reset first, so a null template leaves the slot blank rather than showing older data.
        Init();

        if (null == dataTemplate)
        {
            return;
        }

        if (null != m_Icon)
        {
            m_Icon.spriteName = dataTemplate.RewardIcon;
        }
        if (null != m_Amount)
        {
            // The n0 format adds group separators and no decimals, e.g. 1500 shows as 1,500 under
            // an English culture.
            m_Amount.text = dataTemplate.RewardAmount.ToString("n0");
        }
        if (null != m_ReqNum)
        {
            m_ReqNum.text = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_KAKAO_REWARD_REQUIRE_NUM), dataTemplate.RequireNum);
        }
        if (null != m_CheckObj)
        {
            // Num is fixed at 0, so the check mark shows only when RequireNum is 0 or less.
            int Num = 0;

            if (Num >= dataTemplate.RequireNum)
            {
                m_CheckObj.SetActive(true);
            }
            else
            {
                m_CheckObj.SetActive(false);
            }
        }
    }
}

public class Ui_FB_Friend_EventHandler : MonoBehaviour
{
    [SerializeField]
    UIReuseGrid m_ResuseGrid = null;

    [SerializeField]
    GameObject m_KakaoInvitablePrefab = null;

    [SerializeField]
    UILabel m_InvitedNumLabel = null;

    [SerializeField]
    List<Ui_FBRewardData> m_InviteRewardList = new List<Ui_FBRewardData>();

    [SerializeField]
    UILabel m_JoinedNumLabel = null;

    [SerializeField]
    UILabel m_monthlyLimitDesc = null;

    [SerializeField]
    UILabel m_InviteDesc = null;

    [SerializeField]
    UILabel m_JoinDesc = null;

    Ui_FBRewardData m_JoinReward = null;

    [SerializeField]
    List<Ui_FBRewardData> m_JoinRewardList = new List<Ui_FBRewardData>();
    
    /// <summary>
    /// Source of the grid cells; _RefreshGrid does nothing while it is null.
    /// </summary>
    List<FacebookUser> m_DataList = null;
    List<Ui_FB_Friend_Invitation> m_ListGrid = new List<Ui_FB_Friend_Invitation>(); //그리드 활성화된 리스트
    
    //
    // REWARD POPUP
    //

    [SerializeField]
    GameObject m_RewardPopup = null;

    [SerializeField]
    UILabel m_RewardTitleLabel = null;

    [SerializeField]
    Ui_FBRewardData m_RewardIcon = null;

    [SerializeField]
    UILabel m_RewardNoticeText = null;

    /// <summary>
    /// The cell whose confirm callback fired last, stored by _ShowConfirmPopup.
    /// </summary>
    Ui_FB_Friend_Invitation m_TempGridItem = null;


    void SetBackButtonNext()
    {
        BaseManager<UIManager>.Instance.Next();
    }
    /// <summary>
    /// Clears the back handler, hides the reward popup, then restores SetBackButtonNext as the
    /// handler.
    /// </summary>
    void SetBackButtonRewardPopupActive()
    {
        BaseManager<UIManager>.Instance.SetBackButtonMode(null);
        if (null != m_RewardPopup)
        {
            m_RewardPopup.SetActive(false);
        }
        BaseManager<UIManager>.Instance.SetBackButtonMode(new CB_Back(SetBackButtonNext));
    }

    void SetBackButtonInvitePopupActive()
    {
        // Clears and then restores the default back handler; installed as the back action while an
        // invite confirmation is pending.
        BaseManager<UIManager>.Instance.SetBackButtonMode(null);
        BaseManager<UIManager>.Instance.SetBackButtonMode(new CB_Back(SetBackButtonNext));
    }


    public void OnDisable()
    {
        if (null != m_ResuseGrid)
        {
            m_ResuseGrid.RemoveCellAll();
        }
    }
    public void InitUI()
    {

        if (null != m_RewardPopup)
        {
            m_RewardPopup.SetActive(false);
        }

        // By default the back button advances the UI; the popups swap in their own handler and
        // later put this one back.
        BaseManager<UIManager>.Instance.SetBackButtonMode(new CB_Back(SetBackButtonNext));

        if (null == m_ListGrid)
        {
            m_ListGrid = new List<Ui_FB_Friend_Invitation>();
        }

        if (null != m_InvitedNumLabel)
        {
            m_InvitedNumLabel.text = string.Empty;
        }

        if (null != m_JoinedNumLabel)
        {
            m_JoinedNumLabel.text = string.Empty;
        }

        if (null != m_monthlyLimitDesc)
        {
            m_monthlyLimitDesc.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_KAKAO_MONTHLY_LIMIT_DESCRIPTION);
        }

        if (null != m_InviteDesc)
        {
            m_InviteDesc.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_KAKAO_INVITE_DESCRIPTION);
        }

        if (null != m_JoinDesc)
        {
            m_JoinDesc.text = HavanaString.GetCommonString(eHavanaStringKey.STRING_KAKAO_JOIN_DESCRIPTION);
        }

        // Reward slots are blanked here and then filled again by _RefreshInviteNum.
        if (null != m_InviteRewardList)
        {
            for (int i = 0; i < m_InviteRewardList.Count; ++i)
            {
                if (null != m_InviteRewardList[i])
                {
                    m_InviteRewardList[i].Init();
                }
            }
        }
        if (null != m_JoinReward)
        {
            m_JoinReward.Init();
        }

        _RefreshInviteNum();
        _RefreshGrid();
    }

    public void _RefreshInviteNum()
    {
        if (null != m_InvitedNumLabel)
        {
            // Both counts are always shown as 0 through the localized format strings.
            m_InvitedNumLabel.text = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_KAKAO_INVITED_NUM), 0);
        }

        if (null != m_JoinedNumLabel)
        {
            m_JoinedNumLabel.text = string.Format(HavanaString.GetCommonString(eHavanaStringKey.STRING_KAKAO_JOINED_NUM), 0);
        }

        if (null != m_InviteRewardList)
        {
            int cnt = 0;
            // Templates fill slots in the dictionary's enumeration order; templates beyond the
            // slot count and null slots are skipped, e.g. four templates and three slots fill
            // slots 0 to 2.
            foreach (KeyValuePair<int, PublisherInviteRewardTemplate> kvp in KakaoFriendSettings.InviteRewardDict)
            {
                if (null != m_InviteRewardList && m_InviteRewardList.Count > cnt && null != m_InviteRewardList[cnt])
                {
                    m_InviteRewardList[cnt].SetData(kvp.Value);
                }
                ++cnt;
            }
        }
    }

    void _RefreshGrid()
    {
        if (null == m_DataList)
        {
            return;
        }

        if (null != m_ResuseGrid)
        {
            // Existing items are cleared and the data reset before the cells are rebuilt from
            // index 0.
            m_ResuseGrid.ClearItem(false);
            m_ResuseGrid.InitData(null);

            for (int i = 0; i < m_DataList.Count; ++i)
            {
                FB_FriendCellData data = new FB_FriendCellData();
                data.Index = i;
                data.FBProfile = m_DataList[i];
                // Each rebuild creates fresh data objects, so no cached picture carries over
                // between rebuilds.
                data.onConfirmMethod = _ShowConfirmPopup;

                m_ResuseGrid.AddItem(data, false);
            }
            // After all items are added the grid returns to position 0 and redraws every cell.
            m_ResuseGrid.SetPostion(0);
            m_ResuseGrid.UpdateAllCellData();
        }
    }

    void _ShowConfirmPopup(Ui_FB_Friend_Invitation kProfile)
    {
        // Stored before the checks, so a null argument still replaces the previous selection.
        m_TempGridItem = kProfile;

        if (null == m_TempGridItem)
        {
            return;
        }

        FacebookUser user = m_TempGridItem.Profile;
        if (null == user)
        {
            return;
        }

        // With a valid profile, back switches to SetBackButtonInvitePopupActive, which then
        // restores the default handler.
        BaseManager<UIManager>.Instance.SetBackButtonMode(new CB_Back(SetBackButtonInvitePopupActive));
    }
}
