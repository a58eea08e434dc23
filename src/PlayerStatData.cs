/*
 * Serializable running totals for a player: level, XP, kills and deaths.
 */
using UnityEngine;

[System.Serializable]
public class PlayerStatData
{
    public int Level;
    public int XP;
    public int KillCount;
    public int DeathCount;
}
