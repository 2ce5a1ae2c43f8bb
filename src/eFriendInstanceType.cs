/*
 * Friend relation kinds with explicit values 0 through 3.
 */
using UnityEngine;

public enum eFriendInstanceType
{
	NONE = 0,
	FRIEND = 1,
	RECV_REQUEST = 2,
	SEND_REQUEST = 3,
}
