/*
 * Serializable data holders: one class with two integer counters, and one with two Photon
 * hashtables that its constructor creates empty.
 */
using System;

[Serializable]
public class PlayerKillStats
{
    public int kill;
    public int killed;
}

[Serializable]
public class RegisterKillData
{
    public ExitGames.Client.Photon.Hashtable deadPlayerHash;
    public ExitGames.Client.Photon.Hashtable killerHash;

    /// <summary>
    /// Both tables start empty rather than null, so callers can add entries right away.
    /// </summary>
    public RegisterKillData()
    {
        killerHash = new ExitGames.Client.Photon.Hashtable();
        deadPlayerHash = new ExitGames.Client.Photon.Hashtable();
    }
}
