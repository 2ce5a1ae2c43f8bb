/*
 * Shows one lobby scene choice in a scroll list and forwards clicks to the options handler.
 * SetName must run after ButtonIndex is set. It looks up the lobby info for that index, fills both
 * labels with the localized button name, and keeps the scene name. OnClickButton later passes that
 * scene name to OptionHandler.
 */
using UnityEngine;

public class UI_Option_LobbyChange_Button_EventHandler : BaseScrollItem
{

    //=========================================================================
    [SerializeField]
    protected UILabel m_ButtonNameLabel;
    [SerializeField]
    protected UILabel m_ButtonDisableNameLabel;
    [SerializeField]
    protected UIToggle m_Toggle;
    protected UI_Option_EventHandler m_OptionHandler = null;
    protected string strButtonName = string.Empty;
    protected string strSceneName = string.Empty;

    //=========================================================================
    public int ButtonIndex { get; set; }

    public void SetName()
    {
        // Index 0 gets no lookup, so the labels and scene name keep their current values.
        if (ButtonIndex == 0)
        {
            return;
        }

        stLobbySceneInfo? LobbyInfo = BaseManager<GameSetting>.Instance.GetLobbySceneInfo(ButtonIndex);
        if (LobbyInfo == null)
        {
            return;
        }

        strButtonName = BaseManager<StringTable>.Instance.GetString(LobbyInfo.Value.SECNE_BUTTON_NAME);
        strSceneName = LobbyInfo.Value.SCENE_NAME;

        if (m_ButtonNameLabel != null)
        {
            m_ButtonNameLabel.text = strButtonName;
        }
        if (m_ButtonDisableNameLabel != null)
        {
            m_ButtonDisableNameLabel.text = strButtonName;
        }
    }

    public UI_Option_EventHandler OptionHandler
    {
        get
        {
            return m_OptionHandler;
        }
        set
        {
            m_OptionHandler = value;
        }
    }

    public void OnClickButton()
    {
        if (m_OptionHandler == null)
        {
            return;
        }

        // Passes an empty string if SetName never found lobby info, and does nothing until
        // OptionHandler has been assigned.
        m_OptionHandler.Onclick_LobbySceneChange(strSceneName);
    }

    public void SetToggle()
	{
        if (m_Toggle != null)
        {
			m_Toggle.Set(true, true);
        }
    }
}
