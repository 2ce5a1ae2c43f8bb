using UnityEngine;
using System.Collections.Generic;

//Language Button Event hanlder
public class UI_Option_LanguageSetting_EventHandler : CacheObject 
{   
    [SerializeField]
    UIGrid m_ButtonGrid;                                        //목록 리스트 Grid    
    [SerializeField]
    List<UI_Option_LanguageSetting_Button> m_listLanguageSettingType;     //Language 버튼 목록

    //팝업 상태
    public enum ePopupMode
    {
        Close,
        Open
    };

    ePopupMode m_ePopupMode; 
    eHavanaLanguageSetting m_eCurrentLanguageSettingType = eHavanaLanguageSetting.E_LANGUAGE_THAI;

    //Language 셋팅 버튼 타입
    public eHavanaLanguageSetting CurrentLanguageSettingType
    {
        get
        {
            return m_eCurrentLanguageSettingType;
        }
    }
    
    //=========================================================================
    
    void Awake()
    {
        m_ePopupMode = ePopupMode.Close;
        // 현재 Language 셋팅 버튼을 돌려준다 
        if (BaseManager<OptionManager>.Instance != null)
        {
            // Seeds the field only when the manager exists, but Refresh below reads the manager
            // again without a null check.
            m_eCurrentLanguageSettingType = BaseManager<OptionManager>.Instance.GetLanguageSettingValue();            
        }           
        Refresh();
    }

    /// <summary>
    /// 새로고침
    /// </summary>
    public void Refresh()
    {
        // Always re-reads the stored setting, so a choice made in the open popup but never stored
        // is dropped on refresh.
        m_eCurrentLanguageSettingType = BaseManager<OptionManager>.Instance.GetLanguageSettingValue();
        _SetLanguageOption(m_eCurrentLanguageSettingType);
    }

    /// <summary>
    /// 버튼 클릭
    /// </summary>
    /// <param name="eLanguageType"> 선택한 Language Type </param>
    public void OnClickLanguageButton(eHavanaLanguageSetting eLanguageType)
    {
        // The click alternates two states: the first click from Close shows every button; the next
        // click applies the clicked type and collapses the list again.
        if (ePopupMode.Close == m_ePopupMode)
        {
            //버튼 종류가 보여진다
            m_ePopupMode = ePopupMode.Open;
            // The clicked type is ignored while opening; only the click that closes the popup
            // applies a type.
            _ShowPopupButton();
        }
        else if (ePopupMode.Open == m_ePopupMode)
        {
            //내용 확인으로 갈 수 있다
            m_ePopupMode = ePopupMode.Close;
            _SetLanguageOption(eLanguageType);             
        }
    }

    /// <summary>
    /// 모든 Language 버튼 표시  
    /// </summary>
    void _ShowPopupButton()
    {     
        //버튼 내용을 변경해 준다 
        if (m_listLanguageSettingType != null)
        {
            // Null entries are skipped rather than removed, so the list may have gaps.
            for (int i = 0; i < m_listLanguageSettingType.Count; i++)
            {
                if (m_listLanguageSettingType[i] == null)
                    continue;

                m_listLanguageSettingType[i].SetLabel();

                m_listLanguageSettingType[i].SelfObject.SetActive(true);
            }

            if (m_ButtonGrid != null)
                m_ButtonGrid.Reposition();
        }
    }

    /// <summary>
    /// 보여질 Language Setting버튼 표시  
    /// </summary>
    /// <param name="eLanguageType"> 현재 설정 Language Type </param>
    void _SetLanguageOption(eHavanaLanguageSetting eLanguageType)
    {        
        if (m_listLanguageSettingType != null)
        {
            //버튼 내용을 변경해 준다 
            for (int i = 0; i < m_listLanguageSettingType.Count; i++)
            {
                if (m_listLanguageSettingType[i] == null)
                    continue;
                
                m_listLanguageSettingType[i].SetLabel();
                // If no button matches the given type, every button is hidden and the current type
                // keeps its old value.
                if (m_listLanguageSettingType[i].eLanguageSetting == eLanguageType)
                {
                    //활성화된 버튼모드 처리  
                    m_listLanguageSettingType[i].SelfObject.SetActive(true);

                    //선택된 타이틀이 가장 위로 보이게 한다
                    m_listLanguageSettingType[i].SelfTransform.SetSiblingIndex(0);
                                        
                    //현재 선택 버튼값 설정 
                    m_eCurrentLanguageSettingType = m_listLanguageSettingType[i].eLanguageSetting;
                }
                else
                {
                    //비활성화된 버튼모드 처리 
                    m_listLanguageSettingType[i].SelfObject.SetActive(false);
                }                
            }            

            // Reposition runs after all SetActive calls, so the grid lays out only the buttons
            // left visible.
            if (m_ButtonGrid != null)
                m_ButtonGrid.Reposition();
        }
    }
}
