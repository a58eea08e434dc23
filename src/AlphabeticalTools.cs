using UnityEngine;

public static class AlphabeticalTools
{
    /// <summary>
    /// Examples: 0 gives "A", 25 gives "Z", 26 gives "BA", 27 gives "BB", 676 gives "BAA". Negative input throws in
    /// Substring.
    /// </summary>
    public static string ConvertNumberToAlphabet(int number)
    {
        string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        int modNumber = number % 26;
        string output = alphabet.Substring(modNumber, 1);
        int wholeNumber = number / 26;
        while (wholeNumber > 0)
        {
            output = output.Insert(0, alphabet.Substring(wholeNumber % 26, 1));
            wholeNumber /= 26;
        }

        return output;
    }
}
