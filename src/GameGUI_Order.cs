/*
 * Lets the player mark sub-characters of the logged-in user's main swap character as order targets
 * in a MasterOrder, with one selection marker per slot. Each slot click toggles that character's
 * membership and then _SelectCheck rebuilds the markers from the MasterOrder state. OnClickOrder
 * hands a touch to the MasterOrder. IsSelectMode reports whether any target is held, which the
 * touch handler uses to decide whether a release issues an order.
 */
#pragma warning disable 1591

using UnityEngine;


public class GameGUI_Order : CacheObject {

    [SerializeField]
    Material m_SilhouetteMaterial;

    [SerializeField]
    GameObject[] m_SelectObject;

    MasterOrder m_MasterOrder = new MasterOrder();
    public MasterOrder Master_Order
    {
        get { return m_MasterOrder; }
    }

    BaseSwapCharacter m_swapCharacter;
    /// <summary>
    /// Fetched lazily for the logged-in user and kept once it is non-null.
    /// </summary>
    public BaseSwapCharacter SWAP_CHARACTER
    {
        get
        {
            if (m_swapCharacter == null)
            {
                m_swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
            }
            return m_swapCharacter;
        }
    }


    void Awake()
    {
        if (null != m_MasterOrder)
        {
            m_MasterOrder.SetSilhouettematerial(m_SilhouetteMaterial);
        }
        // Markers start hidden, and only _SelectCheck turns them on.
        _AllUnCheck();
    }

    
    void _AllUnCheck()
    {
        if (m_SelectObject != null)
        {
            for (int i = 0; i < m_SelectObject.Length; i++)
            {
                if (m_SelectObject[i] == null)
                    continue;

                m_SelectObject[i].SetActive(false);
            }
        }
    }

	/// <summary>
	/// Hides every marker, then shows marker i for each sub-character at index i that is an order
	/// target. Indices beyond the marker array get no marker.
	/// </summary>
	public void _SelectCheck()
	{
		_AllUnCheck();
		if(SWAP_CHARACTER == null)
			return;
		
		GameCharacter[] subchar = SWAP_CHARACTER.GetSubCharacter();
		if(null == subchar) return;
		
		for(int i = 0 ; i < subchar.Length ; ++i)
		{
            GameCharacter gchar = subchar[i];
			if(gchar == null)
				continue;
			
            if(m_MasterOrder.IsOrderTarget(gchar))
			{
			   if(m_SelectObject.Length > i && m_SelectObject[i] != null)
			      m_SelectObject[i].SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Returns null when there is no swap character, no sub-character array, the index is out of
	/// range, or the element is not a GameCharacter.
	/// </summary>
	GameCharacter _GetSubCharacter(int nIndex)
	{
		if(SWAP_CHARACTER == null)
			return null;
		
		var subchar = SWAP_CHARACTER.GetSubCharacter() as BaseObject[];
		if(null == subchar) return null;
		
		if(subchar.Length <= nIndex) 
			return null;
		
		return subchar[nIndex] as GameCharacter;
	}

	/// <summary>
	/// Toggles slot 0: adds the character if it is not a target, otherwise removes it. The next
	/// three handlers do the same for slots 1 to 3.
	/// </summary>
	public void OnClickMasterSelect_1()
	{
		GameCharacter gchar = _GetSubCharacter(0);
		if(gchar == null)
			return;
		
		if(!m_MasterOrder.IsOrderTarget(gchar))
			m_MasterOrder.AddOrderTarget(gchar);
		else 
			m_MasterOrder.RemoveOrderTarget(gchar);
		
		_SelectCheck();
	}

	public void OnClickMasterSelect_2()
	{
		var gchar = _GetSubCharacter(1);
		if(gchar == null)
			return;
		
		if(!m_MasterOrder.IsOrderTarget(gchar))
			m_MasterOrder.AddOrderTarget(gchar);
		else 
			m_MasterOrder.RemoveOrderTarget(gchar);
		
		_SelectCheck();
	}

	public void OnClickMasterSelect_3()
	{
		var gchar = _GetSubCharacter(2);
		if(gchar == null)
			return;
		
		if(!m_MasterOrder.IsOrderTarget(gchar))
			m_MasterOrder.AddOrderTarget(gchar);
		else 
			m_MasterOrder.RemoveOrderTarget(gchar);

        _SelectCheck();
	}

	public void OnClickMasterSelect_4()
	{
		var gchar = _GetSubCharacter(3);
		if(gchar == null)
			return;
		
		if(!m_MasterOrder.IsOrderTarget(gchar))
			m_MasterOrder.AddOrderTarget(gchar);
		else 
			m_MasterOrder.RemoveOrderTarget(gchar);
		
		_SelectCheck();
	}

	/// <summary>
	/// Drops every target, and the refresh then hides all markers.
	/// </summary>
	public void OnClickClear()
	{
        m_MasterOrder.ClearOrderTarget();

        _SelectCheck();
	}

	public bool IsSelectMode()
	{
		// True as soon as at least one target is held.
		int nCount = m_MasterOrder.OrderTargetCount();
		if(nCount > 0)
			return true;
		
		return false;
	}

	public void OnClickOrder()
	{
        // The MasterOrder handles the touch, and the markers are then refreshed because its
        // targets may have changed.
        m_MasterOrder.TouchEvent();
	
	    _SelectCheck();
	}
	
	
	
}
