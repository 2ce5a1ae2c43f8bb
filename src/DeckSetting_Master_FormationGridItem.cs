/*
 * Formation slot view. It owns one master grid item, shows that item when a character is set and
 * the default object when empty, and passes icon clicks with its position to the callback set by
 * its owner.
 */
using UnityEngine;

public class DeckSetting_Master_FormationGridItem : CacheObject
{
    /// <summary>
    /// The receiver learns which position was clicked and which grid item holds the character.
    /// </summary>
    public delegate void CallBackFunction(DeckSetting_Formation_EventHandler.eFormationPosType ePosType, DeckSetting_MasterGridItem_EventHandler gridItem);

    [SerializeField] private GameObject                         m_DefaultObject;
    [SerializeField] private DeckSetting_MasterGridItem_EventHandler  m_MasterGridItem;
    [SerializeField] private DeckSetting_Formation_EventHandler.eFormationPosType             m_ePosType;

    private CallBackFunction    m_CallBack;


    private CharacterInstanceData               m_characterInstaceData      = null;

    public CharacterInstanceData CHARACTER_INSTACE_DATA
    {
        get { return m_characterInstaceData; }
        set
        {
            m_characterInstaceData = value;
            _Refresh();
        }
    }

	 /// <summary>
	 /// Marks the inner item to ignore camp info and routes its clicks here. A click that arrives
	 /// before SetCallBack is dropped.
	 /// </summary>
	 void OnEnable()
    {        
        if(m_MasterGridItem != null)
        {
            m_MasterGridItem.IGNORE_CAMP_INFO = true;
            m_MasterGridItem.SetEventFunc(OnClickMasterIcon);            
        }        
                
        _Refresh();
    }

    public void Reset()
    {    
        CHARACTER_INSTACE_DATA = null;            
    }

    void _Refresh()
    {        
        if (m_characterInstaceData == null)
        {
            ShowMasterIcon(false);
        }
        else
        {
            ShowMasterIcon(true);

            // 마스터 아이콘 설정
            if (m_MasterGridItem != null)
            {
                m_MasterGridItem.CHARACTER_INSTANCE_DATA = m_characterInstaceData;
            }            
        }
    }

    /// <summary>
    /// The default object and the grid item are always shown in opposite states.
    /// </summary>
    void ShowMasterIcon(bool bOn)
    {
        if(m_DefaultObject != null)
        {
            m_DefaultObject.SetActive(!bOn);
        }


        if(m_MasterGridItem != null)
        {
            m_MasterGridItem.SelfObject.SetActive(bOn);
        }
    }

    void OnClickMasterIcon(DeckSetting_MasterGridItem_EventHandler gridItem)
    {
        if(m_CallBack != null)
        {
            m_CallBack(m_ePosType, gridItem);
        }
    }


    /// <summary>
    /// Replaces any earlier callback, because only one receiver is kept.
    /// </summary>
    public void SetCallBack(CallBackFunction CB)
    {
        m_CallBack = CB;
    }
}
