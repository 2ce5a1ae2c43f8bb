/*
 * Grade, priority, item ID and item count integers for option changes.
 */
using UnityEngine;

public struct stOptionChangeRequire
{
	public int				nGrade;
	public int				nPriority;
	public int				nItemID;
	public int				nItemCount;
}
