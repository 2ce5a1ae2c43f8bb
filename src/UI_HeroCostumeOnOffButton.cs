/*
 * Shows whether the parent's character displays one costume view type, and lets the player switch
 * it. Refresh copies that state from the parent's character data into the toggle and the on/off
 * objects. A click with a new value sends a change request. A successful reply makes the parent
 * change each item subtype listed for this view type, then refreshes.
 */
using UnityEngine;

public class UI_HeroCostumeOnOffButton : CacheObject
{
    [SerializeField]
    private eMainCharacterCostumeViewType m_eViewType;
    [SerializeField]
    private UIToggle m_ToggleButton = null;
    [SerializeField]
    private GameObject m_OnObject = null;
    [SerializeField]
    private GameObject m_OffObject = null;

    /// <summary>
    /// Last state shown or requested; a click whose toggle value equals it sends nothing.
    /// </summary>
    private bool m_bView = false;
    public UI_Hero_CostumeOnOff_EventHandler PARENT { get; set; }

    void OnEnable()
    {
        Refresh();
    }

    void Refresh()
    {
        if (m_ToggleButton == null)
        {
            m_ToggleButton = SelfObject.GetComponent<UIToggle>();
        }

        if (m_ToggleButton == null || PARENT == null)
            return;

        if (PARENT.CHARACTER_INSTANCE_DATA == null)
            return;

        m_bView = PARENT.CHARACTER_INSTANCE_DATA.IsCostumeView(m_eViewType);
        m_ToggleButton.value = m_bView;

        if (m_OnObject != null)
            m_OnObject.SetActive(m_bView);

        if (m_OffObject != null)
            m_OffObject.SetActive(!m_bView);
    }

    public void OnClickOnOffButton()
    {
        if (UIToggle.current.value == m_bView)
            return;

        // Set before the reply arrives, so after a failed reply it keeps the requested value until
        // the next Refresh.
        m_bView = UIToggle.current.value;
        BaseManager<NetworkManager>.Instance.SendCostuimeViewChange(this.PARENT.CHARACTER_INSTANCE_DATA, m_eViewType.ToString("F"),
            m_bView,
            this, "OnReciveChangeView"
        );
    }

    /// <summary>
    /// Its name is passed as a string in OnClickOnOffButton, so the two must match.
    /// </summary>
    private void OnReciveChangeView(object body)
    {
        var node = body as SimpleJSON.JSONObject;
        if (node == null)
            return;

        // Success is judged from the user's last packet result rather than from the body's
        // contents.
        var result = BaseManager<UserManager>.Instance.GetSelf().DATA_SET.LastPacketResult;
        if (result != ePacketResult.PACKET_RESULT_SUCCESSED) 
        {
            return;
        }

        var data = BaseManager<GameSetting>.Instance.GetMainCostumeViewInfo(m_eViewType);
        if(data == null)
            return;

        for (int i = 0; i < data.Value.itemSubTypeList.Count; i++)
        {
            PARENT.ChangeCostumeOnOff((eItemSubTypeData)data.Value.itemSubTypeList[i]);
        }

        Refresh();
    }
}
