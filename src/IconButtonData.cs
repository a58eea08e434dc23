using UnityEngine;

/// <summary>
/// What an IconButton shows: its keys (position and id), label, icon and state.
/// </summary>
public class IconButtonData
{
    public int key;
    public string sKey;
    public string text;
    public Sprite icon;
    public bool locked;
    public bool selected;
    public int unlockLevel;
    public bool newComponent;
}
