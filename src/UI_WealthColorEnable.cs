/*
 * Colours a wealth label by whether the player holds enough of a required item. It uses the
 * label's own colour when the player has enough, and a disable colour when the player is short;
 * that colour is red unless a game setting supplies RGB components. The caller sets the
 * requirement through a SetWealthItem overload, which chooses whether the held count comes from an
 * item id or a wealth subtype, and then calls Refresh. Refresh(int) compares a supplied count
 * instead. Init runs once, from Awake or from the first Refresh.
 */
using UnityEngine;

public class UI_WealthColorEnable : CacheObject {

	/// <summary>
	/// Captured from the label in Init or SetLabel; ResetColor restores the enable colour from it.
	/// </summary>
	UnityEngine.Color m_OriginalColor = UnityEngine.Color.white;

	UnityEngine.Color m_EnableColor = UnityEngine.Color.white;
	UnityEngine.Color m_DisableColor = UnityEngine.Color.red;

	[SerializeField]
	UILabel m_WealthLabel;

	int	m_nWealthRequireItemId;
	int m_nWealthRequireCount;
	eWealthColorItemType 		m_eWealthColorItemType;
	/// <summary>
	/// Used when the type is E_ITEM_SUB_TYPE but the subtype overload has not been called.
	/// </summary>
	eItemSubTypeData  m_eWealthItemSubType = eItemSubTypeData.E_ITEM_SUB_TYPE_WEALTH_CASH;

	bool m_bInit = false;

	public eWealthColorItemType WEALTH_COLOR_ITEM_TYPE { set { m_eWealthColorItemType = value; } get{ return m_eWealthColorItemType; } }			

	void Awake()
	{
		if(!m_bInit)
			Init();
	}

	/// <summary>
	/// Reads the setting as 0–255 components through HavanaGlobal.GetVector3; for example, 255,
	/// 128, 0 gives Color(1, 0.502, 0). An empty setting keeps the current disable colour.
	/// </summary>
	void Init()
	{		
		if(m_WealthLabel != null)
		{
			m_OriginalColor = m_WealthLabel.color;			
		}      
        m_EnableColor = m_OriginalColor;

		string strDisable = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.REQUIREMENT_UNSATISFY_STRING_COLOR);
		if(string.IsNullOrEmpty(strDisable) == false)
		{
			Vector3 temp = HavanaGlobal.GetVector3(strDisable);		
			m_DisableColor = new UnityEngine.Color((float)temp.x / 255f, (float)temp.y / 255f, (float)temp.z / 255f);		
		
		}
		m_bInit = true;

		}

	/// <summary>
	/// If Init has not run yet, the first Refresh overwrites colours set here.
	/// </summary>
	public void SetDisableColor(UnityEngine.Color color)
	{
		m_DisableColor = color;
	}

	public void SetEnableColoir(UnityEngine.Color color)
	{
		m_EnableColor = color;
	}

	/// <summary>
	/// Unlike Init, falls back to red when the setting is empty.
	/// </summary>
	public void ResetColor()
	{
		m_EnableColor = m_OriginalColor;

		string strDisable = BaseManager<GameSetting>.Instance.GetGameData(eSettingData.REQUIREMENT_UNSATISFY_STRING_COLOR);
		if(string.IsNullOrEmpty(strDisable) == false)
		{
			Vector3 temp = HavanaGlobal.GetVector3(strDisable);		
			m_DisableColor = new UnityEngine.Color((float)temp.x / 255f, (float)temp.y / 255f, (float)temp.z / 255f);		
		}
		else
		{
			m_DisableColor = UnityEngine.Color.red;
		}
	}

	public void SetWealthItem(int nItemId, int nItemCount, bool bTypeChange = true)
	{
		m_nWealthRequireItemId = nItemId;
		m_nWealthRequireCount = nItemCount;

		// With bTypeChange false, only the id and count change, and Refresh keeps reading from the
		// previously selected source.
		if(bTypeChange)
			m_eWealthColorItemType = eWealthColorItemType.E_ITEM_ID;
	}

	public void SetWealthItem(eItemSubTypeData nItemSubType, int nItemCount, bool bTypeChange = true)
	{		
		m_eWealthItemSubType = nItemSubType;
		m_nWealthRequireCount = nItemCount;

		if(bTypeChange)
			m_eWealthColorItemType = eWealthColorItemType.E_ITEM_SUB_TYPE;
	}

	/// <summary>
	/// Takes the new label's colour as the original, but m_EnableColor follows it only after Init
	/// or ResetColor.
	/// </summary>
	public void SetLabel(UILabel label, bool bChangeOriganalColor = false)
	{
		m_WealthLabel = label;

		if(m_WealthLabel != null)
		{
			m_OriginalColor = m_WealthLabel.color;			
		}             		      
	}

	public void Refresh()
	{
		if(!m_bInit)
			Init();

		if(m_WealthLabel == null)
			return;

		// Stays 0 for any other type value, so any positive required count shows the disable
		// colour.
		int nSelfWealthItemCount = 0;
		if(m_eWealthColorItemType == eWealthColorItemType.E_ITEM_ID)
		{
			nSelfWealthItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(m_nWealthRequireItemId);		
		}
		else if(m_eWealthColorItemType == eWealthColorItemType.E_ITEM_SUB_TYPE)
		{
			nSelfWealthItemCount = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetWealthItemCount(m_eWealthItemSubType);		
		}
			// True when the held count is below the requirement: holding 3 against 5 picks
			// m_DisableColor, and holding 5 or more picks m_EnableColor.
			bool bHaveEnoughWealth = false;
		if(nSelfWealthItemCount < m_nWealthRequireCount)
			bHaveEnoughWealth = true;

        m_WealthLabel.color = bHaveEnoughWealth ? m_DisableColor : m_EnableColor;
    }

    /// <summary>
    /// Makes the same comparison, using the caller's count instead of the inventory.
    /// </summary>
    public void Refresh(int nVirtualCount)
    {
        if (!m_bInit)
            Init();

        if (m_WealthLabel == null)
            return;

        int nSelfWealthItemCount = nVirtualCount;
        bool bHaveEnoughWealth = false;
        if (nSelfWealthItemCount < m_nWealthRequireCount)
            bHaveEnoughWealth = true;

        m_WealthLabel.color = bHaveEnoughWealth ? m_DisableColor : m_EnableColor;
    }
}
