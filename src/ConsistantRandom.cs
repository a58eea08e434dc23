/// <summary>
/// A seeded generator of its own, so every client makes the same sequence from the same seed.
/// </summary>
public class ConsistantRandom
{
    private uint state;

    public ConsistantRandom(int seed)
    {
        state = (uint)seed ^ 0x9E3779B9u;
        if (state == 0)
        {
            state = 1;
        }
    }

    /// <summary>
    /// An int in [min, max); min when max is not above it.
    /// </summary>
    public int Next(int min, int max)
    {
        state ^= state << 13;
        state ^= state >> 17;
        state ^= state << 5;

        if (max <= min)
        {
            return min;
        }

        return min + (int)(state % (uint)(max - min));
    }
}
