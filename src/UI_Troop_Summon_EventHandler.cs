/*
 * Summon and rank-up result popup built on UI_Summon_Base. Like the awakening popup, it ignores
 * Esc from Awake until OnDestroy, and it blocks clicks from Refresh until
 * DestroyTouchDisableObject. The popup type chosen in Init picks the branch. TROOP_RANKUP shows an
 * enhance tooltip and the before/after rank-up panel. TROOP_SUMMON shows the summon tooltip and
 * reveals a share button once the character is shown. Any other type gets neither the tooltip nor
 * the extra panel or button.
 */
using UnityEngine;

public class UI_Troop_Summon_EventHandler : UI_Summon_Base
{
    [SerializeField]

    private UI_Troop_RankUp_EventHandler     m_RankupEventHandler                 = null;

    [SerializeField]
    private GameObject                       m_fShareButton                       = null;

    stTroopBackup                            m_RankupPrevInfo                     = null;
    public stTroopBackup                     PrevInfo
    {
        get { return m_RankupPrevInfo; }
        set { m_RankupPrevInfo = value; }
    }

    protected override void Awake()
    {
        base.Awake();

        BaseManager<PopupManager>.Instance.IgnoreEsc = true;
    }
    private void OnDestroy()
    {
        BaseManager<PopupManager>.Instance.IgnoreEsc = false;
    }

    public override void Init(eSummonPopupType _popupType)
    {
        base.Init(_popupType);

        m_PopupType = _popupType;
        if (m_RankupEventHandler != null)
        {
            m_RankupEventHandler.SelfObject.SetActive(false);
        }
        // The share button stays hidden until ShowSummonCharacter runs for a summon.
        if (m_fShareButton != null)
        {
            m_fShareButton.SetActive(false);
        }

        Refresh();
    }

    protected override void Refresh()
    {
        base.Refresh();

        if (m_CharacterInstanceData == null)
            return;

        if (m_NoClickBoxColl)
            m_NoClickBoxColl.enabled = true;

        StartCoroutine(WaitLoadDone());

        // The rank-up branch reads m_RankupPrevInfo.Rank, so PrevInfo must be set before Init for
        // a rank-up.
        if (m_PopupType == eSummonPopupType.TROOP_RANKUP)
        {
            if (this.m_ToolTip_1_Label != null)
            {
                string strKey = "STRING_ENHANCE_SUCCESS_TOOLTIP";
                // {0} is the rank before and {1} the rank after, so 3 and 4 fill a "rank 3 to rank
                // 4" message.
                m_ToolTip_1_Label.text = string.Format(BaseManager<StringTable>.Instance.GetString(strKey), m_RankupPrevInfo.Rank, m_CharacterInstanceData.Rank);
            }
        }
        else if (m_PopupType == eSummonPopupType.TROOP_SUMMON)
        {
            ShowSummonToolTip();
        }
    }

    public override void ShowSummonCharacter()
    {
        base.ShowSummonCharacter();

        // The rank-up panel compares the stored previous state with the current data, so it gets
        // both objects.
        if (m_PopupType == eSummonPopupType.TROOP_RANKUP)
        {
            if (this.m_RankupEventHandler != null)
            {
                m_RankupEventHandler.Init(m_RankupPrevInfo , m_CharacterInstanceData);
                m_RankupEventHandler.SelfObject.SetActive(true);
            }
        }
        else if (m_PopupType == eSummonPopupType.TROOP_SUMMON)
        {
            if (this.m_fShareButton != null)
            {
                m_fShareButton.SetActive(true);
            }
        }
    }
    public override void DestroyTouchDisableObject()
    {
        base.DestroyTouchDisableObject();
        if (m_NoClickBoxColl)
            m_NoClickBoxColl.enabled = false;
    }

    /// <summary>
    /// The share type is passed as the enum member's name, and the outcome arrives in
    /// _facebookshare.
    /// </summary>
    public void OnClick_FacebookShare()
    {
        BaseManager<PublisherManager>.Instance.FaceBookShare(_facebookshare, eFaceBookShareType.hero_summon.ToString());
    }

    /// <summary>
    /// Only SUCCESS and RETRY write a log line. FAILED and RESET return without any action.
    /// </summary>
    void _facebookshare(ePublisherResult result, params object[] param)
    {
        switch (result)
        {
            case ePublisherResult.SUCCESS:
                Debug.ForceLogError("ScreenShot Success");
                break;
            case ePublisherResult.FAILED:
                break;
            case ePublisherResult.RESET:   
                break;
            case ePublisherResult.RETRY:
                Debug.ForceLogError("none login");
                break;
        }
    }

}
