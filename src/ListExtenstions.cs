/*
 * List helpers: the AddMany overloads append elements in their given order, Shuffle reorders a
 * list in place, and Copy returns a new list holding the same elements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ListExtenstions
{
    public static void AddMany<T>(this List<T> list, List<T> elements)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            list.Add(elements[i]);
        }
    }

    public static void AddMany<T>(this List<T> list, params T[] elements)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            list.Add(elements[i]);
        }
    }

    public static void Shuffle<T>(this List<T> list) {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // Unity's integer Range excludes its max, so k runs from 0 to n inclusive and an
            // element may stay in place; lists of 0 or 1 items are left untouched.
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static List<T> Copy<T> (this List<T> list) {
        List<T> result = new List<T>();
        for (int i = 0; i < list.Count; i++)
        {
            result.Add(list[i]);
        }
        return result;
    }
}
