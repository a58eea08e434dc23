using System.Collections.Generic;

/// <summary>The character sets as the CharacterManager inspector holds them. The free set is ticked
/// unlocked: it is the one a new player owns, as nothing in the catalog or inventory grants it.</summary>
public static class Characters
{
    public static CharacterSetVariation Set(string baseSetName, CharacterSet.CharacterTag tag, int cost, params string[] ids)
    {
        List<CharacterSet> variations = new List<CharacterSet>();
        for (int i = 0; i < ids.Length; i++)
            variations.Add(new CharacterSet { ID = ids[i], Name = ids[i].Replace('_', ' '), characterTag = tag, variation = i + 1, enabled = true, unlocked = cost == 0, cost = cost });
        return new CharacterSetVariation { baseSetName = baseSetName, variations = variations };
    }
}
