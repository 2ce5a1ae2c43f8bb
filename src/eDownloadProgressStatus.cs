/*
 * Download progress outcome: NONE is 0, OK is 1 and CANCEL follows as 2.
 */
using UnityEngine;

public enum eDownloadProgressStatus
{
	NONE = 0,
	OK	 = 1,
	CANCEL
}
