/*
 * Extension helpers that run an action per element, find the first matching index, and convert
 * between Dictionary and lists of key-value pairs; Sort combines the conversions to reorder a
 * dictionary's entries.
 */
using System;
using System.Collections.Generic;

public static class cLinqExtention
{
    /// <summary>
    /// Foreach IEnumerator
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (T item in items)
        {
            action(item);
        }
    }

    /// <summary>
    /// Find Index of IEnumerator
    /// </summary>
    public static int FindIndex<T>(this IEnumerable<T> items, System.Func<T, bool> predicate) 
    {
        int i = 0;
        foreach (var item in items)
        {
            // Returns the zero-based position of the first element that matches, or -1 when none
            // match or the sequence is empty.
            if(predicate(item))
                return i;
            i++;
        }
        return -1;
    }

    /// <summary>
    /// Dictionary를 List로 변환
    /// </summary>
    public static List<KeyValuePair<TKey, TValue>> ToList<TKey, TValue>(this Dictionary<TKey, TValue> items) 
    {
        var result = new List<KeyValuePair<TKey, TValue>>();
        foreach (var i in items)
        {
            result.Add(i);
        }
        return result;
    }

    /// <summary>
    /// List를 Dictionary로 변환
    /// </summary>
    public static Dictionary<TKey, TValue> ToDict<TKey, TValue>(this List<KeyValuePair<TKey, TValue>> items) 
    {
        var result = new Dictionary<TKey, TValue>();
        foreach (var i in items)
        {
            // Dictionary.Add throws on a duplicate key, so the list must hold each key only once.
            result.Add(i.Key, i.Value);
        }
        return result;
    }

    /// <summary>
    /// Dictionary를 Sort하여 반환
    /// </summary>
    public static Dictionary<TKey, TValue> Sort<TKey, TValue>(this Dictionary<TKey, TValue> items, System.Func<KeyValuePair<TKey, TValue>, KeyValuePair<TKey, TValue>, int> predicate) 
    {
        // Copies to a list, sorts it with predicate as the comparer, and builds a new Dictionary
        // by inserting entries in that order; the input dictionary is not modified.
        var list = items.ToList<TKey, TValue>();
        list.Sort(delegate(KeyValuePair<TKey, TValue> x, KeyValuePair<TKey, TValue> y)
        {
            return predicate.Invoke(x, y);
        });
        var sorted = list.ToDict<TKey, TValue>();
        return sorted;
    }
}
