/*
 * Drives a nickname entry popup. Commit opens an OK/Cancel box that calls MakeNickName or
 * NickNameClear by name. MakeNickName checks the text on the client and either sends a
 * create-account request or closes. On the reply, error results clear the input, while success
 * logs in or connects to the game server. Both of those paths call back ShutDownProcess, which
 * runs EndCB and destroys the popup.
 */
using UnityEngine;
public class UI_NickName_EventHandler : MonoBehaviour
{
    [SerializeField]
    private UILabel m_NickNameLabel;
    [SerializeField]
    private UIInput m_NickNameInput;

    public delegate void FinishCB();
    /// <summary>
    /// Run by ShutDownProcess when the nickname flow finishes; OnClickXButton clears it so closing
    /// with the X never fires it.
    /// </summary>
    public FinishCB EndCB;
    
    /// <summary>
    /// Falls back to the first child label and input when none were assigned in the inspector.
    /// </summary>
    public void Awake()
    {
        if (m_NickNameLabel == null)
        {
            m_NickNameLabel = GetComponentInChildren<UILabel>();
        }
        if (m_NickNameInput == null)
        {
            m_NickNameInput = GetComponentInChildren<UIInput>();
        }
    }

    public void OnClickCommit()
    {
        if (m_NickNameLabel == null)
            return;

        // The last two names are methods called back: OK runs MakeNickName and Cancel runs
        // NickNameClear.
        BaseManager<UIManager>.Instance.ShowMessageBox_OKCancel(HavanaString.GetCommonString(eHavanaStringKey.STRING_NICKNAME_CANNOT_CHANGE_TITLE),
            HavanaString.GetCommonString(eHavanaStringKey.STRING_NICKNAME_CANNOT_CHANGE_TOOLTIP),
            this, "MakeNickName", "NickNameClear", false);
    }
    public void MakeNickName()
    {
        Debug.ForceLogError("[[UI_NickName_EventHandler ]] MakeNickName");
        if (m_NickNameLabel == null)
            return;

        // The nickname is taken from the label's text, not from the input's value.
        string nickName = m_NickNameLabel.text;
        Debug.ForceLogError("[[UI_NickName_EventHandler ]] MakeNickName " + nickName);
        if (_check_Validation_String(nickName)) //클라에서 기본적 유효성검사해주고.
            SetNickNameData(nickName);
        else //서버보내지도 않고 튀겨냄.
            PopupRetryUI();
    }
    public void NickNameClear()
    {
        if (m_NickNameLabel == null)
            return;

        m_NickNameLabel.text = string.Empty;
        Debug.ForceLogError("[[UI_NickName_EventHandler ]] NickNameClear ");
    }

    public void OnClickXButton()
    {
        EndCB = null;

        GameObject.Destroy(this.gameObject);
    
    }

    private void ResetInputField()
    {
        m_NickNameInput.value = string.Empty;
        m_NickNameLabel.text = string.Empty;
    }

    private void PopupRetryUI()
    {
        BaseManager<PacketResultDataManager>.Instance.ShowPopup(ePacketResult.PACKET_RESULT_INVALID_NICKNAME);
    }

    private void SetNickNameData(string inputStr)
    {
        bool isVirtual = BaseManager<NetworkManager>.Instance.NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_VIRTUAL;
        PublisherManager publisherManager = BaseManager<PublisherManager>.Instance;
        
        // Create-account is sent when the publisher has no nickname yet, or always in virtual
        // network mode; an existing nickname outside virtual mode skips the server and closes at
        // once.
        if (string.IsNullOrEmpty(publisherManager.GetNickName()) || isVirtual)
        {
            Debug.ForceLogError("[UI_NickName_EventHandler] SendCreateAccount : " + inputStr);
            BaseManager<NetworkManager>.Instance.SendCreateAccount(publisherManager.GetPlayerID(), publisherManager.GetAccessToken(), inputStr, this, "_OnReceivedCreateAccount");
        }
        else
        {
            ShutDownProcess();
        }
    }

    public void ShutDownProcess()
    {
        // EndCB runs before the popup is destroyed, so the caller is told first.
        if (EndCB != null ) EndCB();

        GameObject.Destroy(this.gameObject);
    }
    public void ShutDownProcess(eNetworkConnectType connectRequestType)
    {
        if (BaseManager<NetworkManager>.Instance.CurrentConnectType != connectRequestType)
        {
            
        }
    }

    void _OnReceivedCreateAccount(object body)
    {
        Debug.ForceLogError("[UI_NickName_EventHandler] _OnReceivedCreateAccount packet = " + BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult.ToString("F"));
        // Both error groups only clear the fields so the player can try again; any other result
        // counts as success.
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_EXIST_NICKNAME ||
            BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_UNKNOWN_LOGIN_ID)
        {
            ResetInputField();
        }
        else if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_INVALID_NICKNAME ||
            BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult == ePacketResult.PACKET_RESULT_INVALID_PACKET)
        {
            ResetInputField();
        }
        else
        {
            PublisherManager publisherManager = BaseManager<PublisherManager>.Instance;
            // Virtual mode logs in directly with the publisher's credentials, while other modes
            // connect to the game server; both name ShutDownProcess as the callback that closes
            // the popup.
            if (BaseManager<NetworkManager>.Instance.NETWORK_MODE == eNetworkMode.E_NETWORK_MODE_VIRTUAL)
            {
                BaseManager<NetworkManager>.Instance.SendLoginGame(publisherManager.GetPlayerID(), publisherManager.GetNickName(), publisherManager.GetDatabaseIndex(), publisherManager.GetDataBaseReload(), this, "ShutDownProcess");
            }
            else
            {
                BaseManager<NetworkManager>.Instance.Connect(eNetworkConnectType.E_NETWORK_CONNECT_GAME_SERVER, this, "ShutDownProcess");
            }
        }
    }

    bool isValidNickName(string inputStr)
    {
        if (string.IsNullOrEmpty(inputStr))
        {
            return false;
        }
        return true;
    }


    // 입력 Text 검사 
    public void OnNicknameInput()
    {
        if (m_NickNameInput == null)
        {
            return;
        }

        // A null result leaves the input alone; any other result is written back to it.
        string modifyStr = BaseManager<StringFilteringManager>.Instance.DynamicNicknameInputModify(m_NickNameInput.value);
        if (modifyStr != null )
        {
            //리셋할껀지
            
            if (string.IsNullOrEmpty(modifyStr))
            {
                PopupRetryUI();
                ResetInputField();
            }
            m_NickNameInput.value = modifyStr;
        }
    }

    private bool _check_Validation_String(string _text)
    {
        // The client-side nickname rule is kept entirely in StringFilteringManager; MakeNickName
        // sends nothing to the server when it fails.
        return BaseManager<StringFilteringManager>.Instance.Check_Validation_NicknameString(_text);
    }
    private bool _check_Validation_making_char(char _c)
    {
        return BaseManager<StringFilteringManager>.Instance.Check_Validation_making_char(_c);
    }
    private bool _check_Validation_wrote_char(char _c)
    {
        return BaseManager<StringFilteringManager>.Instance.Check_Validation_wrote_char(_c);
    }
}
