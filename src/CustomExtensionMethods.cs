using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splits a list, in order, into consecutive groups; every item lands in exactly one group.
/// </summary>
public static class CustomExtensionMethods
{
    // Groups of groupSize items; the last group holds what is left, for example 10 items in
    // groups of 4 gives 4, 4 and 2.
    public static List<List<T>> DivideList<T>(this List<T> list, int groupSize)
    {
        List<List<T>> groups = new List<List<T>>();
        for (int i = 0; i < list.Count; i += groupSize)
        {
            groups.Add(list.GetRange(i, Mathf.Min(groupSize, list.Count - i)));
        }
        return groups;
    }

    // Groups of minSize to maxSize items, each size drawn at random; the last group may be
    // smaller.
    public static List<List<T>> DivideListRandomly<T>(this List<T> list, int minSize, int maxSize)
    {
        List<List<T>> groups = new List<List<T>>();
        int i = 0;
        while (i < list.Count)
        {
            int size = Mathf.Min(Random.Range(minSize, maxSize + 1), list.Count - i);
            groups.Add(list.GetRange(i, size));
            i += size;
        }
        return groups;
    }
}
