/*
 * Runs a network room panel where the local player waits for a combat match. Assigning
 * STAGE_TEMPLATE fills the user slots. OnClickStart may first upload the player's camp, then
 * starts _NetworkGameStart, which asks for a combat match and waits until the combat server is
 * connected and the room info is applied. That sets m_nOperation to 0, and Update then counts
 * m_fRestTime down and refreshes the slots. OnClickCancel stops that coroutine, disconnects, and
 * restores the idle buttons once the connection is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UI_NetworkRoom_EventHandler : MonoBehaviour
{
    [SerializeField]
    UI_NetworkRoom_User_EventHandler[]    m_arrNetworkUser    = null;
    [SerializeField]
    UILabel                               m_timeLabel         = null;
    [SerializeField]
    UIButton              m_ExitButton                        = null;
    [SerializeField]
    GameObject                              m_LoadingObject     = null;

    [SerializeField]
    GameObject                              m_StartObject       = null;
    [SerializeField]
    GameObject                              m_CancelObject      = null;

    StageBaseTemplateData   m_StageTemplate = null;
    /// <summary>
    /// Handle to the running _NetworkGameStart coroutine, kept so _CancelCheck can stop it before
    /// it reaches the countdown; null when none is running.
    /// </summary>
    Coroutine               m_NetworkGameStartRoutine = null;
    /// <summary>
    /// The setter rebuilds every slot with the new template, and OnClickStart later reads
    /// CAMP_INDEX from it, so assign it before the player can press start.
    /// </summary>
    public StageBaseTemplateData STAGE_TEMPLATE
    {
        get
        {
            return m_StageTemplate;
        }
        set
        {
            m_StageTemplate = value;
            _InitUser();
        }
     }

    /// <summary>
    /// Slot 0 gets the local login ID when the self data exists; every other slot is cleared with
    /// an empty ID.
    /// </summary>
    private void _InitUser()
    {
        UserManagerData selfManagerData = BaseManager<UserManager>.Instance.GetSelf();
        if (selfManagerData != null)
        {
            m_arrNetworkUser[0].SetUser(selfManagerData.LOGIN_ID, STAGE_TEMPLATE);
        }

        for (int i = 1; i < m_arrNetworkUser.Length; i++)
        {
            m_arrNetworkUser[i].SetUser(string.Empty, STAGE_TEMPLATE);
        }
    }

    /// <summary>
    /// Starts in the idle look: no cancel button, no loading indicator, no timer text.
    /// </summary>
    void Awake()
    {
        m_CancelObject.SetActive(false);
        m_LoadingObject.SetActive(false);
        m_timeLabel.enabled = false;
    }

    public void OnClickExit()
    {
        NGUITools.Destroy(this.gameObject);
    }

    public void OnClickCancel()
    {
        // Disabling the cancel button until _CancelCheck finishes keeps repeated clicks from
        // starting overlapping cancel coroutines.
        UIButton cancelButton = m_CancelObject.GetComponent<UIButton>();
        if (cancelButton != null)
        {
            cancelButton.isEnabled = false;
        }
        StartCoroutine(_CancelCheck());
    }

    IEnumerator _CancelCheck()
    {
        if (m_NetworkGameStartRoutine != null)
        {
            // Stopping the start routine first keeps it from later setting m_nOperation to 0 and
            // restarting the countdown after the cancel.
            StopCoroutine(m_NetworkGameStartRoutine);
            m_NetworkGameStartRoutine = null;
        }
        if (BaseManager<NetworkManager>.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_COMBAT_SERVER))
        {
            uLink.Network.Disconnect();
        }

        // Polls once per frame until the disconnect has taken effect, and only then restores the
        // idle UI.
        while (BaseManager<NetworkManager>.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_COMBAT_SERVER))
        {
            yield return new WaitForEndOfFrame();
        }

        m_StartObject.SetActive(true);
        UIButton cancelButton = m_CancelObject.GetComponent<UIButton>();
        if (cancelButton != null)
        {
            cancelButton.isEnabled = true;
        }
        m_CancelObject.SetActive(false);
        m_LoadingObject.SetActive(false);
        m_timeLabel.enabled = false;
        m_ExitButton.isEnabled = true;
        // Puts the timer and state back to their initial values (5 seconds, -1), so Update stops
        // ticking until the next match.
        m_fRestTime = 5;

        m_nOperation = -1;
    }

    /// <summary>
    /// Seconds left in the countdown shown in m_timeLabel; Update subtracts Time.smoothDeltaTime
    /// each frame and clamps the value at 0.
    /// </summary>
    float       m_fRestTime = 5.0f;
    /// <summary>
    /// Room state read by Update: -1 idle, 0 counting down, 2 countdown over or spawn received, 3
    /// finished; Update does nothing in states -1 and 3.
    /// </summary>
    int         m_nOperation = -1;

    public void OnClickStart()
    {
        m_ExitButton.isEnabled = false;
        m_StartObject.SetActive(false);
        m_CancelObject.SetActive(true);
        m_LoadingObject.SetActive(true);

        CampDataInfo campDataInfo = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(STAGE_TEMPLATE.CAMP_INDEX, true);
        if (campDataInfo == null)
        {
            return;
        }

        // A camp with MODIFIER set is uploaded first, and the match request starts only from the
        // OnRecvCampNetwork reply; an unmodified camp starts it at once.
        if (campDataInfo.MODIFIER)
        {
            BaseManager<NetworkManager>.Instance.SendCampData(campDataInfo, false, this, "OnRecvCampNetwork");
        }
        else
        {
            m_NetworkGameStartRoutine = StartCoroutine(_NetworkGameStart());
        }
        
    }

    /// <summary>
    /// Reply callback named in SendCampData; its body is ignored and the match request begins.
    /// </summary>
    void OnRecvCampNetwork(object recvBody)
    {
        m_NetworkGameStartRoutine = StartCoroutine(_NetworkGameStart());        
    }

    IEnumerator _NetworkGameStart()
    {
        if (STAGE_TEMPLATE != null)
        {
            // After the find request, two waits run in order, both polled once per frame: the
            // combat server connection, then the room info flag.
            BaseManager<NetworkManager>.Instance.Send_Find_Combat(STAGE_TEMPLATE);

            while (BaseManager<NetworkManager>.Instance.IsConnected(eNetworkConnectType.E_NETWORK_CONNECT_COMBAT_SERVER) == false)
            {
                yield return new WaitForEndOfFrame();
            }

            while (BaseManager<UserManager>.Instance.m_bRoomInfoApply == false)
            {
                yield return new WaitForEndOfFrame();
            }

            // State 0 starts Update's countdown, and the cancel button is disabled from here on.
            m_nOperation = 0;
		
		    UIButton cancelButton = m_CancelObject.GetComponent<UIButton>();
		    if(cancelButton!= null)
		    {
			    cancelButton.isEnabled = false;
		    }
            m_timeLabel.enabled = true;
        }
    }

    /// <summary>
    /// Ignores a failed last packet; otherwise it resets the state to 0, but not the remaining
    /// time.
    /// </summary>
    private void OnReceivedNetworkStage(object recvBody)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess == false)
            return;

        m_nOperation = 0;
    }

    /// <summary>
    /// The self goes to slot 0, and non-null other users go into consecutive slots from 1. A null
    /// entry is skipped without using up a slot. Slots past the list keep whatever user they showed
    /// before.
    /// </summary>
    public void RefreshUser()
    {
        UserManagerData selfManagerData = BaseManager<UserManager>.Instance.GetSelf();
        if (selfManagerData != null)
        {
            m_arrNetworkUser[0].SetUser(selfManagerData.LOGIN_ID, STAGE_TEMPLATE);
        }

        int nSlotIndex = 1;

        List<UserManagerData> otherUserList = BaseManager<UserManager>.Instance.GetOtherUserList();
        for(int i = 0 ; i < otherUserList.Count ; i++)
        {
            UserManagerData userManagerData = otherUserList[i];
            if (userManagerData == null)
            {
                continue;
            }
            m_arrNetworkUser[nSlotIndex].SetUser(userManagerData.LOGIN_ID, STAGE_TEMPLATE);
            nSlotIndex++;
        }

    }


    /// <summary>
    /// F1 shows one decimal, e.g. 3.46 is shown as "3.5".
    /// </summary>
    public void RefreshTime()
    {
        if(m_timeLabel.enabled)
            m_timeLabel.text = m_fRestTime.ToString("F1");
    }

    /// <summary>
    /// In states 0 and 2 each frame ticks the timer and refreshes the label and slots. In state 0
    /// with the time at 0 the state becomes 2, and the next frame moves it to 3, which stops the
    /// updates. At about 60 fps a 5-second countdown takes roughly 300 frames.
    /// </summary>
    void Update()
    {
        if (m_nOperation == 3  || m_nOperation == -1)
        {
            return;
        }

        m_fRestTime -= Time.smoothDeltaTime;
        
        if(m_fRestTime < 0)
        {
            m_fRestTime = 0;
        }

        RefreshTime();
        RefreshUser();

        if (m_fRestTime <= 0.0f && m_nOperation == 0)
        {
            m_nOperation = 2;
        }
        else if (m_nOperation == 2)
        {
            m_nOperation = 3;
        }
    }

    /// <summary>
    /// A spawn notice moves straight to state 2, so the next Update ends the room at 3 whatever
    /// time is left.
    /// </summary>
    private void OnReceivedSpawn(object recvData)
    {
        m_nOperation = 2;
    }

    /// <summary>
    /// On a successful packet this moves into the stage state with the stage template chosen in the
    /// user's data set; the scene name is changed before the state change, and a null template does
    /// nothing.
    /// </summary>
    private void OnReceivedStage(object recvData)
    {
        if (BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_bLastPacketSuccess == false)
        {
            return;   
        }

        StageBaseTemplateData templateData = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.m_StageSelectTemplateData;
        if (templateData != null)
        {
            BaseManager<StateManager>.Instance.SceneNameChange( eStateType.E_STATE_TYPE_STAGE, templateData);        
            BaseManager<StateManager>.Instance.ChangeState(eStateType.E_STATE_TYPE_STAGE, templateData);
        }
    }
}
