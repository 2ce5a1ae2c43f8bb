/*
 * Popup for buying skill points with cash. m_nBuyCount is the amount chosen by slider or by the
 * plus and minus buttons, bounded by the room left, which is the template manager's BUY_MAX_COUNT
 * minus the points the user already bought. Refresh writes the count, limits, slider position and
 * cost to the widgets and stores the cost in m_nTotal, which OnClickBuy compares against the
 * user's cash before sending the purchase. On the server's reply CB_COMPLETE runs and the popup
 * moves on through UIManager.Next.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Hero_SkillTree_PointBuy_Popup : CacheObject
{
    [SerializeField]
    private UILabel m_totalBuyCountLabel;
    [SerializeField]
    private UILabel m_limitCountLabel;
    [SerializeField]
    private UILabel m_buyCountLabel;
    [SerializeField]
    private UILabel m_minLabel;
    [SerializeField]
    private UILabel m_maxLabel;
    [SerializeField]
    private UISlider m_slider;
    [SerializeField]
    private UISprite m_requireItemIDSprite;
    [SerializeField]
    private UILabel m_requireItemCountLabel;
    [SerializeField]
    private UI_WealthColorEnable m_wealthColorEnable;

    private CBComplete m_CB;
    private int m_nTotal;
    /// <summary>
    /// Starts at 1; Awake sets it to 0 when no points are left to buy.
    /// </summary>
    private int m_nBuyCount = 1;

    public CBComplete CB_COMPLETE
    {
        get { return m_CB; }
        set { m_CB = value; }
    }

    private void Awake()
    {
        if(IsFull() == true)
        {
            m_nBuyCount = 0;
        }
    }

    private void OnEnable()
    {
        int remaining = BaseManager<SkillTreeTemplateManager>.Instance.BUY_MAX_COUNT - BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.BUY_SKILL_POINT;
        // Keeps the count inside the room left: with a max of 50 and 47 bought the room is 3, so a
        // count of 5 becomes 3; if more than the max was bought, the bound is 0.
        m_nBuyCount = Mathf.Clamp(m_nBuyCount, 0, Mathf.Max(0, remaining));
        Refresh();
    }

    public void OnValueChange()
    {
        if (m_slider == null)
        {
            return;
        }

        int maxBuyCount = BaseManager<SkillTreeTemplateManager>.Instance.BUY_MAX_COUNT;
        int buyPoint = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.BUY_SKILL_POINT;
        float dragValue = m_slider.value;

        if (IsFull() == false)
        {
            // Maps the slider's 0 to 1 value onto the room left and rounds half up: room 3 at 0.5
            // gives 1.5 + 0.5 = 2.
            float fBuy = (maxBuyCount - buyPoint) * dragValue;
            m_nBuyCount = (int)(fBuy + 0.5f);
        }
        else
        {
            m_nBuyCount = 0;
        }

        Refresh();
    }

    private bool IsFull()
    {
        int maxBuyCount = BaseManager<SkillTreeTemplateManager>.Instance.BUY_MAX_COUNT;
        int buyPoint = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.BUY_SKILL_POINT;

        if (maxBuyCount <= buyPoint)
        {
            return true;
        }

        return false;
    }

    public void Refresh()
    {
        int maxBuyCount = BaseManager<SkillTreeTemplateManager>.Instance.BUY_MAX_COUNT;
        int buyPoint = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.BUY_SKILL_POINT;

        if (m_totalBuyCountLabel != null)
        {
            m_totalBuyCountLabel.text = buyPoint.ToString();
        }

        if (m_limitCountLabel != null)
        {
            m_limitCountLabel.text = StringUtils.Append("/", maxBuyCount.ToString());
        }

        if (m_buyCountLabel != null)
        {
            m_buyCountLabel.text = m_nBuyCount.ToString(); 
        }

        if (m_minLabel != null)
        {
            m_minLabel.text = 1.ToString();
        }

        if (m_maxLabel != null)
        {
            m_maxLabel.text = (maxBuyCount - buyPoint).ToString();
        }

        if (m_slider != null)
        {
            if (IsFull() == false)
            {
                // Puts the slider back at the count's position, so a rounded drag snaps: count 2
                // of room 3 sets 0.667. When full the room is 0 or less, so the slider is pinned
                // to 0 instead of dividing.
                m_slider.value = m_nBuyCount / ((float)(maxBuyCount - buyPoint));
            }
            else
            {
                m_slider.value = 0;
            }
        }

        if (m_requireItemCountLabel != null)
        {
            // m_nTotal is reset and recomputed only inside this label check. The cost is the count
            // times the first entry of BUY_REQUIRE_ITEM_COUNT, so 3 x 100 shows "x300", and 1200
            // shows "x1,200".
            m_nTotal = 0;
            List<int> arrRequire = BaseManager<SkillTreeTemplateManager>.Instance.BUY_REQUIRE_ITEM_COUNT;
            if (arrRequire.Count > 0)
            {
                m_nTotal = m_nBuyCount * arrRequire[0];
            }

            m_requireItemCountLabel.text = StringUtils.Append("x", m_nTotal.ToString("#,##0"));
        }

        if (m_wealthColorEnable != null)
        {
            // Marks the cost against the user's cash through the wealth colour widget.
            m_wealthColorEnable.WEALTH_COLOR_ITEM_TYPE = eWealthColorItemType.E_ITEM_SUB_TYPE;
            m_wealthColorEnable.SetWealthItem(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH, m_nTotal);
            m_wealthColorEnable.Refresh();
        }
    }

    public void OnClickPlus()
    {
        int maxBuyCount = BaseManager<SkillTreeTemplateManager>.Instance.BUY_MAX_COUNT;
        int buyPoint = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.BUY_SKILL_POINT;

        // The plus button stops at the room left, just as minus stops at 0.
        if (m_nBuyCount >= maxBuyCount - buyPoint)
        {
            return;
        }

        m_nBuyCount++;
        Refresh();
    }

    public void OnClickMinus()
    {
        if (m_nBuyCount <= 0)
        {
            return;
        }

        m_nBuyCount--;

        Refresh();
    }

    public void OnClickBuy()
    {
        int cash = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
        // Without enough cash it shows the not-enough popup for the cash item and moves on with
        // UIManager.Next, as OnClickDestroy does, without sending anything.
        if ( cash < m_nTotal)
        {
            BaseItemTemplate item = BaseManager<ItemManager>.Instance.GetWealthItemTemplateBySubType(eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH);
            BaseManager<PopupManager>.Instance.MakePopupNotEnoughObject(item.ItemTemplateID);
            BaseManager<UIManager>.Instance.Next();
            return;
        }
        
        // The server receives the chosen point count, not the cost.
        BaseManager<NetworkManager>.Instance.SendSkillTreeBuy(m_nBuyCount, OnReceivedBuy);
    }

    private void OnReceivedBuy(object objectData)
    {
        if (CB_COMPLETE != null)
        {
            CB_COMPLETE();
        }

        BaseManager<UIManager>.Instance.Next();
    }
    
    public void OnClickDestroy()
    {
        BaseManager<UIManager>.Instance.Next();
    }
}
