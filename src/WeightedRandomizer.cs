/*
 * Picks a key from a dictionary at random, with each key's chance proportional to its integer
 * weight.
 */
using System;
using System.Collections.Generic;

public static class WeightedRandomizer
{
    public static WeightedRandomizer<R> From<R>(Dictionary<R, int> spawnRate)
    {
        return new WeightedRandomizer<R>(spawnRate);
    }

}
public class WeightedRandomizer<T>
{
    private Dictionary<T, int> _weights;
    private static Random _random = new Random();

    public WeightedRandomizer(Dictionary<T, int> weights)
    {
        // Keeps the caller's dictionary itself, so later changes to it affect later draws.
        _weights = weights;
    }
    public T TakeOne()
    {
        List<KeyValuePair<T, int>> itemWeightIndex = Sort(_weights);

        int weightTotal = 0;
        // garante nunca ler menor, mesmo que peso seja 0 
        foreach (var item in _weights)
        {
            weightTotal += item.Value;
        }
        // The draw lies in [0, total); with {A:1, B:3}, a draw of 0 picks A and 1 to 3 pick B.
        // Zero-weight keys are never picked while the total is positive. An all-zero total draws
        // 0, nothing matches, and the last sorted key is returned, while an empty dictionary
        // throws when that last entry is read.
        int randomTakeHead = _random.Next(0, weightTotal);
        T result = itemWeightIndex[itemWeightIndex.Count - 1].Key;


        foreach (KeyValuePair<T, int> item in itemWeightIndex)
        {
            if (randomTakeHead < item.Value)
            {
                result = item.Key;
                break;
            }
            randomTakeHead = randomTakeHead - item.Value;
        }
       
        return result;
    }
    private List<KeyValuePair<T, int>> Sort(Dictionary<T, int> weights)
    {
        List<KeyValuePair<T, int>> weightIndex = new List<KeyValuePair<T, int>>(weights);

        weightIndex.Sort(delegate (KeyValuePair<T, int> firstPair, KeyValuePair<T, int> nextPair)
        {
            return firstPair.Value.CompareTo(nextPair.Value);
        });
        return weightIndex;
    }
}
