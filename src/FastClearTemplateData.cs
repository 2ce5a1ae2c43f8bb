/// <summary>
/// Plain data holder for one fast-clear template: use and initial limits, a cost item id and count,
/// and title and tooltip text for a recovery purchase popup and a use popup. Each public property
/// reads and writes one private field with no checks.
/// </summary>
public class FastClearTemplateData
{
	/// <summary>
	/// Accessed through USE_MAX_COUNT; the numeric fields stay 0 until they are set.
	/// </summary>
	private int m_nUseMaxCount;
	private int m_nInitMaxCount;
	private int m_nCostItemID;
	private int m_nCostItemCount;
	private int m_nPackageCount = 0;

	/// <summary>
	/// Backs TEMPLATE_ID; the string fields start as empty strings, so unset text reads as ""
	/// rather than null.
	/// </summary>
	private string m_strKey = string.Empty;
	private string m_strRecoveryGrowTableID = string.Empty;
	/// <summary>
	/// Backs RECOVERY_BUY_TITLE.
	/// </summary>
	private string m_strRecoveryTitle = string.Empty;
	private string m_strRecoveryToolTip_1 = string.Empty;
	private string m_strRecoveryToolTip_2 = string.Empty;
	private string m_strRecoveryToolTip_3 = string.Empty;

	/// <summary>
	/// Backs USE_TITLE, and the two popup tooltip fields below back USE_TOOLTIP_1 and
	/// USE_TOOLTIP_2.
	/// </summary>
	private string m_strPopupTitle = string.Empty;
	private string m_strPopupToolTip_1 = string.Empty;
	private string m_strPopupToolTip_2 = string.Empty;
	
	public string TEMPLATE_ID
	{
		get { return m_strKey; }
		set { m_strKey = value; }
	}

	public int USE_MAX_COUNT
	{
		get { return m_nUseMaxCount; }
		set { m_nUseMaxCount = value; }
	}

	public int INIT_MAX_COUNT
	{
		get { return m_nInitMaxCount; }
		set { m_nInitMaxCount = value; }
	}

	public int COST_ITEM_ID
	{
		get { return m_nCostItemID; }
		set { m_nCostItemID = value; }
	}

	public int COST_ITEM_COUNT
	{
		get { return m_nCostItemCount; }
		set { m_nCostItemCount = value; }
	}

	public string RECOVERY_GROW_TABLE_ID
	{
		get { return m_strRecoveryGrowTableID; }
		set { m_strRecoveryGrowTableID = value; }
	}

	public string RECOVERY_BUY_TITLE
	{
		get { return m_strRecoveryTitle; }
		set { m_strRecoveryTitle = value; }
	}

	public string RECOVERY_BUY_TOOLTIP_1
	{
		get { return m_strRecoveryToolTip_1; }
		set { m_strRecoveryToolTip_1 = value; }
	}

	public string RECOVERY_BUY_TOOLTIP_2
	{
		get { return m_strRecoveryToolTip_2; }
		set { m_strRecoveryToolTip_2 = value; }
	}

	public string RECOVERY_BUY_TOOLTIP_3
	{
		get { return m_strRecoveryToolTip_3; }
		set { m_strRecoveryToolTip_3 = value; }
	}

	public string USE_TITLE
	{
		get { return m_strPopupTitle; }
		set { m_strPopupTitle = value; }
	}

	public string USE_TOOLTIP_1
	{
		get { return m_strPopupToolTip_1; }
		set { m_strPopupToolTip_1 = value; }
	}

	public string USE_TOOLTIP_2
	{
		get { return m_strPopupToolTip_2; }
		set { m_strPopupToolTip_2 = value; }
	}

}
