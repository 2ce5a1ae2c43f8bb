using UnityEngine;

/// <summary>
/// Quantity picker for selling a material; the slider fraction times the owned count gives the
/// selected amount.
/// </summary>
public class UI_Hero_Material_Sell_Quantity_Choose_EventHandler : CacheObject
{
    /// <summary>
    /// 선택된 개수 보여주는 레이블
    /// </summary>
    [SerializeField]
    private UILabel m_ChooseNumberLabel;
    /// <summary>
    /// 총 개수 보여주는 레이블
    /// </summary>
    [SerializeField]
    private UILabel m_TotalMaxNumber;
    /// <summary>
    /// UISlider..
    /// </summary>
    [SerializeField]
    private UISlider m_FillBar;
    /// <summary>
    /// 예시 링크되어있는 비품아이템 양을 변할 것임
    /// </summary>
    [SerializeField]
    private Hero_Item_GridItem m_ExampleGrid;

    #region 수치 데이터들(UI와 상관 X)

    /// <summary>
    /// 가질 수 있는 아이템 수량.
    /// </summary>
    private int m_nTotalCount;
    /// <summary>
    /// 선택한 개수(전체개수 / 입력받은 정수)에 의해서만 변경되는 수량
    /// </summary>
    private int m_nSelectedCount;

    #endregion 수치 데이터들(UI와 상관 X)

    public Hero_Item_GridItem EXAMPLE_GRIDITEM { get { return m_ExampleGrid; } set { m_ExampleGrid = value; } }
    public int SELECTED_COUNT { get { return m_nSelectedCount; } }
    private Hero_Item_GridItem m_HeroGridItem;
    public Hero_Item_GridItem HeroGridItem
    {
        get { return m_HeroGridItem; }
        set { m_HeroGridItem = value; }
    }

    private ItemInstanceInfo m_SelectedItemInstanceData;
    public ItemInstanceInfo SelectedItemInstance
    {
        get { return m_SelectedItemInstanceData; }
        set
        {
            m_SelectedItemInstanceData = value;
            // Assigning an item repaints the labels but does not reset m_nSelectedCount, so a
            // value from a previous item carries over.
            Refresh();
        }
    }

    /// <summary>
    /// 수량 칸 UI 초기화
    /// </summary>
    private void _Init()
    {
        if (m_ChooseNumberLabel != null)
            m_ChooseNumberLabel.text = string.Empty;
        if (m_TotalMaxNumber != null)
            m_TotalMaxNumber.text = string.Empty;
        if (m_FillBar != null)
            m_FillBar.value = 0;
    }

    /// <summary>
    /// 수량 UI 갱신.
    /// </summary>
    private void Refresh()
    {
        _Init();
        if (SelectedItemInstance == null)
            return;
        //비품 재료 오브젝트 갱신에 필요한 Data 대입
        if (m_ExampleGrid != null)
        {
            m_ExampleGrid.ITEM_INSTANCE = SelectedItemInstance;
        }
        //전체 수량 갱신
        m_nTotalCount = SelectedItemInstance.Count;
        if (m_TotalMaxNumber != null)
            m_TotalMaxNumber.text = m_nTotalCount.ToString();
        //선택된 수량 갱신
        if (m_ChooseNumberLabel != null)
            m_ChooseNumberLabel.text = m_nSelectedCount.ToString();
    }
    /// <summary>
    /// 아이템 수량을 영웅 판매창에 적용시키기 위한 이벤트
    /// </summary>
    public event System.Action m_SellMaterialMessagePopupEvent = delegate () { };
    public void RefreshLabel()
    {
        if (m_FillBar == null)
            return;

        // Rounds slider fraction to a whole count, for example 0.45 of 7 is 3.15 which becomes 3.
        float fCurValue = m_FillBar.value * m_nTotalCount;
        m_nSelectedCount = Mathf.RoundToInt(fCurValue);
        if (m_ExampleGrid != null)
        {
            m_ExampleGrid.SelectedCount = m_nSelectedCount;
            m_ExampleGrid.Refresh();
        }

        if (m_TotalMaxNumber != null)
            m_TotalMaxNumber.text = m_nTotalCount.ToString();

        if (m_ChooseNumberLabel != null)
            m_ChooseNumberLabel.text = m_nSelectedCount.ToString();

        //판매창의 수치를 바꿈.
        if (m_SellMaterialMessagePopupEvent != null)
            m_SellMaterialMessagePopupEvent();
    }
    public void OnClickCancel()
    {
        NGUITools.Destroy(SelfObject);
    }
    public void OnClickPlus()
    {
        if (m_FillBar == null)
            return;
        // Clamped to 0..total; the slider is then set from the count and RefreshLabel rounds back
        // to the same count.
        m_nSelectedCount++;
        if (m_nSelectedCount > m_nTotalCount)
        {
            m_nSelectedCount = m_nTotalCount;
        }
        // With a total of 0 this divides 0 by 0 and sets the slider to NaN.
        m_FillBar.value = (float)m_nSelectedCount / (float)m_nTotalCount;
        RefreshLabel();
    }
    public void OnClickMinus()
    {
        if (m_FillBar == null)
            return;
        m_nSelectedCount--;
        if (m_nSelectedCount < 0)
        {
            m_nSelectedCount = 0;
        }
        m_FillBar.value = (float)m_nSelectedCount / (float)m_nTotalCount;
        RefreshLabel();
    }
}
