/*
 * Empty component type for shop grid items, built on CacheObject.
 */
using UnityEngine;

public class ShopGridItem_EventHandler : CacheObject {

}
