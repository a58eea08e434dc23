using UnityEngine;

namespace Invector
{
    /// <summary>
    /// Hands out each index once per pass in shuffled order, then reshuffles. Next and Range share
    /// one table and position; a call for other values rebuilds it.
    /// </summary>
    public class vFisherYatesRandom
    {
        private int[] randomIndices;
        private int randomIndex;
        private int prevValue = -1;

        /// <summary>
        /// Next value on the random sequence.
        /// </summary>
        /// <param name="len">Total number of values for this sequence.</param>
        public int Next(int len)
        {
            // A length of one or less always gives 0 and leaves the sequence untouched.
            if (len <= 1) return 0;
            // A new length or range rebuilds the table in order and starts a new pass.
            if (randomIndices == null || randomIndices.Length != len || System.Array.IndexOf(randomIndices, 0) < 0 || System.Array.IndexOf(randomIndices, len - 1) < 0)
            {
                randomIndex = 0;
                randomIndices = new int[len];
                for (int i = 0; i < randomIndices.Length; i++)
                {
                    randomIndices[i] = i;
                }
            }

            // when random index is 0, shuffle indices
            if (randomIndex == 0)
            {
                int countAux = 0;
                do
                {
                    // Each slot swaps with a random slot from itself to the end. Integer
                    // Random.Range excludes len, so the last slot is reachable only through
                    // earlier swaps.
                    for (int i = 0; i < len - 1; ++i)
                    {
                        int rnd = Random.Range(i, len);

                        if (rnd != i)
                        {
                            int aux = randomIndices[i];
                            randomIndices[i] = randomIndices[rnd];
                            randomIndices[rnd] = aux;
                        }
                    }

                    // Reshuffles up to 10 times so a new pass seldom opens with the value that
                    // closed the last one. After 10 tries the order is accepted anyway.
                    if (prevValue != randomIndices[0])
                    {
                        break;
                    }
                } while (++countAux < 10);
            }

            int next = randomIndices[randomIndex++];

            // After the last element, the next call starts a new shuffled pass.
            if (randomIndex >= randomIndices.Length)
            {
                randomIndex = 0;
            }

            prevValue = next;
            return next;
        }

        public int Range(int min, int max)
        {
            // Both bounds are inclusive, so Range(3, 5) draws from 3, 4 and 5.
            int len = max - min + 1;
            // An empty or single-value range returns max.
            if (len <= 1) return max;
            if (randomIndices == null || randomIndices.Length != len || System.Array.IndexOf(randomIndices, min) < 0 || System.Array.IndexOf(randomIndices, max) < 0)
            {
                randomIndex = 0;
                randomIndices = new int[len];
                for (int i = 0; i < randomIndices.Length; i++)
                {
                    randomIndices[i] = min + i;
                }
            }

            // when random index is 0, shuffle indices
            if (randomIndex == 0)
            {
                int countAux = 0;
                do
                {
                    for (int i = 0; i < len - 1; ++i)
                    {
                        int rnd = Random.Range(i, len);

                        if (rnd != i)
                        {
                            int aux = randomIndices[i];
                            randomIndices[i] = randomIndices[rnd];
                            randomIndices[rnd] = aux;
                        }
                    }

                    if (prevValue != randomIndices[0])
                    {
                        break;
                    }
                } while (++countAux < 10);
            }

            int next = randomIndices[randomIndex++];

            if (randomIndex >= randomIndices.Length)
            {
                randomIndex = 0;
            }

            prevValue = next;
            return next;
        }
    }
}
