/*
 * Internal pair of a static package ID and shop template data.
 */
using UnityEngine;

	
internal struct stMakeShopTemplatePackageInfo
{
	public string strStaticPackageID;
	
	public ShopTemplateData shopTemplateData;
}
