/*
 * Device type codes with explicit values: Unknown is 0, IOS is 10 and AOS is 20.
 */
using UnityEngine;

public enum eDeviceType
{
	Unknown = 0,
	IOS	= 10,
	AOS = 20,
}
