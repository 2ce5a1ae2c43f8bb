using UnityEngine;

public class Ui_RuneGridItem_Collider_Check : MonoBehaviour
{
    Ui_Troop_RuneSlot_GridItem_EventHandler m_RuneSlotEventHandler;
    /// <summary>
    /// Stays null until assigned from outside; this class never sets it.
    /// </summary>
    public Ui_Troop_RuneSlot_GridItem_EventHandler RuneSlotEventHandler { get { return m_RuneSlotEventHandler; } set { m_RuneSlotEventHandler = value; } }//GridItem에서 호출됨
}


[System.Serializable]
public class RuneGridItemData
{
    public ITroopRune m_Parent = null;
    public ItemInstanceInfo m_ItemInstanceInfo;//Grid 형태로 보여질 Item
    /// <summary>
    /// Starts as EQUIP_OUT_SLOT (0) unless the constructor is given another state.
    /// </summary>
    public eRuneGridItemState m_eRuneGridItemState = eRuneGridItemState.EQUIP_OUT_SLOT;//Grid Item이 그려지는 모습(Troop or Lock or Unlock)

    public RuneGridItemData(ITroopRune Parent , ItemInstanceInfo ItemInstanceInfo, eRuneGridItemState _eRuneGridItemState)
    {
        this.m_Parent = Parent;
        this.m_ItemInstanceInfo = ItemInstanceInfo;
        this.m_eRuneGridItemState = _eRuneGridItemState;
    }
}
