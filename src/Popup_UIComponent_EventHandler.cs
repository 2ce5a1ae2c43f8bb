/*
 * Tags a popup UI element with its component type, exposed as COMPONENT_TYPE and, through GetName,
 * as the enum member's name.
 */
using UnityEngine;

/// <summary>
/// 팝업 UI 컴포넌트의 타입만 정의
/// </summary>
public class Popup_UIComponent_EventHandler : MonoBehaviour
{
    [SerializeField] Pop_Component_Types m_PopupComponentType;
    public Pop_Component_Types COMPONENT_TYPE { get { return m_PopupComponentType; } }

    public string GetName()
    {
        string strName = string.Empty;
        strName = m_PopupComponentType.ToString();

        return strName;
    }
}
