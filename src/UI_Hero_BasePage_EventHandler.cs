using UnityEngine;

/// <summary>
/// Base for hero detail pages; subclasses must implement Refresh, which runs every time
/// INSTANCE_DATA is assigned.
/// </summary>
public abstract class UI_Hero_BasePage_EventHandler : CacheObject
{
    /// <summary>
    /// 현재 선택된 Tab
    /// </summary>
    [SerializeField]
    private eHeroDetailSelectTab m_selectTab;
    /// <summary>
    /// 영웅 장비 패널 팝업
    /// </summary>
    [SerializeField]
    protected UI_Hero_PopupList_EventHandler m_PopupList;
    #region 상속 및 편의성

    protected UI_HeroDetail_EventHandler m_ParentEventHandler;      //부모 event handler - 팝업을 호출시키는 곳.

    public virtual UI_HeroDetail_EventHandler PARENT_HANDLER
    {
        get { return m_ParentEventHandler; }
        set { m_ParentEventHandler = value; }
    }

    protected CharacterInstanceData m_InstanceData;
    public virtual CharacterInstanceData INSTANCE_DATA
    {
        get { return m_InstanceData; }
        // Assigning data always triggers Refresh, so set PARENT_HANDLER and other state before
        // this if Refresh depends on them.
        set
        {
            m_InstanceData = value;
            Refresh();
        }
    }

    #endregion 상속 및 편의성

    public eHeroDetailSelectTab SELECT_TAB { get { return m_selectTab; } set { m_selectTab = value; } }
    /// <summary>
    /// 새로고침 - 오버라이드 필수
    /// </summary>
    public abstract void Refresh();
    // 장비 정렬
    protected int OrderValue = -1;
    /// <summary>
    /// 아이템 정렬 비교 메소드.<para/>
    /// 해당하는 정렬값에 따라 무기 / 갑옷 / 소모에 따른 정렬
    /// </summary>
    /// <param name="Data1"></param>
    /// <param name="Data2"></param>
    /// <returns></returns>
    protected int _SortComparer(ItemInstanceInfo Data1, ItemInstanceInfo Data2)
    {
        // With no popup list every pair compares equal, so a sort leaves the list order
        // unspecified rather than failing.
        if (m_PopupList != null)
            return m_PopupList.SortComparer(SELECT_TAB, OrderValue, Data1, Data2);
        return 0;
    }
}
