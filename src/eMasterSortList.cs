/*
 * Two members: SORT_LIST is explicitly 0 and SORT_STRING is 1.
 */
using UnityEngine;

public enum eMasterSortList
{
    SORT_LIST = 0,
    SORT_STRING,
}
