/*
 * Shows a popup that steps through a list of newly opened contents and displays each one's icon
 * and localized tooltip. Setting LIST_CONTENTS_INFO_DATA resets the index and shows the first
 * entry. Update times each entry: it starts the shortcut tween after m_fLogoAnimationTime and,
 * when m_bAutoDelete is set, advances once the tween's duration has also passed. EndAnimation
 * advances the index, and m_CallBack fires once the list runs out. The OK and cancel handlers
 * remove the popup and notify CallerResultUI, and the OK handler also runs the shortcut of the
 * entry shown last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_ContentsOpen_EventHandler : BasePopup
{
    [SerializeField]
    private UISprite m_ContentsIcon;
    [SerializeField]
    private UILabel m_Tooltip;
    [SerializeField]
    private Animator m_Animator;

    [SerializeField]
    private bool m_bAutoDelete = true;

    [SerializeField]
    private float m_fLogoAnimationTime = 2f;
    [SerializeField]
    private float m_fIgrnoreClickTime = 0.5f;

    private float m_fElapsedTime = 0f;

    private int m_nContentsIndex = 0;
    private string m_CurShortCutKey = string.Empty;
    [HideInInspector]
    public Action m_CallBack;

    private List<ContentsInfoData> m_listContentsInfo;
    [SerializeField]
    private TweenAlpha m_ShortCutTween;
    private bool m_isShortCutTweenPlaying = false;

    public GameObject RepeatObject;
    public UILabel RepeatCountDownLabel;

    [NonSerialized]
    public GameResult_Base_EventHandler CallerResultUI;

    /// <summary>
    /// Re-enabling restarts from the first entry but does not call Refresh.
    /// </summary>
    protected override void OnEnable()
    {
        m_nContentsIndex = 0;
    }

   

    public List<ContentsInfoData> LIST_CONTENTS_INFO_DATA
    {
        get { return m_listContentsInfo; }
        set 
        {
            m_listContentsInfo = value; 
            m_nContentsIndex = 0;

            Refresh();
        }
    }

    protected override void Refresh()
    {
        // Null entries are skipped by advancing the index and recursing. An index at or past the
        // end shows nothing.
        if (m_listContentsInfo == null || m_listContentsInfo.Count <= m_nContentsIndex)
            return;

        ContentsInfoData contentsInfo = m_listContentsInfo[m_nContentsIndex];
        if (contentsInfo == null)
        {
            m_nContentsIndex++;
            Refresh();
            return;
        }


        if (m_ContentsIcon != null)
            m_ContentsIcon.spriteName = contentsInfo.ICON;

        if (m_Tooltip != null)
            m_Tooltip.text = BaseManager<StringTable>.Instance.GetString(contentsInfo.TOOLTIP);

        // Kept so that OnClickOK can run this entry's shortcut.
        m_CurShortCutKey = contentsInfo.SHORTCUT_KEY;

        // Timing restarts for each entry, and the tween is reset so that it plays again for that
        // entry.
        m_fElapsedTime = 0f;
        if (m_Animator != null)
        {
            m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 1);
        }

        ResetShortCutTween();
    }

    void Update()
    {
        // The contents end when there is no list or when every entry has been shown.
        if (m_listContentsInfo == null)
        {
            _EndContents();
        }
        else if (m_listContentsInfo.Count <= m_nContentsIndex)
        {
            _EndContents();
        }

        float fShortCuttimeDelay = 0;
        if (m_ShortCutTween != null)
        {
            fShortCuttimeDelay = m_ShortCutTween.duration;
        }   

        m_fElapsedTime += Time.smoothDeltaTime;

        if (m_bAutoDelete)
        {
            // Example: with a logo time of 2 and a tween duration of 1, the tween starts at 2
            // seconds and the entry advances at 3.
            if (m_fElapsedTime >= m_fLogoAnimationTime + fShortCuttimeDelay)
            {
                EndAnimation();
            }
            else if (m_fElapsedTime >= m_fLogoAnimationTime)
            {
                PlayShortCutTween();

            }
        }
        else
        {
            if (m_fElapsedTime >= m_fLogoAnimationTime)
            {
                PlayShortCutTween();
            }
        }
    }

    private void PlayShortCutTween()
    {
        // Update calls this on every frame past the logo time. The flag limits it to one start per
        // entry until ResetShortCutTween clears it.
        if (m_isShortCutTweenPlaying)
            return;

        ResetShortCutTween();

        if (m_ShortCutTween != null)
        {
            m_ShortCutTween.PlayForward();
            m_ShortCutTween.enabled = true;
        }
        m_isShortCutTweenPlaying = true;
    }

    private void ResetShortCutTween()
    {
        if (m_ShortCutTween != null)
        {
            m_ShortCutTween.ResetToBeginning();
            m_ShortCutTween.enabled = false;
        }

        m_isShortCutTweenPlaying = false;
    }

    public override void OnOkClick()
    {
        // Clicks within m_fIgrnoreClickTime of an entry appearing are ignored.
        if (m_fElapsedTime < m_fIgrnoreClickTime)
            return;

        EndAnimation();
    }

    private void EndAnimation()
    {
        if (m_Animator != null)
        {
            // ContentsSetting off... OK 누른 상태 초기화
            if (m_Animator.GetCurrentAnimatorStateInfo(0).IsTag("MainEvent"))
            {
                m_Animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), 0);
            }
        }

        // Example: with 2 entries, finishing the second sets the index to 2. Since 2 < 2 is false,
        // Refresh returns without showing anything, and the next Update ends the contents.
        m_nContentsIndex++;

        if (m_listContentsInfo == null)
        {
            _EndContents();
            return;
        }
        else if (m_listContentsInfo.Count < m_nContentsIndex)
        {
            _EndContents();
            return;
        }

        Refresh();
    }

    private void _EndContents()
    {
        if (m_CallBack != null)
        {
            m_CallBack();
        }
    }

    public void OnClickOK()
    {
        // m_CurShortCutKey still holds the key stored by the last Refresh, so the shortcut runs
        // for the entry shown last.
        DeleteSelfObject();

        if (CallerResultUI != null)
            CallerResultUI.OnClickRepeatEnd();

        ShortCutData data = BaseManager<ShortCutManager>.Instance.GetShortCutData(m_CurShortCutKey);
        if (data != null)
            BaseManager<ShortCutManager>.Instance.ShortCutFunction(data);

        if (BaseManager<UITutorialManager>.Instance != null)
            BaseManager<UITutorialManager>.Instance.IS_OpenContentsPopup = false;
    }

    public void OnClickCancel()
    {
        DeleteSelfObject();

        if (CallerResultUI != null)
            CallerResultUI.OnClickRepeatEnd();

        if (BaseManager<UITutorialManager>.Instance != null)
            BaseManager<UITutorialManager>.Instance.IS_OpenContentsPopup = false;
    }

    public void OnClickRepeatEnd()
    {
        if (CallerResultUI != null)
            CallerResultUI.OnClickRepeatEnd();
    }
}
