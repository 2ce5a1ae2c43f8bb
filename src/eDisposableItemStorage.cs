using UnityEngine;

/// <summary>
/// Only the inventory value is pinned to zero; the post box follows it as 1.
/// </summary>
public enum eDisposableItemStorage

{
	DISPOSABLE_ITEM_INVENTORY = 0, //DB에저장한 인벤토리 
	DISPOSABLE_ITEM_POST_BOX, // 우편함
	
}
