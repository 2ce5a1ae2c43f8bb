/*
 * Labels one language choice button: SetLabel writes THAI or ENGLISH into the label from the
 * button's eLanguageSetting, and does nothing when no label is assigned.
 */
using UnityEngine;

//Language Setting
public class UI_Option_LanguageSetting_Button : CacheObject 
{
    [SerializeField]
    public eHavanaLanguageSetting eLanguageSetting;   
    [SerializeField]
    UILabel m_Label;            //TEXT
    
    //=========================================================================

    /// <summary>
    /// Text 표시  
    /// </summary>
    public void SetLabel()
    {        
        if(m_Label != null) 
        {
            // Every value other than Thai falls through to ENGLISH.
            if(eHavanaLanguageSetting.E_LANGUAGE_THAI == eLanguageSetting)
            {
                m_Label.text = "THAI";
            }
            else
            {
                m_Label.text = "ENGLISH";             
            }        
        }        
    }
}
