/*
 * Grid cell that shows one OwnPackageBaseData. Assigning OWN_PACKAGE_DATA stores it and runs the
 * Init hook. Refresh destroys the cell when the data or its key is missing, and otherwise sets the
 * icon sprite and the name from StringTable.
 */
using UnityEngine;

public class baseUsePackageGridItem : CacheObject
{
	[SerializeField]
	protected	UISprite	m_Icon;
	
	[SerializeField]
	protected	UILabel		m_NameLebel;

	protected OwnPackageBaseData		m_PackageData;

	/// <summary>
	/// Hides object.GetType; the base NONE value makes OnClickItem return without doing anything.
	/// </summary>
	public virtual eUsePackageGridItemType GetType() { return eUsePackageGridItemType.NONE; }

	public	OwnPackageBaseData OWN_PACKAGE_DATA
	{
		set
		{
			m_PackageData = value;
			
			Init();
		}

		get
		{
			return m_PackageData;
		}
	}	

	protected virtual void Init()
	{

	}

	public virtual void Refresh()
	{
		if ( CheckValidData() == false )
		{
			Destroy(this.SelfObject);
			return;
		}

		if (		m_Icon != null 	)	{ m_Icon.spriteName =  m_PackageData.strIconName	; }
		if (	m_NameLebel != null	)	{ m_NameLebel.text	= BaseManager<StringTable>.Instance.GetString ( m_PackageData.strPackageName  );	}
	}

	public virtual bool CheckValidData()
	{
		if ( m_PackageData == null )
			return false;

		if ( string.IsNullOrEmpty(m_PackageData.strKey) )
			return false;

		return true;
	}

	public virtual void OnClickItem()
	{
		if ( GetType() == eUsePackageGridItemType.NONE )
			return;
	}

}
