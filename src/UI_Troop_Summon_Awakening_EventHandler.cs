/*
 * Awakening result popup built on UI_Summon_Base. Esc handling is turned off in PopupManager while
 * it exists: Awake sets IgnoreEsc and OnDestroy clears it. Init hides the rank-up panel and then
 * calls Refresh. Refresh blocks clicks and starts the load wait. ShowSummonCharacter later fills
 * and shows the panel from PrevInfo and the current character data, so PrevInfo should be set
 * before that call.
 */
using UnityEngine;

public class UI_Troop_Summon_Awakening_EventHandler : UI_Summon_Base
{
    [SerializeField]

    private UI_Troop_RankUp_EventHandler     m_RankupEventHandler                 = null;

    stTroopBackup                            m_RankupPrevInfo                     = null;
    public stTroopBackup                     PrevInfo
    {
        get { return m_RankupPrevInfo; }
        set { m_RankupPrevInfo = value;}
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

        Refresh();
    }

    protected override void Refresh()
    {
        base.Refresh();

        // With no character data, Refresh stops here and the click-blocking collider keeps its
        // earlier state.
        if (m_CharacterInstanceData == null)
            return;

        // The collider blocks clicks until DestroyTouchDisableObject turns it off.
        if (m_NoClickBoxColl)
            m_NoClickBoxColl.enabled = true;

        StartCoroutine(WaitLoadDone());

        if (this.m_ToolTip_1_Label != null)
        {
            string strKey = "STRING_AWAKENING_SUCCESS_TOOLTIP";
            // The localized text receives the new awakening rank as {0}.
            m_ToolTip_1_Label.text = string.Format(BaseManager<StringTable>.Instance.GetString(strKey), m_CharacterInstanceData.AwakeningRank);
        }
    }

    public override void ShowSummonCharacter()
    {
        base.ShowSummonCharacter();

        if (this.m_RankupEventHandler != null)
        {
            m_RankupEventHandler.Init(m_RankupPrevInfo , m_CharacterInstanceData);
            m_RankupEventHandler.SelfObject.SetActive(true);
        }
    }
    public override void DestroyTouchDisableObject()
    {
        base.DestroyTouchDisableObject();
        if (m_NoClickBoxColl)
            m_NoClickBoxColl.enabled = false;
    }

}
