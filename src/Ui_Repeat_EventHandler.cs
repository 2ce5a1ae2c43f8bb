/*
 * Popup where the player picks which exit conditions end a repeat battle. SetData stores the stage
 * type and the callbacks. The toggle buttons flip bits in m_ExitCondition and redraw the on/off
 * markers, and confirm passes the result to the stored confirm callback before closing.
 */
using UnityEngine;

public class Ui_Repeat_EventHandler : BasePopup {

    [SerializeField]
    GameObject  m_CheckInventory_On;
    [SerializeField]
    GameObject  m_CheckInventory_Off;
    [SerializeField]
    GameObject  m_CheckLevelMAX_On;
    [SerializeField]
    GameObject  m_CheckLevelMAX_Off;

    eStageTemplateTypeData m_StageType = eStageTemplateTypeData.STAGE_TYPE_NORMAL;

    /// <summary>
    /// Starts as ALL, so every condition is checked when the popup opens; each instance keeps its
    /// own choice.
    /// </summary>
    eRepeatExitCondition m_ExitCondition = eRepeatExitCondition.ALL;
    ConfirmRepeatExitCondition m_OnConfirmMethod = null;
    OnToggleRepeatMethod m_ToggleUIMethod = null;

    public void SetData(eStageTemplateTypeData eStageType, ConfirmRepeatExitCondition onConfirm, OnToggleRepeatMethod toggleUI)
    {
        m_StageType = eStageType;
        m_OnConfirmMethod = onConfirm;
        m_ToggleUIMethod = toggleUI;

        Refresh();
    }
    public void OnClickConfirm()
    {
        if(m_OnConfirmMethod!=null)
        {
            // Runs before the popup closes. From RepeatBattle this is OnUIConfirm, which stores a
            // new entry for m_StageType.
            m_OnConfirmMethod(m_StageType, m_ExitCondition, m_ToggleUIMethod);
        }

        OnCancleClick();
    }

    public void OnClickCancel()
    {
        OnCancleClick();
    }

    #region ExitFlag functions

    private bool ToggleExitFlag(eRepeatExitCondition condition)
    {
        // XOR flips only the bits of condition, so toggling the same condition twice restores the
        // earlier value.
        m_ExitCondition ^= condition;

        return GetFlag(condition);
    }

    bool GetFlag(eRepeatExitCondition condition)
    {
        return (m_ExitCondition & condition) == condition;
    }

    #endregion
    protected override void Refresh()
    {
        bool bCheckInventoryFlag    = GetFlag(eRepeatExitCondition.INVENTORY_FULL);
        bool bLevelMaxFlag          = GetFlag(eRepeatExitCondition.CHARACTER_LEVEL_MAX);

        // Each On/Off pair shows exactly one of its objects, and unassigned objects are skipped.
        if(m_CheckInventory_On!=null)
            m_CheckInventory_On.SetActive(bCheckInventoryFlag);

        if (m_CheckInventory_Off != null)
            m_CheckInventory_Off.SetActive(!bCheckInventoryFlag);

        if (m_CheckLevelMAX_On != null)
            m_CheckLevelMAX_On.SetActive(bLevelMaxFlag);

        if (m_CheckLevelMAX_Off != null)
            m_CheckLevelMAX_Off.SetActive(!bLevelMaxFlag);
    }

    public void OnToggle_Slot()
    {
        ToggleExitFlag(eRepeatExitCondition.INVENTORY_FULL);
        Refresh();
    }

    public void OnToggle_LevelMAX()
    {
        ToggleExitFlag(eRepeatExitCondition.CHARACTER_LEVEL_MAX);
        Refresh();
    }
}
