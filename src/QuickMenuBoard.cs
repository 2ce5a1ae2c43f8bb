/*
 * Shows a character's quick menu: the main character's icon and name, plus one slot per configured
 * sub icon filled from the local user's corps member list. Button presses are forwarded to a
 * callback target by message. Data arrives through SetData: the main character triggers _Refresh,
 * while the flip flag and callback target are only stored, so the flip must be set before the main
 * character for the layout to use it. Sub slot clicks look the member up again and send its tree
 * index.
 */
using UnityEngine;

public class QuickMenuBoard : BaseBoard
{
    //============================================================================
    //Data
    //============================================================================
    private CharacterInstanceData m_instanceData = null;
    /// <summary>
    /// When true the board is turned 180 degrees about Y; read only during _Refresh.
    /// </summary>
    private bool m_bFlip = false;

    /// <summary>
    /// Receiver of all click messages; each click handler returns without doing anything while it
    /// is null.
    /// </summary>
    private MonoBehaviour m_CallBackTarget = null;

    //============================================================================
    //Control
    //============================================================================
    [SerializeField] private UISprite   m_MainIconSprite = null;
    [SerializeField] private UIButton   m_MainIconButton = null;
    [SerializeField] private UILabel    m_MainNameLabel = null;

    /// <summary>
    /// The three sub arrays are indexed together by slot, and the loop length comes from
    /// m_arrSubIconSprite.
    /// </summary>
    [SerializeField] private UISprite[] m_arrSubIconSprite = null;
    [SerializeField] private UIButton[] m_arrSubIconButton = null;
    [SerializeField] private UILabel [] m_arrSubNameLabel = null;

    [SerializeField] private UILabel m_subLobbyLabel = null;

    //============================================================================
    //Loop Function
    //============================================================================

    //이름과 함꼐 실제 프리팹 타입 (Unique Number)
    public override eBoardType GetBoardType() { return eBoardType.E_BOARD_TYPE_QUICK_MENU; }
    //보드 초기화
    public override void Init()
    {
        base.Init();
    }
    //데이터 지정 처리
    public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = new stGetCustomData())
    {
        base.SetData(boardDataType, stSetData);

        switch(boardDataType)
        {
            case eBoardDataType.E_BOARD_DATA_SET_MAIN_CHARACTER:
                {
                    // An object that is not a CharacterInstanceData gives null here, and _Refresh
                    // then changes nothing.
                    m_instanceData = stSetData.Temp_Object1 as CharacterInstanceData;
                    _Refresh();
                }
                break;

            case eBoardDataType.E_BOARD_DATA_SET_QUICK_MENU_FLIP:
                {
                    // Stored only; it takes effect at the next main-character set.
                    m_bFlip = stSetData.Temp_Bool1;
                }
                break;

            case eBoardDataType.E_BOARD_DATA_SET_QUICK_MENU_CALLBACK_TARGET:
                {
                    m_CallBackTarget = stSetData.Temp_Object1 as MonoBehaviour;
                }
                break;
        }
    }

    private void _Refresh()
    {
        if(m_instanceData == null)
        {
            return;
        }

        // The 180-degree turn about Y mirrors the whole board, and the 0 branch resets a board
        // that was flipped before.
        if(m_bFlip == true)
        {
            Quaternion rot;
            rot = new Quaternion();
            rot.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

            SelfTransform.localRotation = rot;
        }
        else
        {
            Quaternion rot;
            rot = new Quaternion();
            rot.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

            SelfTransform.localRotation = rot;
        }

        {
            string strIconSpriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_instanceData.CharacterTemplate, eCharacterInfoDataType.ICON);
            string strCharacterName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_instanceData.CharacterTemplate, eCharacterInfoDataType.NAME);

            if (m_MainIconSprite != null)
            {
                m_MainIconSprite.spriteName = strIconSpriteName;
            }

            if (m_MainIconButton != null)
            {
                // All four button states use the icon, so the button shows the same sprite in
                // every state.
                m_MainIconButton.normalSprite    = strIconSpriteName;
                m_MainIconButton.hoverSprite     = strIconSpriteName;
                m_MainIconButton.pressedSprite   = strIconSpriteName;
                m_MainIconButton.disabledSprite  = strIconSpriteName;
            }

            if (m_MainNameLabel != null)
            {
                m_MainNameLabel.text = BaseManager<StringTable>.Instance.GetString (strCharacterName);

                // Labels get the same 180-degree turn inside the turned board, so the two turns
                // cancel and text is not mirrored; alignment is Left while flipped and Right
                // otherwise.
                if(m_bFlip == true)
                {
                    m_MainNameLabel.alignment = NGUIText.Alignment.Left;
                    m_subLobbyLabel.alignment = NGUIText.Alignment.Left;

                    Quaternion rot;
                    rot = new Quaternion();
                    rot.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

                    m_MainNameLabel.transform.localRotation  = rot;
                    m_subLobbyLabel.transform.localRotation  = rot;
                }
                else
                {
                    m_MainNameLabel.alignment = NGUIText.Alignment.Right;
                    m_subLobbyLabel.alignment = NGUIText.Alignment.Right;

                    Quaternion rot;
                    rot = new Quaternion();
                    rot.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

                    m_MainNameLabel.transform.localRotation  = rot;
                    m_subLobbyLabel.transform.localRotation  = rot;
                }
            }
        }

        {
            // A missing tree node ends the refresh here, leaving the sub slots as they were last
            // set.
            CharTreeNode treeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(m_instanceData.TreeIndex);
            if(treeNode == null)
            {
                return;
            }

            CorpsMemberData corpsMember = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCorpsMemeberData(m_instanceData.UUID);

            if (m_arrSubIconSprite != null && m_arrSubNameLabel != null)
            {
                for (int nIndex = 0; nIndex < m_arrSubIconSprite.Length; ++nIndex)
                {
                    // An empty ID is used when the character has no corps data, and any slot
                    // without a matching character shows the lock sprite with the LOCK string key.
                    string memberID = string.Empty;

                    if (corpsMember != null)
                    {
                        memberID = corpsMember.GetCorpsMember(nIndex);
                    }

                    string strIconSpriteName = string.Empty;
                    string strCharacterName  = string.Empty;

                    CharacterInstanceData subMemberData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(memberID);
                    if(subMemberData == null)
                    {
                        strIconSpriteName = "Gui_Ingame_Skill_UnLock_1";
                        strCharacterName  = "LOCK";
                    }
                    else
                    {
                        strIconSpriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(subMemberData.CharacterTemplate, eCharacterInfoDataType.ICON);
                        strCharacterName  = BaseManager<CharacterManager>.Instance.GetCharacterInfo(subMemberData.CharacterTemplate, eCharacterInfoDataType.NAME);
                    }

                    if (m_arrSubIconSprite[nIndex] != null)
                    {
                        m_arrSubIconSprite[nIndex].spriteName = strIconSpriteName;
                    }

                    if(m_arrSubIconButton[nIndex] != null)
                    {
                        m_arrSubIconButton[nIndex].normalSprite   = strIconSpriteName;
                        m_arrSubIconButton[nIndex].hoverSprite    = strIconSpriteName;
                        m_arrSubIconButton[nIndex].pressedSprite  = strIconSpriteName;
                        m_arrSubIconButton[nIndex].disabledSprite = strIconSpriteName;
                    }

                    if (m_arrSubNameLabel[nIndex] != null)
                    {
                        // Both character names and LOCK are passed to the string table as keys.
                        m_arrSubNameLabel[nIndex].text = BaseManager<StringTable>.Instance.GetString(strCharacterName);

                        if(m_bFlip == true)
                        {
                            m_arrSubNameLabel[nIndex].alignment = NGUIText.Alignment.Left;

                            Quaternion rot;
                            rot = new Quaternion();
                            rot.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

                            m_arrSubNameLabel[nIndex].transform.localRotation = rot;
                        }
                        else
                        {
                            m_arrSubNameLabel[nIndex].alignment = NGUIText.Alignment.Right;

                            Quaternion rot;
                            rot = new Quaternion();
                            rot.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

                            m_arrSubNameLabel[nIndex].transform.localRotation = rot;
                        }
                    }
                }
            }
        }
    }

    public void OnClickClose()
    {
    }

    /// <summary>
    /// Sends without DontRequireReceiver, unlike the other messages, so Unity reports an error if
    /// the target has no Sub_Lobby method.
    /// </summary>
    public void OnClickSubLobby()
    {
        if (m_CallBackTarget == null)
        {
            return;
        }

        m_CallBackTarget.SendMessage("Sub_Lobby");
    }

    public void OnClickMain()
    {
        if(m_CallBackTarget == null)
        {
            return;
        }

        m_CallBackTarget.SendMessage("Sub_Lobby_MainSelect", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Sub buttons 1 to 4 map to slots 0 to 3; _SelectSubCharacter checks the callback target
    /// again.
    /// </summary>
    public void OnClickSub1()
    {
        if (m_CallBackTarget == null)
        {
            return;
        }

        _SelectSubCharacter(0);
    }

    public void OnClickSub2()
    {
        if (m_CallBackTarget == null)
        {
            return;
        }

        _SelectSubCharacter(1);
    }

    public void OnClickSub3()
    {
        if (m_CallBackTarget == null)
        {
            return;
        }

        _SelectSubCharacter(2);
    }

    public void OnClickSub4()
    {
        if (m_CallBackTarget == null)
        {
            return;
        }

        _SelectSubCharacter(3);
    }  

    /// <summary>
    /// Resolves the slot's member the same way _Refresh does and stops on a missing tree node,
    /// missing corps data, empty member ID or unknown character, so an empty or locked slot sends
    /// nothing. The target receives the member's tree index, not its ID.
    /// </summary>
    private void _SelectSubCharacter(int nIndex)
    {
        if (m_CallBackTarget == null)
        {
            return;
        }

        CharTreeNode treeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(m_instanceData.TreeIndex);
        if (treeNode == null)
        {
            return;
        }

        CorpsMemberData corpsMember = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCorpsMemeberData(m_instanceData.UUID);
        if(corpsMember == null)
        {
            return;
        }

        string memberID = corpsMember.GetCorpsMember(nIndex);
        if (string.IsNullOrEmpty(memberID) == true)
        {
            return;
        }
        
        CharacterInstanceData memberData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(memberID);
        if (memberData != null)
        {
            m_CallBackTarget.SendMessage("Sub_Lobby_SubSelect", memberData.TreeIndex, SendMessageOptions.DontRequireReceiver);
        }
    }
}
