/*
 * Shows one row of set information. SetInfo looks up each entry of the given array in StringTable
 * by its eSetInfoLabelType index, and writes the icon sprite name and the name and option labels.
 * A null array, or one shorter than four, leaves the row unchanged.
 */
using UnityEngine;

#region "UI_SetInfo_GridItemHandler_Definition"
// set무기 정보 생성할 경우 label에 속성, 스킬명 등 형식 자유로 정보 입력하면 됨.
#endregion

public class UI_SetInfo_GridItemHandler : MonoBehaviour
{
    [SerializeField]
    private UILabel m_SetName;
    [SerializeField]
    private UILabel m_Option_1;
    [SerializeField]
    private UILabel m_Option_2;

    [SerializeField]
    private UISprite m_SetIcon;


    // 세트 정보 전체 label정보 string 형식으로 전달
    public void SetInfo(string[] _arrLabel = null)
    {
        // Entries past index 3 are ignored.
        if (null == _arrLabel || _arrLabel.Length < (int)(eSetInfoLabelType.UI_SetInfo_Option_2 + 1))
        {
            return;
        }

        if (null != m_SetIcon)
        {
            // The icon entry is a string-table key too, and its lookup result is used as the
            // sprite name.
            m_SetIcon.spriteName = BaseManager<StringTable>.Instance.GetString(_arrLabel[(int)eSetInfoLabelType.UI_SetInfo_Icon]);
        }

        if (null != m_SetName)
        {
            m_SetName.text = BaseManager<StringTable>.Instance.GetString(_arrLabel[(int)eSetInfoLabelType.UI_SetInfo_Name]);
        }

        if (null != m_Option_1)
        {
            m_Option_1.text = BaseManager<StringTable>.Instance.GetString(_arrLabel[(int)eSetInfoLabelType.UI_SetInfo_Option_1]);
        }

        if (null != m_Option_2)
        {
            m_Option_2.text = BaseManager<StringTable>.Instance.GetString(_arrLabel[(int)eSetInfoLabelType.UI_SetInfo_Option_2]);
        }
    }
}
