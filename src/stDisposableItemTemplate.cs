/*
 * Keyed item grant: item ID, count, limit, storage target, and postbox title, message and icon
 * strings.
 */
using UnityEngine;

public struct stDisposableItemTemplate
{
	public string KEY;
    
    public int ITEM_ID;

	public int ITEM_COUNT;

	public int LIMIT;

	public eDisposableItemStorage ITEM_STORAGE;

	public string strPostBoxTitle;

	public string strPostBoxMessage;

	public string strPostBoxIconName;
}
