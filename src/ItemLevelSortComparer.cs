/*
 * Sorts integers in descending order: larger values compare as smaller, and equal values as zero.
 */
using System.Collections;
using System.Collections.Generic;

internal class ItemLevelSortComparer : IComparer<int>
{
    public ItemLevelSortComparer()
    {

    }

    public int Compare(int x, int y)
    {
        if (x == y) return 0;

        return (x > y) ? -1 : 1;
    }
}
