/*
 * Drives a drop-down of sort options for a rune inventory and supplies the comparison used to
 * order its items. The base button shows the active sort type, and clicking it opens the tweened
 * option panel. Picking an option swaps that option's type and label with the base button, closes
 * the panel and passes _SortComparer to the parent's Re_Refresh. A separate order button flips
 * m_Order between ascending and descending, which scales the primary comparison. Init must run
 * before any click, since every handler calls back through PARENT.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Troop_SortingButton_EventHandler : MonoBehaviour
{
    #region Variable

    [SerializeField]
    public TweenPosition        m_SortingButtonTweenPosition;           //정렬 타입 선택창 트윈

    [SerializeField] 
    public List<SortingButton>  m_SortingButtonList = new List<SortingButton>();      //정렬 타입 버튼 리스트

    [SerializeField]
    public SortingButton        m_SotringBaseButton;                    //기본 정렬 타입 버튼

    /// <summary>
    /// MAX gives no primary key, so the comparers order purely by name.
    /// </summary>
    public enum eSortType
    {
        GRADE = 0,
        TYPE,
        ABILITY,
        MAX,
    }

    [SerializeField]
    public eSortType            m_eSortType;                                //첫버튼

    public RuneButton           m_OrderButton;                              //오름/내림차순 버튼

    public eSortingButtonState  m_eSortingButtonState = eSortingButtonState.CLOSE;

    /// <summary>
    /// Multiplies the primary comparison result, so flipping the sign reverses grade, type or ID
    /// order; the name tie-break is not scaled by it.
    /// </summary>
    public int                  m_Order = 1;                                //1  = 오름차순
                                                                            //-1 = 내림차순

    [System.Serializable]
    public class SortingButton
    {
        [SerializeField]
        public UILabel      m_NameLabel;

        [SerializeField]
        public string       m_Name;

        public eSortType    m_eSortType = eSortType.MAX;

        public void ChangeData(eSortType _eSortType, string name)
        {
            m_eSortType = _eSortType;
            m_Name = BaseManager<StringTable>.Instance.GetString(name);
            if (m_NameLabel != null)
                m_NameLabel.text = m_Name;
        }
    }

    public Ui_Troop_RuneInventory_EventHandler PARENT { get; set; }

    #endregion


    /// <summary>
    /// Stores the parent that receives re-sort requests, snaps the option panel shut, and sets the
    /// order button to match m_Order (DISABLE for descending, ENABLE for ascending).
    /// </summary>
    public void Init(Ui_Troop_RuneInventory_EventHandler parent)
    {
        PARENT = parent;


        ResetTween();

        if (m_Order == -1)
        {
            m_OrderButton.Refresh(RuneButton.eButtonState.DISABLE, false);
        }
        else
        {
            m_OrderButton.Refresh(RuneButton.eButtonState.ENABLE, false);
        }
    }

    #region Tween Control
    /// <summary>
    /// Acts as a toggle: the first click only opens the panel. A second click closes it and
    /// re-sorts by the type still shown on the base button, without swapping anything.
    /// </summary>
    public void OnClick_BaseSortingButton()
    {
        if (m_eSortingButtonState == eSortingButtonState.CLOSE)
        {
            OpenTween();
        }
        else
        {
            CloseTween();

            m_eSortType = m_SotringBaseButton.m_eSortType;

            PARENT.Re_Refresh(_SortComparer);
        }
    }

    public void OnClick_SortingButton_0()
    {
        CloseTween();

        m_eSortType = m_SortingButtonList[0].m_eSortType;

        SwapButton(m_SortingButtonList[0]);

        PARENT.Re_Refresh(_SortComparer);
    }

    public void OnClick_SortingButton_1()
    {
        CloseTween();

        m_eSortType = m_SortingButtonList[1].m_eSortType;

        SwapButton(m_SortingButtonList[1]);

        PARENT.Re_Refresh(_SortComparer);
    }

    /// <summary>
    /// Toggles 1 to -1 or back, updates the button state, then re-sorts at once with the current
    /// sort type.
    /// </summary>
    public void OnClick_OrderButton()
    {
        m_Order *= -1;

        if (m_Order == -1)
        {
            m_OrderButton.Refresh(RuneButton.eButtonState.DISABLE, false);
        }
        else
        {
            m_OrderButton.Refresh(RuneButton.eButtonState.ENABLE, false);
        }

        PARENT.Re_Refresh(_SortComparer);
    }

    /// <summary>
    /// The chosen option and the base button exchange sort type and name, so the picked type moves
    /// to the base button and the previous base type takes its slot in the list. The temporary
    /// button has no label, so its ChangeData only holds values.
    /// </summary>
    private void SwapButton(SortingButton sortingButton)
    {
        SortingButton tmpButton = new SortingButton();
        tmpButton.ChangeData(sortingButton.m_eSortType, sortingButton.m_Name);

        sortingButton.ChangeData(m_SotringBaseButton.m_eSortType, m_SotringBaseButton.m_Name);
        m_SotringBaseButton.ChangeData(tmpButton.m_eSortType, tmpButton.m_Name);
    }

    private void OpenTween()
    {
        m_SortingButtonTweenPosition.PlayForward();
        m_eSortingButtonState = eSortingButtonState.OPEN;
    }

    private void CloseTween()
    {
        m_SortingButtonTweenPosition.PlayReverse();
        m_eSortingButtonState = eSortingButtonState.CLOSE;
    }

    /// <summary>
    /// Sets the tween straight to its start value instead of animating, so the panel starts closed
    /// wherever it was left.
    /// </summary>
    private void ResetTween()
    {
        m_SortingButtonTweenPosition.value = m_SortingButtonTweenPosition.from;
        m_eSortingButtonState = eSortingButtonState.CLOSE;
    }
    #endregion

    #region Sorting
    /// <summary>
    /// Sorts by the active key scaled by m_Order, falling back to item names when the key ties or
    /// the type is MAX. Example: two runes of equal grade in grade mode get 0 from CompareToGrade,
    /// so their names decide.
    /// </summary>
    public int _SortComparer(RuneGridItemData Data1, RuneGridItemData Data2)
    {
        int result = 0;
        
        switch (m_eSortType)
        {
            case eSortType.GRADE:
                result = CompareToGrade(Data1.m_ItemInstanceInfo, Data2.m_ItemInstanceInfo) * m_Order;
                break;
            case eSortType.TYPE:
                result = CompareToType(Data1.m_ItemInstanceInfo, Data2.m_ItemInstanceInfo) * m_Order;
                break;
            case eSortType.ABILITY:
                result = CompareToTID(Data1.m_ItemInstanceInfo, Data2.m_ItemInstanceInfo) * m_Order;
                break;
            case eSortType.MAX:
                {
                }
                break;
            default:
                break;
        }

        if (result == 0)
        {
            result = CompareToName(Data1.m_ItemInstanceInfo, Data2.m_ItemInstanceInfo);
        }

        return result;
    }

    /// <summary>
    /// Same ordering as the RuneGridItemData overload, applied directly to item instances.
    /// </summary>
    public int _SortComparer(ItemInstanceInfo Data1, ItemInstanceInfo Data2)
    {
        int result = 0;

        switch (m_eSortType)
        {
            case eSortType.GRADE:
                result = CompareToGrade(Data1, Data2) * m_Order;
                break;
            case eSortType.TYPE:
                result = CompareToType(Data1, Data2) * m_Order;
                break;
            case eSortType.ABILITY:
                result = CompareToTID(Data1, Data2) * m_Order;
                break;
            case eSortType.MAX:
                {
                }
                break;
            default:
                break;
        }

        if (result == 0)
        {
            result = CompareToName(Data1, Data2);
        }

        return result;
    }


    private int CompareToGrade(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        return data1.Template.ItemRank.CompareTo(data2.Template.ItemRank);
    }

    private int CompareToType(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        int type1 = (int)data1.Template.ItemSubType;
        int type2 = (int)data2.Template.ItemSubType;

        return type1.CompareTo(type2);
    }

    private int CompareToTID(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        int id1 = data1.TemplateID;
        int id2 = data2.TemplateID;

        return id1.CompareTo(id2);
    }

    /// <summary>
    /// Names come from the item's NAME entry resolved through the string table; the result is
    /// negated, so names sort in reverse string order whatever m_Order is.
    /// </summary>
    private int CompareToName(ItemInstanceInfo data1, ItemInstanceInfo data2)
    {
        string name1 = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(data1.Template, eItemInfoDataType.NAME));
        string name2 = BaseManager<StringTable>.Instance.GetString(BaseManager<ItemManager>.Instance.GetItemInfo(data2.Template, eItemInfoDataType.NAME));

        return name1.CompareTo(name2) * -1;
    }

    #endregion
}
