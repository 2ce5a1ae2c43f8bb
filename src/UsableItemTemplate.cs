/*
 * Usable item template holding static ability IDs and lottery IDs. It resolves lotteries through
 * LotteryTemplateManager to count package items or to find a sample item's restrict category.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class UsableItemTemplate : BaseItemTemplate
{
	List<int>		m_listStaticAbility	= new List<int>();
	List<string>	m_listLotteryId		= new List<string>();

	public UsableItemTemplate()
	{

	}

	public	List<string>	LOTTERY_ID
	{
		get { return m_listLotteryId; }
		set { m_listLotteryId = value; }
	}

	public void AddStaticAbility( List<string> arrayData   )
	{
		foreach( string data in arrayData )
		{
			// Each string is parsed with Convert.ToInt32, which throws on non-numeric text; values
			// are appended to earlier ones.
			m_listStaticAbility.Add( System.Convert.ToInt32( data ) );
		}
	}

	public List<int>	GetStaticAbility()	{ return m_listStaticAbility; }

	public int LotteryItemCount()
	{
		int		nResult = 0;
		
		for ( int i = 0; i < LOTTERY_ID.Count; ++i )
		{
			LotteryTemplate	lotteryTemplate = BaseManager<LotteryTemplateManager>.Instance.GetLotteryTemplate( LOTTERY_ID[i] );
			// Lottery IDs with no template are skipped, not counted.
			if ( lotteryTemplate != null )
				nResult += lotteryTemplate.PACKAGE_COUNT;
		} 
		
		return nResult; 
	}

	public eItemRestrictCategory ? GetSlotCategory( int classIndex )
	{
		int[]	arrayTemp = new int[2];
		arrayTemp[0] = 0;
		arrayTemp[1] = classIndex;
		// Uses only the first lottery ID and the first package item; LOTTERY_ID and the package
		// list must be non-empty and the lottery must resolve, or this throws.
		LotteryTemplate lotteryTemplate = BaseManager<LotteryTemplateManager>.Instance.GetLotteryTemplate( LOTTERY_ID[0] );
		List<ItemPackageInfo>	listItem = BaseManager<ItemPackageManager>.Instance.GetPackageItemList( lotteryTemplate.PACKAGE_ID, ePackageDataType.E_ITEM_PACKAGE_DATA_ITEM );

		BaseItemTemplate	baseItemTemplate = BaseManager<ItemPackageManager>.Instance.GetSampleItem( listItem[0], arrayTemp );
		if ( baseItemTemplate == null )
			return null;
		
		return baseItemTemplate.RestrictCategory;
	}

}
