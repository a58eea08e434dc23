/*
 * Serializable records for a character: Character pairs its CharacterData with the chosen model
 * and material indices, and CharacterObject lists body and beard materials for one player object.
 */
using System;
using UnityEngine;

[Serializable]
public class Character
{
    public CharacterData data;
    public int modelIndex = 0;

    public int matIndex = 0;

    public Character()
    {
    }

    /// <summary>
    /// Returns the character ID from data, so data must be assigned before this is called.
    /// </summary>
    public override string ToString()
    {
        return data.characterID;
    }
}

[Serializable]
public class CharacterData
{
    public string characterID;
    public bool unlocked;
}

[Serializable]
public class CharacterObject
{
    public GameObject playerGO;
    public System.Collections.Generic.List<CharacterMat> materials;

    [Serializable]
    public class CharacterMat
    {
        public Material bodyMat;
        public Material beardMat;
    }
}
