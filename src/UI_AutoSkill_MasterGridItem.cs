/*
 * Drag-and-drop grid item for reordering master auto-skills by swapping two items. Pressing raises
 * the panel depth, shows the skill description and registers the item as swap origin with
 * PARENT_HANDLER. Dropping onto another item registers that item as swap target, and hovering
 * highlights both items. Origin_Order and Modified_Order track the slot before and after a
 * rearrangement. OnEnable wires the DragController callbacks, so dragging works only after the
 * item has been enabled.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(DragController))]
public class UI_AutoSkill_MasterGridItem : UI_AutoSkill_BaseGridItem
{
    /// <summary>
    /// Stays -1 until SetOriginOrder runs.
    /// </summary>
    [System.NonSerialized]
    public int Origin_Order = -1;
    [System.NonSerialized]
    public int Modified_Order = -1;

    /// <summary>
    /// Captured from the local position each time the item is enabled.
    /// </summary>
    [System.NonSerialized]
    public Vector3 CustomPosition;

    [SerializeField]
    private UIPanel m_ParentPanel;

    /// <summary>
    /// Default 17, replaced in Awake by the parent panel's depth when a panel is assigned.
    /// </summary>
    private int m_OriginDepth = 17;

    [SerializeField]
    GameObject m_SelectedEffect = null;

    private Vector3 m_OrgPos;
    public Vector3 OriginPosition
    {
        get { return m_OrgPos; }
    }


    private DragController m_DragControl;
    private BoxCollider m_Collider;

    public override void Awake()
    {
        base.Awake();

        if (m_ParentPanel != null)
            m_OriginDepth = m_ParentPanel.depth;
    }

    public void EnableCollideEffect(bool enabled)
    {
        if (m_SelectedEffect != null)
            m_SelectedEffect.SetActive(enabled);
    }

    public void RegisterOrgPosition()
    {
        m_OrgPos = transform.localPosition;
    }

    public void SetPanelUpper()
    {
        // One above the original depth, so the pressed item draws over items on the same depth.
        if (m_ParentPanel != null)
            m_ParentPanel.depth = m_OriginDepth + 1;
    }

    public void SetPanelReset()
    {
        if (m_ParentPanel != null)
            m_ParentPanel.depth = m_OriginDepth;
    }

    public override eAutoSkillGridType GetGridType()
    {
        return eAutoSkillGridType.SKILL_MASTER;
    }

    public void SetOriginOrder(int index)
    {
        // Sets the index and both orders to the same slot; ResetOrder later undoes only
        // Modified_Order.
        Index = index;
        Origin_Order = index;
        Modified_Order = index;
    }

    public void ResetOrder()
    {
        Modified_Order = Origin_Order;
    }

    public void ReturnToOriginPos()
    {
        this.transform.localPosition = OriginPosition;
    }

    public void ReturnToCustomPos()
    {
        this.transform.localPosition = CustomPosition;
    }

    public override void OnEnable()
    {
        // Recorded before any drag, so ReturnToCustomPos restores where the item stood when
        // enabled.
        CustomPosition = this.transform.localPosition;

        if (m_DragControl == null)
            m_DragControl = gameObject.GetComponent<DragController>();

        if (m_Collider == null)
            m_Collider = gameObject.GetComponent<BoxCollider>();

        if (m_DragControl != null)
        {
            // Plain assignment replaces the earlier delegates, so repeated enables do not stack
            // handlers.
            m_DragControl.OnPressFunc = new DragController.PressFunc(PressFunc);
            m_DragControl.StartFunc = new DragController.PushFunc(PushFunc);
            m_DragControl.TouchPositionFunc = new DragController.DragFunc(DragFunc);
            m_DragControl.EndFunc = new DragController.DragEndFunc(DragEndFunc);

            m_DragControl.DropOnFunc = new DragController.DropFunc(DropFunc);
            m_DragControl.DragOverFunc = new DragController.DragOver(DragOver);
            m_DragControl.DragOutFunc = new DragController.DragOut(DragOut);
        }
    }

    private void DragOver(GameObject overObject)
    {
        if (overObject != null)
        {
            UI_AutoSkill_MasterGridItem overMasterItem = overObject.GetComponent<UI_AutoSkill_MasterGridItem>();
            if (overMasterItem != null)
            {
                EnableCollideEffect(true);
                overMasterItem.EnableCollideEffect(true);
                // Stays set until DragOut clears it.
                m_OverMasterGrid = overMasterItem;
            }
        }
    }

    public UI_AutoSkill_MasterGridItem m_OverMasterGrid;

    private void DragOut(GameObject overObject)
    {
        // Own highlight is always cleared, and the other item's is cleared only when it is a
        // master item.
        m_OverMasterGrid = null;

        EnableCollideEffect(false);
        if (overObject != null)
        {
            UI_AutoSkill_MasterGridItem overMasterItem = overObject.GetComponent<UI_AutoSkill_MasterGridItem>();
            if (overMasterItem != null)
            {
                overMasterItem.EnableCollideEffect(false);
            }
        }
    }

    private void PressFunc(bool upDown)
    {
        if (m_Collider != null)
            m_Collider.enabled = !upDown;

        // Press 처리
        if (upDown)
        {
            // 스킬 Desc
            if (m_SkillDesc != null)
            {
                if (PARENT_HANDLER.ListTransform != null && PARENT_HANDLER.ListTransform.Count != 0)
                {
                    // Slot 4 takes Pos5 instead of ListTransform[4]; other slots need Index below
                    // ListTransform's count.
                    if (this.Index == 4)
                        m_SkillDesc.transform.localPosition = PARENT_HANDLER.Pos5;
                    else
                        m_SkillDesc.transform.localPosition = PARENT_HANDLER.ListTransform[Index].position;
                }

                // SkillInstance 가 Null 이면 보이지 않도록 
                if(this.m_SkillInstance != null)
                    m_SkillDesc.SetActive(true);
            }

            // 드래그 컨트롤
            PARENT_HANDLER.SetSwapOrigin(this);
            // Press marks the origin ready, release marks the target ready, and DropFunc names the
            // target.
            PARENT_HANDLER.SetOrgReady(true);

            SetPanelUpper();
        }
        else
        {
            // 스킬 Desc
            if (m_SkillDesc != null)
                m_SkillDesc.SetActive(false);

            // 드래그 컨트롤
            PARENT_HANDLER.SetTrgReady(true);

            SetPanelReset();
        }
    }

    private void PushFunc()
    {
    }

    private void DragFunc(Vector2 delta)
    {
        // Movement is ignored while PARENT_HANDLER reports the item outside its collider.
        if (PARENT_HANDLER.IsGridInCollider(this) == false)
            return;

        if (BaseManager<UIManager>.Instance.GAME_GUI == null) { return; }
        if (BaseManager<UIManager>.Instance.GAME_GUI.GameStageUICamera == null) { return; }
        if (Camera.main == null) { return; }

        // The delta is treated as a screen point for the UI camera; z keeps the item on its own
        // plane.
        Vector3 pos = BaseManager<UIManager>.Instance.GAME_GUI.GameStageUICamera.ScreenToWorldPoint(delta);
        SelfTransform.position = new Vector3(pos.x, pos.y, SelfTransform.position.z);
    }

    private void DragEndFunc()
    {
    }

    private void DropFunc(GameObject drag)
    {
        // This item is the one dropped onto, so it is recorded as the swap target.
        PARENT_HANDLER.SetSwapTarget(this);
        PARENT_HANDLER.SetTrgReady(true);
    }
}
