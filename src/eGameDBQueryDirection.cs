/*
 * Game DB query kinds: None is 0, then Get through GetRDB are 1 to 6.
 */
using UnityEngine;

public enum eGameDBQueryDirection
{
	None,
	Get,
	GetAll,
	Set,
	Delete,
	Bulk,
	GetRDB,
}
