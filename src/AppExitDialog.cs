/*
 * Exit-confirmation dialog: Awake stores the instance in the static APP_EXIT_DIALOG and fills the
 * title and tooltip from the string table. OK asks StateManager to quit; Cancel destroys the
 * dialog and clears the static reference.
 */
using UnityEngine;

public class AppExitDialog : CacheObject 
{
    public static AppExitDialog APP_EXIT_DIALOG = null;
   
    [SerializeField]
    private UILabel m_Title = null;
    [SerializeField]
    private UILabel m_ToolTip = null;

    void Awake()
    {
        APP_EXIT_DIALOG = this;

        if (m_Title != null) 
            m_Title.text = BaseManager<StringTable>.Instance.GetString("STRING_GAME_CLOSE_TITLE");

        if (m_ToolTip != null) 
            m_ToolTip.text = BaseManager<StringTable>.Instance.GetString("STRING_GAME_CLOSE_TOOLTIP");
    }

    public void OnClickOK()
    {
        BaseManager<StateManager>.Instance.AppicationQuit();
    }
    
    public void OnClickCancel()
    {
        Destroy(SelfObject);
        APP_EXIT_DIALOG = null;
    }
}
