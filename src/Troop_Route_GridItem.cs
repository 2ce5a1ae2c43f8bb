/*
 * One row of the route popup. SetGridData resolves a shortcut key, shows its title and tooltip,
 * and disables the button with a level notice when the shortcut's condition fails or its type is
 * none. OnClickButton first invokes the close callbacks, then asks the shortcut manager to run the
 * shortcut with the stored return UI type.
 */
using System;

using UnityEngine;

public class Troop_Route_GridItem : BaseScrollItem
{
    [SerializeField]
    private UILabel m_Title;
    [SerializeField]
    private UILabel m_Description;
    [SerializeField]
    private GameObject m_LevelLimitObject;
    [SerializeField]
    private UILabel m_LevelLimit;

    [SerializeField]
    private UIButton m_ShortCutButton;

    [SerializeField]
    private UISprite m_TitleBack;

    private ShortCutData m_scData;
    private eShortCutUIType m_ReturnShortCutUIType;

    /// <summary>
    /// A multicast delegate. Add combines, Remove detaches and Clear drops all handlers.
    /// </summary>
    private Action m_CloseCallBack;
    
    private Troop_Route_EventHandler m_ParentHandler;
    public Troop_Route_EventHandler PARENT_HANDLER { get { return m_ParentHandler; } set { m_ParentHandler = value; } }

    public void AddCloseCallback(Action cb) { m_CloseCallBack += cb; }
    public void RemoveCloseCallBack(Action cb) { m_CloseCallBack -= cb; }
    public void ClearCloseCallBack() { m_CloseCallBack = null; }

    public void SetGridData(string shortcutKey, eShortCutUIType uiType = eShortCutUIType.E_UI_NONE)
    {
        ShortCutData scData = BaseManager<ShortCutManager>.Instance.GetShortCutData(shortcutKey);
        // The level notice is hidden first. An unknown key then leaves it hidden and keeps the
        // previously stored data.
        if (m_LevelLimitObject != null)
            m_LevelLimitObject.SetActive(false);

        if (scData == null)
            return;

        m_ReturnShortCutUIType = uiType;
        m_scData = scData;

        string scTitle = scData.TITLE;
        string scTooltip = scData.TOOLTIP;
        bool isConditionOk = BaseManager<ShortCutManager>.Instance.IsConditionCheck(scData);

        
        if (m_Title != null)
            m_Title.text = BaseManager<StringTable>.Instance.GetString(scTitle);

        if (m_Description != null)
            m_Description.text = BaseManager<StringTable>.Instance.GetString(scTooltip);

        // 바로가기 버튼의 요구사항이 없거나 시즌 데이터(SHORT_CUT_TYPE 0)면 활성화 비활성화 정상적으로 출력
        if (isConditionOk == false || scData.SHORT_CUT_TYPE.Equals(eShortCutType.E_SHORT_CUT_TYPE_NONE))
        {
            int requiredLevel = 0;
            // The button is disabled in this branch. The level notice shows only when the level
            // itself is unmet, so a failure for another reason disables the button without a
            // notice.
            bool isLevelSatisfied = BaseManager<ShortCutManager>.Instance.IsLevelSatisfied(scData, out requiredLevel);
            if (m_ShortCutButton != null)
                m_ShortCutButton.isEnabled = false;
            
            if (m_LevelLimit != null)
                m_LevelLimit.text = requiredLevel.ToString();

            if (m_LevelLimitObject != null)
                m_LevelLimitObject.SetActive(!isLevelSatisfied);
            
        }
        else
        {
            // 해제가 되었는데 시즌 목록등이 아닐 경우 비활성화
            if (m_LevelLimitObject != null)
                m_LevelLimitObject.SetActive(false);
        }
    }

    /// <summary>
    /// The close callbacks run before the shortcut is launched. The shortcut uses the data from the
    /// last successful SetGridData.
    /// </summary>
    public void OnClickButton()
    {
        if (m_CloseCallBack != null)
            m_CloseCallBack();

        BaseManager<ShortCutManager>.Instance.ShortCutFunction(
            m_scData, BaseManager<ShortCutManager>.Instance.ReturnFunc, m_ReturnShortCutUIType);
    }
}
