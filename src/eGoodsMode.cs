/*
 * Goods display modes: NORMAL is explicitly 0, then world map, character and item follow.
 */
using UnityEngine;

public enum eGoodsMode
{
	E_GOODS_MODE_NORMAL			= 0,
	E_GOODS_MODE_WORLD_MAP ,
	E_GOODS_MODE_CHARACTER , 
	E_GOODS_MODE_ITEM ,
}
