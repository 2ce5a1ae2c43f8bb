/*
 * Runs one chat tab. It reads text from an NGUI input, applies rate limits and a word filter when
 * the text is submitted, echoes the message locally, and draws every message as a pooled row
 * inside a table in a scroll view. PrepareUI, called from Start, does the setup: it wires the
 * input's submit and the send button to OnClickSubmit, records the input collider's geometry and
 * fills the idle row pool. DisplayMsg then takes a row from _GetPooledGrid, fills it and
 * repositions the table. Each submitted message is kept in m_MsgSentTime with its unscaled time,
 * and _FlushTimeList, IsMsgDuplicate and IsMsgNumLimit read that list to enforce the send limits.
 * Subclasses override GetChatType, SubmitMsgAction and OnEnableFuncs to send and restore messages
 * for their own tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class UI_BaseChat_EventHandler : CacheObject
{
    /// <summary>
    /// Holds the input collider's center and size as captured in PrepareUI, so OnInputChanged can
    /// restore them when the typed text shrinks back.
    /// </summary>
    protected struct stOriginCol
    {
        public Vector2 cCenter;
        public Vector2 cSize;
    }

    ///< input box의 입력값이 update로 받아지면 확인하기 위한 label 변수..
    [SerializeField]
    private bool isRefreshScroll = true;
    [SerializeField]
    protected UILabel m_commandLabel;
    [SerializeField]
    protected UIInput m_commandInput;
    [SerializeField]
    protected BoxCollider m_commandCol;
    protected stOriginCol orgCol;

    /// <summary>
    /// Update does nothing while this is false. PrepareUI sets it true only when both the input and
    /// its label were found.
    /// </summary>
    protected bool isUsable = false;
    /// <summary>
    /// While true, Update stops copying the input value into the label and stops the auto-submit on
    /// Enter.
    /// </summary>
    protected bool isSubmitting = false;

    [SerializeField]
    protected UnityEngine.GameObject m_obj_original_line;       ///< 복사해서 UI_Chat_Grid_Handler를 만들 Prefab Object.
    [SerializeField]
    protected UIScrollView m_scrollView;
    /// <summary>
    /// With only a newline as separator, _ParseCommand splits a multi-line entry into its non-empty
    /// lines, and OnClickSubmit sends just the first of them.
    /// </summary>
    protected char[] splitTokens = new char[] { '\n' };        ///< 명령어가 갖는 옵션 분리 토큰.
    public UI_Chat_TableHandler TableParent;  ///< sroll view에 적용시킬 인스턴스의 최상단 클래스.
    public Transform DisabledGridPool;                              ///< 비활성화 된 (not currently filled with data) 인스턴스의 pool.

    ///< TotalChat Handler의 Parent Panel 여부를 확인하여 그린다, 그렇지 않으면 flipVertical..
    private bool isPanelFilled = false;
    [SerializeField]
    private UIPanel m_inputPanel;
    [SerializeField]
    private UIScrollView m_inputScrollView;

    [SerializeField]
    private UIButton m_SendButton;

    ///< Display튜닝 - 스트링 배열을 DisplayMsg로 보내는 스트링버퍼임.
    private StringBuilder sBuilder = new StringBuilder();

    private bool m_IsInitted;

    /// <summary>
    /// The pool starts with 10 rows and grows on demand up to 100. Past that, _GetPooledGrid reuses
    /// the oldest row that is on screen.
    /// </summary>
    private const int INIT_GRID_POOL_NUM = 10;
    ///< 초기에 만드는 인스턴스 수.
    private int CUR_GRID_POOL_NUM = 0;
    ///< 현재 만들어진 인스턴스 수.
    private const int MAX_GRID_POOL_NUM = 100;
    ///< 만들어지는 인스턴스의 최대 수.
    ///< ActiveGird -> 활성화된 (currently filled with data) 인스턴스의 pool.
    protected LinkedList<UI_Chat_Grid_Handler> m_LL_DisabledChatGridPool = new LinkedList<UI_Chat_Grid_Handler>();
    protected LinkedList<UI_Chat_Grid_Handler> m_LL_ActiveChatGridPool = new LinkedList<UI_Chat_Grid_Handler>();
    /// <summary>
    /// Records every row ever instantiated, whichever pool it is in now, so OnDisable can destroy
    /// them all.
    /// </summary>
    List<UI_Chat_Grid_Handler> listgridItem = new List<UI_Chat_Grid_Handler>();

    ///< The parent Handler of this logic..
    [System.NonSerialized]
    public UI_Chat_Total_EventHandler Parent_Total_Handler = null;

    /// <summary>
    /// Upper limit on message length, checked by IsValidString after the word filter has run.
    /// </summary>
    private const int MAX_CONTETNT_LENGTH = 60;

    /// <summary>
    /// NGUI colour markup: "[RRGGBB]" starts a colour and "[-]" ends it.
    /// </summary>
    private const string SELF_COLOR_START = "[8CFA8C]";
    private const string OTHER_COLOR_START = "[FFFFFF]";
    private const string COLOR_END = "[-]";

    /// <summary>
    /// Sending five messages within 10 seconds blocks sending for 20 seconds, and the same text
    /// sent again within 5 seconds is dropped. Example: sends at t=0,1,2,3,4 fill the list; a sixth
    /// try at t=5 finds 5 entries and blocks until unscaled time passes 25.
    /// </summary>
    private const int MSG_SEND_LIMIT_NUMBER = 5;
    private const float MSG_SEND_LIMIT_PERIOD = 10f;
    private const float MSG_BLOCK_SEND_LENGTH = 20f;
    private const float MSG_SEND_BLOCK_DUPLICATE_PERIOD = 5f;

    private struct stSentMsg
    {
        public string Msg;
        public float Time;

        public stSentMsg(string msg, float time)
        {
            this.Msg = msg;
            this.Time = time;
        }
    }
    /// <summary>
    /// Entries are appended with increasing unscaled time, so the list stays oldest-first.
    /// _FlushTimeList relies on this order to stop at the first recent entry.
    /// </summary>
    private LinkedList<stSentMsg> m_MsgSentTime = new LinkedList<stSentMsg>();

    /// <summary>
    /// Null while sending is allowed; otherwise holds the unscaled time at which the block began.
    /// </summary>
    private float? m_MsgBlockedTime = null;

    /// <summary>
    /// The base class returns COUNT; each tab subclass returns its own type.
    /// </summary>
    public virtual eChatTabType GetChatType()
    {
        return eChatTabType.COUNT;
    }

    public virtual string GetSenderText()
    {
        return BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME;
    }

    /// <summary>
    /// When filled, the bottom-left pivot pins the content to the bottom of the scroll view;
    /// otherwise it is pinned top-left.
    /// </summary>
    public bool IS_PANEL_FILL
    {
        get { return isPanelFilled; }
        set
        {
            isPanelFilled = value;

            if (m_scrollView != null)
                m_scrollView.contentPivot = (isPanelFilled) ? UIWidget.Pivot.BottomLeft : UIWidget.Pivot.TopLeft;
        }
    }

    /// <summary>
    /// Reads and writes the label's text rather than the input's value, and yields null when no
    /// label is set.
    /// </summary>
    public string GIVEN_COMMAND
    {
        get
        {
            if (m_commandLabel != null)
                return m_commandLabel.text;
            return null;
        }
        set
        {
            if (m_commandLabel != null)
                m_commandLabel.text = value;
        }
    }

    ///< Property들을 세팅하기 위한 함수.
    ///< 구체적인 값들은 상속한 Class에서 오버라이드 하여 세팅하거나 NGUI inspector창을 
    ///< 이용하여 일단 적당히 세팅할것. 누락된 것이 있으면 사용되어지지 않음..
    public virtual void PrepareUI()
    {
        // m_IsInitted is set only once setup has succeeded, so a call that failed because the
        // input or label was missing tries again next time.
        if (m_IsInitted) return;

        if (m_commandInput == null)
        {
            m_commandInput = GetComponentInChildren<UIInput>();
        }

        if (m_commandLabel == null)
        {
            if (m_commandInput != null)
                m_commandLabel = m_commandInput.GetComponentInChildren<UILabel>();

            if (m_commandLabel == null)
            {
                m_commandLabel = GetComponentInChildren<UILabel>();
            }
        }

        if (m_commandLabel != null && m_commandCol == null)
        {
            m_commandCol = m_commandLabel.GetComponent<BoxCollider>();
        }

        if (m_commandInput != null)
        {
            // Clearing onChange first leaves a single OnInputChanged handler on the input.
            m_commandInput.onChange.Clear();
            m_commandInput.onChange.Add(new EventDelegate(OnInputChanged));

            m_commandInput.onSubmit.Add(new EventDelegate(this.OnClickSubmit));

        }

        // This baseline is what OnInputChanged falls back to when the label is no wider than the
        // original collider.
        if (m_commandCol != null)
        {
            orgCol = new stOriginCol();
            orgCol.cCenter = new Vector2(m_commandCol.center.x, m_commandCol.center.y);
            orgCol.cSize = new Vector2(m_commandCol.size.x, m_commandCol.size.y);
        }

        if (m_SendButton != null)
        {
            m_SendButton.onClick.Clear();
            m_SendButton.onClick.Add(new EventDelegate(this.OnClickSubmit));
        }

        ///< 몇가지 체크.
        if (m_commandInput == null || m_commandLabel == null)
        {
            isUsable = false;
        }
        else
        {
            if (TableParent == null)
                TableParent = GetComponentInChildren<UI_Chat_TableHandler>();
            // Pointing the input at this label makes it the label NGUI draws into. Both are then
            // emptied so the tab starts blank.
            m_commandInput.label = m_commandLabel;
            m_commandInput.value = string.Empty;
            m_commandLabel.text = string.Empty;
            isUsable = true;
            // This runs only after TableParent has been resolved, because _MakeNewGrid returns
            // null without it.
            _InitChatGridPool();

            ///< 기타 초기화..
            OnInputChanged();

            m_IsInitted = true;
        }
    }

    /// <summary>
    /// Wraps the sender in a colour tag and brackets. Example: sender "abc" with isSelf true gives
    /// " [ [8CFA8C]abc[-] ] : ".
    /// </summary>
    protected virtual string MakeSenderString(string sender, bool isSelf = false)
    {
        string senderNameTint = sender;

        if (isSelf)
        {
            senderNameTint = StringUtils.Append(SELF_COLOR_START, sender, COLOR_END);
        }
        else
        {
            senderNameTint = StringUtils.Append(OTHER_COLOR_START, sender, COLOR_END);
        }

        return StringUtils.Append(" [ ", senderNameTint, " ] : ");
    }

    /// <summary>
    /// Null and anything over 60 characters are rejected; an empty string passes.
    /// </summary>
    protected virtual bool IsValidString(string content)
    {
        if (content == null)
        {
            return false;
        }

        if (content.Length > MAX_CONTETNT_LENGTH)
            return false;

        return true;
    }

    ///< Submit한 커맨드를 나누기 위함.. (명령어 / 옵션)
    protected virtual string[] _ParseCommand(string com)
    {
        if (splitTokens == null || splitTokens.Length == 0)
        {
            return null;
        }

        string[] strs;
        if (!string.IsNullOrEmpty(com))
            strs = com.Split(splitTokens, System.StringSplitOptions.RemoveEmptyEntries);
        else
            return null;

        return strs;
    }

    protected virtual void Start()
    {
        PrepareUI();
    }

    /// <summary>
    /// Each frame, copies the input value into the label, which OnClickSubmit reads. A newline in
    /// the value is treated as Enter: it calls Submit on the input, which fires the onSubmit
    /// delegates including OnClickSubmit, and then empties the input.
    /// </summary>
    protected virtual void Update()
    {
        if (!isUsable)
            return;

        if (!isSubmitting)
        {
            if (m_commandInput.value.StartsWith("\n"))
            {
                m_commandInput.value.TrimStart('\n');
            }
            if (m_commandInput.value.Contains("\n"))
            {
                Debug.ForceLogError("Auto Submit by enter");
                m_commandInput.Submit();
                m_commandInput.value = string.Empty;
            }
            m_commandLabel.text = m_commandInput.value;
        }
    }

    private void OnEnable()
    {
        OnEnableFuncs();
    }

    /// <summary>
    /// For the channel and guild tabs, replays the saved messages of the parent handler's selected
    /// tab through Parent_Total_Handler.ReceivedChatMsg. Rows whose sender equals the player's own
    /// nickname get the self colour; the rest get the normal colour. Afterwards the table is laid
    /// out again and, if allowed, the scroll view is reset.
    /// </summary>
    protected virtual void OnEnableFuncs()
    {
        if (Parent_Total_Handler != null)
        {
            switch (Parent_Total_Handler.SelectedTab)
            {
                case eChatTabType.E_TYPE_CHANNEL:
                    {
                        Color normal_color = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Chat_Normal_Font.ToString());
                        Color self_color = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Chat_Normal_Self_Font.ToString());

                        SavedChat[] save = new SavedChat[BaseManager<StringTable>.Instance.SavedChat.Count];
                        BaseManager<StringTable>.Instance.SavedChat.CopyTo(save, 0);

                        if (save != null)
                        {
                            for (int i = 0; i < save.Length; i++)
                            {
                                Color content_color = Color.white;

                                if (save[i].sender == BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME)
                                {
                                    content_color = self_color;
                                }
                                else
                                {
                                    content_color = normal_color;
                                }

                                Parent_Total_Handler.ReceivedChatMsg(eChatTabType.E_TYPE_CHANNEL, save[i].sender, save[i].content, content_color, true);
                            }
                        }
                    }
                    break;
                case eChatTabType.E_TYPE_GUILD:
                    {
                        Color normal_color = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Chat_Guild_Font.ToString());
                        Color self_color = BaseManager<GameSetting>.Instance.GetFontColor(eGameFontColor.Chat_Guild_Self_Font.ToString());

                        SavedChat[] save = new SavedChat[BaseManager<StringTable>.Instance.SavedGuildChat.Count];
                        BaseManager<StringTable>.Instance.SavedGuildChat.CopyTo(save, 0);

                        if (save != null)
                        {
                            for (int i = 0; i < save.Length; i++)
                            {
                                Color content_color = Color.white;

                                if (save[i].sender == BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME)
                                {
                                    content_color = self_color;
                                }
                                else
                                {
                                    content_color = normal_color;
                                }
                                Parent_Total_Handler.ReceivedChatMsg(eChatTabType.E_TYPE_GUILD, save[i].sender, save[i].content, content_color, true);
                            }
                        }
                    }
                    break;
            }
        }

        if (TableParent != null && TableParent.UI_TABLE != null)
        {
            TableParent.UI_TABLE.Reposition();
            TableParent.OnChangetPanelRect();
            if (m_scrollView != null && isRefreshScroll)
            {
                m_scrollView.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Order of checks: expire an old block, drop timestamps older than 10 seconds, then on
    /// non-empty text refuse while blocked, take the first line, filter it, check its length, drop
    /// a duplicate, and finally enforce the count limit before echoing and sending.
    /// </summary>
    public virtual void OnClickSubmit()
    {
        if (m_MsgBlockedTime != null)
        {
            // The block lifts only once unscaled time is past its start plus 20 seconds. Example:
            // blocked at t=30, this clears it on the first submit after t=50.
            if (m_MsgBlockedTime + MSG_BLOCK_SEND_LENGTH < Time.unscaledTime)
                m_MsgBlockedTime = null;
        }
        _FlushTimeList();

        // Flushing above runs even for empty text. The blocked check sits inside this branch, so
        // an empty submit shows nothing.
        if (m_commandLabel.text != string.Empty)
        {
            if (m_MsgBlockedTime != null)
            {
                return;
            }

            string[] parsedContent = _ParseCommand(m_commandLabel.text);
            if (parsedContent.Length == 0)
                return;
            string submitContent = parsedContent[0];

            // Filtering comes first, so the length limit applies to the filtered text.
            submitContent = BaseManager<StringFilteringManager>.Instance.FilteringSwearWordString(submitContent);

            if (!IsValidString(submitContent))
            {
                BaseManager<UIManager>.Instance.ShowVolatilePopup(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CHAT_CONTENT_TOO_LONG), null);
                return;
            }

            // A duplicate is dropped silently, and the input keeps its text.
            if (IsMsgDuplicate(submitContent))
            {
                return;
            }

            // The count is taken after the flush, so it covers only the last 10 seconds. Reaching
            // 5 starts the block and shows an announcement with '$' replaced by the block length.
            if (IsMsgNumLimit())
            {
                m_MsgBlockedTime = Time.unscaledTime;
                this.DisplayMsg(eChatGridMode.ANNOUNCE_GRID, null, StringUtils.Replace(HavanaString.GetCommonString(eHavanaStringKey.STRING_KEY_CHAT_BLOCKED_ANNOUNCEMENT), '$', MSG_BLOCK_SEND_LENGTH.ToString()), Color.red);
                return;
            }

            // The message is echoed locally in the self colour before SubmitMsgAction sends it.
            DisplayMsg(eChatGridMode.NORMAL_GRID, MakeSenderString(GetSenderText(), true), StringUtils.Append(SELF_COLOR_START, submitContent, COLOR_END), null);

            m_commandInput.value = string.Empty;
            SubmitMsgAction(submitContent);
            OnInputChanged();
        }
    }

    /// <summary>
    /// The base version only records the message for the rate limits; subclasses call it and then
    /// send the message over the network.
    /// </summary>
    protected virtual void SubmitMsgAction(string submitContent)
    {
        m_MsgSentTime.AddLast(new stSentMsg(submitContent, Time.unscaledTime));
    }

    /// <summary>
    /// Removes entries from the front while they are older than 10 seconds and stops at the first
    /// recent one. Example: entries at t=1, 4 and 12, checked at t=13: 1+10&lt;13 is removed, while
    /// 4+10=14 is not below 13, so the walk stops there.
    /// </summary>
    private void _FlushTimeList()
    {
        if (m_MsgSentTime.Count <= 0)
            return;

        float curTime = Time.unscaledTime;
        var curnode = m_MsgSentTime.First;
        int loopcnt = 0;

        Debug.ForceLogError("_FlushTimeList Start " + loopcnt);
        while (true)
        {
            loopcnt++;

            var nextnode = curnode.Next;
            float sentTime = curnode.Value.Time;

            if (sentTime + MSG_SEND_LIMIT_PERIOD < curTime)
            {
                m_MsgSentTime.Remove(curnode);
            }
            else
            {
                break;
            }

            curnode = nextnode;

            if (curnode == null)
                break;
        }
        Debug.ForceLogError("_FlushTimeList End " + loopcnt);
    }

    /// <summary>
    /// Compares only against the most recent sent message. Example: "hi" sent at t=10 makes a
    /// second "hi" at t=14 a duplicate (10+5&gt;14), while one at t=16 is allowed.
    /// </summary>
    private bool IsMsgDuplicate(string content)
    {
        if (m_MsgSentTime.Count <= 0)
            return false;

        float curTime = Time.unscaledTime;

        if (string.Equals(m_MsgSentTime.Last.Value.Msg, content))
        {
            if (m_MsgSentTime.Last.Value.Time + MSG_SEND_BLOCK_DUPLICATE_PERIOD > curTime)
                return true;
        }

        return false;
    }

    private bool IsMsgNumLimit()
    {
        if (m_MsgSentTime.Count >= MSG_SEND_LIMIT_NUMBER)
            return true;

        return false;
    }

    // 일단 다른이가 보낸 메세지만 온다고 가정
    public void OnReceiveNormalMsg(string sender, string content, Color color, bool bIncludeSelf)
    {
        // Net -> Slot -> Handle 쪽에서 하면서 이중으로 출력되지 않도록 자신의 메세지는 제외
        if (!bIncludeSelf)
        {
            if (sender.Equals(BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME))
            {
                return;
            }
        }
        DisplayMsg(eChatGridMode.NORMAL_GRID, MakeSenderString(sender, false), content, color);
    }

    public void OnReceiveAnnounceMsg(string content, Color? contentColor)
    {
        DisplayMsg(eChatGridMode.ANNOUNCE_GRID, null, content, contentColor);

    }

    /// <summary>
    /// The order matters: take a row, set its mode before Init so Init fills the right label, then
    /// reposition. Init moves the row to the end of the table, so the table holds the row before
    /// Reposition runs.
    /// </summary>
    public void DisplayMsg(eChatGridMode gridMode, string name, string content, Color? contentColor = null)
    {
        if (TableParent == null)
            return;

        ///< (1) Initialize 된 Grid를 가져온다..
        UI_Chat_Grid_Handler hdTmp = _GetPooledGrid();

        if (hdTmp == null)
            return;

        ///< (2) 가져온 Grid를 갱신하여 UIGrid가 그릴수 있게 한다..
        hdTmp.GridMode = gridMode;
        hdTmp.Init(name, content, contentColor);

        ///< (3) call reposition..
        if (TableParent.UI_TABLE != null)
        {
            TableParent.UI_TABLE.Reposition();
        }
        TableParent.OnChangetPanelRect();

        if (m_scrollView != null && isRefreshScroll)
        {
            m_scrollView.ResetPosition();
        }
    }


    /// <summary>
    /// Joins the pieces with single spaces into a reused buffer; for example ["a","b"] becomes "a
    /// b". A null array is ignored.
    /// </summary>
    public void DisplayMsg(eChatGridMode gridMode, string name, string[] content, Color? contentColor = null)
    {
        if (content == null)
            return;

        sBuilder.Remove(0, sBuilder.Length);
        for (int i = 0; i < content.Length; i++)
        {
            sBuilder.Append(content[i]);

            if (i != content.Length - 1)
                sBuilder.Append(' ');
        }

        DisplayMsg(gridMode, name, sBuilder.ToString(), contentColor);
    }

    ///< Pool들을 초기화한다..
    protected void _InitChatGridPool()
    {
        if (m_LL_DisabledChatGridPool == null)
            m_LL_DisabledChatGridPool = new LinkedList<UI_Chat_Grid_Handler>();

        // If no container was assigned, a child object named "DisabledGridPool" is created to hold
        // the idle rows.
        if (DisabledGridPool == null)
        {
            GameObject objTmp = new GameObject("DisabledGridPool");
            objTmp.transform.SetParent(this.transform, false);

            if (objTmp != null)
                DisabledGridPool = objTmp.transform;
        }


        if (DisabledGridPool == null)
        {
            return;
        }

        ///< CUR_GRID_POOL_NUM 현재 만들어졌을 pool 수랑 비교하여 만든다..
        int remainCnt = INIT_GRID_POOL_NUM - CUR_GRID_POOL_NUM;
        if (remainCnt > 0)
        {
            ///< remainCnt 만큼 만든다..
            for (int i = 0; i < remainCnt; ++i)
            {
                UI_Chat_Grid_Handler tmp = _MakeNewGrid();

                if (tmp != null)
                {
                    m_LL_DisabledChatGridPool.AddLast(tmp);

                    tmp.OffThisGrid();
                }
            }
        }
    }
    /// <summary>
    /// Destroys every row ever instantiated and resets both pools and the row count. This relies on
    /// listgridItem covering every row.
    /// </summary>
    private void OnDisable()
    {
        if (listgridItem != null)
        {
            for (int i = 0; i < listgridItem.Count; i++)
            {
                Destroy(listgridItem[i].SelfObject);
            }
        }

        m_LL_ActiveChatGridPool.Clear();
        m_LL_DisabledChatGridPool.Clear();
        CUR_GRID_POOL_NUM = 0;
        listgridItem.Clear();
    }
    ///< Pool들에서 사용안하던 것을 가져오는 함수.
    protected UI_Chat_Grid_Handler _GetPooledGrid()
    {
        if (m_LL_DisabledChatGridPool == null)
            m_LL_DisabledChatGridPool = new LinkedList<UI_Chat_Grid_Handler>();

        if (m_LL_ActiveChatGridPool == null)
            m_LL_ActiveChatGridPool = new LinkedList<UI_Chat_Grid_Handler>();

        ///< 만약 해제된 Grid Pool에 인스턴스가 있다면 그것을 가져온다..
        UI_Chat_Grid_Handler rtn = null;

        if (m_LL_DisabledChatGridPool.Count > 0)
        {
            rtn = m_LL_DisabledChatGridPool.First.Value;
            m_LL_DisabledChatGridPool.RemoveFirst();

            ///< 가져온 Grid Pool의 것을 활성화 Grid Pool에 넣는다..
            m_LL_ActiveChatGridPool.AddLast(rtn);

            return rtn;
        }

        ///< 해제된 Grid Pool에 인스턴스가 없다고 하면 인스턴스 수를 체크한다.. 
        if (CUR_GRID_POOL_NUM < MAX_GRID_POOL_NUM)
        {
            ///< 수가 부족하다면 인스턴스를 만든다..
            rtn = _MakeNewGrid();

            ///< 만들어진 grid를 활성화 Grid Pool에 넣는다..
            m_LL_ActiveChatGridPool.AddLast(rtn);
            return rtn;
        }

        ///< 수가 충분하다면 활성화된 Grid Pool의 인스턴스 중 하나를 가져온다..
        rtn = m_LL_ActiveChatGridPool.First.Value;
        m_LL_ActiveChatGridPool.RemoveFirst();

        ///< 그리고 바로 off를 해줘야한다..
        rtn.OffThisGrid();

        ///< 그리고 다시 활성화 Grid Pool의 가장 뒤로 이동..
        m_LL_ActiveChatGridPool.AddLast(rtn);
        return rtn;
    }

    ///< 실제 인스턴스를 만드는 api.
    protected UI_Chat_Grid_Handler _MakeNewGrid()
    {
        if (m_obj_original_line == null)
            return null;

        if (TableParent == null)
            return null;

        GameObject tmpObj = Instantiate<GameObject>(m_obj_original_line, m_obj_original_line.transform, true);

        if (tmpObj == null)
            return null;
        ///< 각자의 UNIQUE Handler
        tmpObj.SetActive(true);

        UI_Chat_Grid_Handler rtnInstance = tmpObj.GetComponent<UI_Chat_Grid_Handler>();
        rtnInstance.PARENT_HANDLER = this;

        CUR_GRID_POOL_NUM += 1;

        listgridItem.Add(rtnInstance);

        return rtnInstance;
    }

    ///< 인풋 필드에서 입력이 들어왔을 때 제어해야하는 것이 있는가..
    public void OnInputChanged()
    {
        if (m_inputPanel == null || m_inputScrollView == null)
            return;

        if ((m_commandLabel.worldCorners[2].x - m_commandLabel.worldCorners[1].x) / m_inputPanel.transform.lossyScale.x > m_inputPanel.baseClipRegion.z)
        {
            m_inputScrollView.contentPivot = UIWidget.Pivot.TopRight;
        }
        else
        {
            m_inputScrollView.contentPivot = UIWidget.Pivot.TopLeft;
        }
        m_inputScrollView.ResetPosition();
        if (m_commandCol == null)
            return;

        // InputLabel 크기에 따라 collider 패널도 바꾸어줌
        if ((m_commandLabel.localCorners[2].x - m_commandLabel.localCorners[1].x) > orgCol.cSize.x)
        {
            m_commandCol.center = new Vector3((m_commandLabel.localCorners[2].x + m_commandLabel.localCorners[1].x) / 2, orgCol.cCenter.y);
            m_commandCol.size = new Vector3((m_commandLabel.localCorners[2].x - m_commandLabel.localCorners[1].x), orgCol.cSize.y);
        }
        else
        {
            m_commandCol.center = orgCol.cCenter;
            m_commandCol.size = orgCol.cSize;
        }
    }
}
