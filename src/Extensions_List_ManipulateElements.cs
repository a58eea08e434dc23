using System;
using System.Collections.Generic;
using UnityEngine;

public static class Extensions_List_ManipulateElements {
    /// <summary>
    /// Returns the same list so calls can be chained. Contains uses Equals and scans the list on
    /// every add.
    /// </summary>
    public static List<T> Add<T>(this List<T> baseList, T _element, bool _preventDuplicate) {
        if (!(_preventDuplicate && baseList.Contains(_element))) {
            baseList.Add(_element);
        }
        return baseList;
    }

    //Combine this object with another lists/arrays references
    //I should only use the ToArray()/ToList() method if the receiving end if that type
    //Otherwise it's wasted performance and memory to use it in the first place
    public static List<T> Add<T>(this List<T> baseList, List<T> list, bool _preventDuplicate = false) {
        // With _preventDuplicate, repeats inside the source are dropped too, while duplicates
        // already in baseList stay.
        foreach (T element in list) {
            baseList.Add(element, _preventDuplicate);
        }
        return baseList;
    }
    public static List<T> Add<T>(this List<T> baseList, T[] array, bool _preventDuplicate = false) {
        foreach (T element in array) {
            baseList.Add(element, _preventDuplicate);
        }
        return baseList;
    }

    ///<summary>
    ///_index is changed automatically if it's > _list.count
    ///The array is consumed by reference (does not create a new object)
    ///</summary>
    public static void Move<T>(this List<T> baseList, int oldIndex, ref int newIndex) {
        // Removal comes first, so newIndex is clamped against the shortened count. In a 5-item
        // list, moving to 9 gives 4, which is the last slot. newIndex must not be negative.
        var movedElement = baseList[oldIndex];
        baseList.RemoveAt(oldIndex);
        newIndex = newIndex.Max(baseList.Count);
        baseList.Insert(newIndex, movedElement);
    }
}
