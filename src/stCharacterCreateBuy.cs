/*
 * Three integers: an index, an item ID and an item count.
 */
using UnityEngine;

public struct stCharacterCreateBuy
{
	public int INDEX;
	public int ITEM_ID;
	public int ITEM_COUNT;
}
