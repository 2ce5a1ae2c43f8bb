/*
 * Base for a scrollable gacha shop cell. Assigning GACHA_DATA stores the data and immediately
 * calls the subclass's Refresh, and a buy click runs the parameterless callback registered through
 * SetCallBack.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class BaseGachaGridItem : BaseScrollItem
{
    #region Variables

    protected       GachaShopData           m_GachaShopData;

    public UI_GachaShop_EventHandler PARENT { get; set; }
    public GachaShopData GACHA_DATA
    {
        get { return m_GachaShopData; }
        set
        {
            m_GachaShopData = value;
            // Refresh runs on every assignment, null included, so subclasses see each new value at
            // once and must cope with null.
            Refresh();
        }
    }

    private OnClickBuyEvent m_CallBackFunction;
    #endregion

    #region Methods

    public abstract void Refresh();

    public virtual void SimpleRefresh( )
    {

    }

    public void SetCallBack(OnClickBuyEvent method)
    {
        m_CallBackFunction = method;
    }

    public virtual void OnCkickBuy()
    {
        if (m_CallBackFunction != null)
        {
            m_CallBackFunction();
        }
    }


    
    #endregion

    public delegate void OnClickBuyEvent();
}
