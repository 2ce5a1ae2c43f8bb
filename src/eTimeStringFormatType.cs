/*
 * Unit flags from seconds to days are separate bits, so they can be combined with bitwise OR.
 */
using System;

[Flags]
public enum eTimeStringFormatType
{
	NONE = 0,
	SECONDS = 1,
	MINUTES = 2,
	HOURS = 4,
	DAYS = 8,
	COUNT = 9
}
