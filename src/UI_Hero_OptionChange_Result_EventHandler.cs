/*
 * Shows the outcome of an option change. Init hides the parent popup and places one result item
 * built from a prefab under m_ResultGridParent. It then fills the previous-stat rows and the
 * next-stat rows from the given handlers, destroying rows that have no data. OnDestroy shows the
 * parent again, so closing through OnClickExit restores the popup underneath.
 */
using UnityEngine;

public class UI_Hero_OptionChange_Result_EventHandler : BasePopup
{
    private UI_Hero_OptionChange_EventHandler m_Parent;
    public UI_Hero_OptionChange_EventHandler PARENT_HANDLER
    {
        get { return m_Parent; }
        set { m_Parent = value; }
    }
    /// <summary>
    /// 부모 form을 뛰우기 위함
    /// </summary>
    [SerializeField]
    private GameObject m_ResultGridItemPrefab = null;
    [SerializeField]
    private Transform m_ResultGridParent = null;            //장착부위 자식이 될 곳.
    private Hero_Item_GridItem m_ResultItem;                //장착부위 자식.

    //메인 스탯 정보
    [SerializeField]
    private UI_Hero_ItemStat_EventHandler[] m_arrPrev;      //기존 능력치
    [SerializeField]
    private UI_Hero_ItemStat_EventHandler[] m_arrNext;      //다음 능력치

    protected override void Refresh()
    {

    }
    public void Init(UI_Hero_ItemStat_EventHandler[] prevOptions, UI_Hero_ItemStat_EventHandler[] nextOptions, ItemInstanceInfo RankUpItem, bool isSuccess = true)
    {
        // The parent is hidden before the argument checks, so an early return still leaves it
        // hidden until this popup is destroyed.
        if(PARENT_HANDLER != null)
          PARENT_HANDLER.gameObject.SetActive(false);

        // Any null argument stops the setup here.
        if (prevOptions == null || nextOptions == null | RankUpItem == null)
            return;

        if (m_arrNext == null || m_arrPrev == null)
            return;

        //ResultItem설정
        if (m_ResultGridItemPrefab != null && m_ResultGridParent != null)
        {
            ///데이터 초기화
            m_ResultItem = null;
            //자신 삭제
            NGUITools.DestroyChildren(m_ResultGridParent);
            // 자신 생성
            GameObject ResultItem = NGUITools.AddChild(m_ResultGridParent.gameObject, m_ResultGridItemPrefab);
            //초기화
            m_ResultItem = ResultItem.GetComponent<Hero_Item_GridItem>(); //prefab컴포넌트 가져오기
            if (m_ResultItem != null)
            {
                //초기화
                m_ResultItem.ITEM_INSTANCE = RankUpItem; //가지고 있는 vo중 해당하는 정보 대입
            }
        }

        //옵션 AbilityNext는 Prefav - Black, Red, Green
        if (prevOptions != null)
        {
            for (int i = 0; i < m_arrPrev.Length; i++)
            {
                if (prevOptions.Length > i)
                {
                    // The same row is passed as both the value and the comparison.
                    m_arrPrev[i].Copy(prevOptions[i], prevOptions[i]);
                }
                else
                {
                    // Extra rows are destroyed. For example, with four rows and two previous
                    // options, rows 2 and 3 are removed.
                    Destroy(m_arrPrev[i].gameObject);
                }
            }
        }
        if (nextOptions != null)
        {
            for (int i = 0; i < m_arrNext.Length; i++)
            {
                if (nextOptions.Length > i)
                {
                    //증감sprite를 얻기 위해 byyenchant참조
                    if (prevOptions != null && prevOptions.Length > i)
                    {
                        // A next row is compared with the previous row at the same index; without
                        // one, it is copied alone.
                        m_arrNext[i].Copy(nextOptions[i], prevOptions[i]);
                    }
                    else
                    {
                        m_arrNext[i].Copy(nextOptions[i]);
                    }
                }
                else
                {
                    Destroy(m_arrNext[i].gameObject);
                }
            }
        }
    }
    public void OnClickExit()
    {
        OnCancleClick();
    }
    /// <summary>
    /// Shows the parent again whenever this popup goes away, however it was closed.
    /// </summary>
    void OnDestroy()
    {
        if (PARENT_HANDLER != null)
            PARENT_HANDLER.gameObject.SetActive(true);
    }
}
