/*
 * Inserts spaces before capital letters and wraps string.Split for a single separator.
 */
using System;
using UnityEngine;
public static class Extensions_String {
    public static string SpaceWords(this string s) {
        string newString = string.Empty;

        foreach (char c in s) {
            // Each capital gets a space in front, so "ABC" first becomes " A B C".
            if (char.IsUpper(c)) {
                newString += " ";
            }
            newString += c;
        }

        // A leading capital leaves a leading space, removed here: "HelloWorld" becomes "Hello
        // World".
        if (newString.Length > 0 && newString.Substring(0,1) == " ") {
            newString = newString.Substring(1, (newString.Length - 1));
        }

        return newString;
    }

    //The single quatation mark [ ' ] is single casted to c#
    public static string[] Split(this string s, char separator) {
        return s.Split(new char[] { separator });
    }

    public static string[] Split(this string s, string separator, StringSplitOptions options) {
        return s.Split(new string[] { separator }, options);
    }
}
