/*
 * Five integers: reset items, their counts, and a ticket reset maximum.
 */
using UnityEngine;

public struct stArenaSettingData
{
	public int ENEMY_LIST_RESET_ITEM;
	public int ENEMY_LIST_RESET_ITEM_COUNT;
	public int TICKET_RESET_MAX_COUNT;
	public int TICKET_RESET_ITEM;
	public int TICKET_RESET_ITEM_COUNT;
}
