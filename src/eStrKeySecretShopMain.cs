/// <summary>
/// Four internal secret-shop string keys, valued 0 to 3.
/// </summary>
internal enum eStrKeySecretShopMain
{
	STRING_SECRET_SHOP_REMAIN_GOODS_TOOLTIP,
	STRING_SECRET_SHOP_TIP_TOOLTIP,
	STRING_SECRET_SHOP_BUY_COST_TOOLTIP,
	STRING_SECRET_SHOP_NO_GOODS_REMAINED
}
