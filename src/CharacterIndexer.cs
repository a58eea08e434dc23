/// <summary>
/// Points at one character: its variation id and the set it belongs to.
/// </summary>
[System.Serializable]
public class CharacterIndexer
{
    public string characterID;
    public string baseSetName;
}
