/*
 * Acts as one package shop tab in a scroll list, showing its index number and passing its TabKey
 * to the shop handler when clicked. After a click, or when the name is set, the tab checks its
 * toggle only if the handler reports TabKey as the selected tab. The toggle is only ever switched
 * on here; nothing in this class switches it off.
 */
using UnityEngine;
public class UI_MainPackageTab_EventHandler : BaseScrollItem
{
	readonly string TapName = "STRING_";

    [SerializeField]
    private UILabel m_GridName;
    [SerializeField]
    private UILabel m_DiableGridName;
    [SerializeField]
    private UIToggle m_Toggle;

    private UI_MainPackageShop_EventHandler m_PackageShopHandler;
    public UI_MainPackageShop_EventHandler PackageShopHandler
    {
        get { return m_PackageShopHandler; }
        set { m_PackageShopHandler = value; }
    }
    public string TabKey
    {
        get;
        set;
    }
    /// <summary>
    /// Both labels get the same number text, and the disabled-state label is written only when the
    /// main label exists.
    /// </summary>
    public void SetName(int nIndex)
    {
        if( m_GridName != null)
        {
            string strIndex = nIndex.ToString();
            m_GridName.text = strIndex;
            if(m_DiableGridName != null)
            {
                m_DiableGridName.text = strIndex;
            }
        }

        if( PackageShopHandler != null && PackageShopHandler.IsSelectedTabItem( TabKey ) == true )
        {
            if( m_Toggle != null )
            {
                m_Toggle.Set( true, true );
            }
        }

	}

    public void OnClickProductTab()
    {
        if( PackageShopHandler == null )
        {
            return;
        }

		// The handler is told about the click first, so the selection check in SetToggle runs
		// after the click has been passed on.
		PackageShopHandler.OnClickProductTab( TabKey );
		SetToggle();
    }

	public void SetToggle()
	{
		if( PackageShopHandler != null && PackageShopHandler.IsSelectedTabItem( TabKey ) == true )
		{
			if( m_Toggle != null )
			{
				m_Toggle.Set( true, true );
			}
		}
	}
}
