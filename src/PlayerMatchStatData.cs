/*
 * Serializable per-match counters for one player: kills, assists, deaths, two separate kill and
 * headshot pairs, a win flag and match time.
 */
using UnityEngine;


[System.Serializable]
public class PlayerMatchStatData
{
    public int killCount;
    public int assist;
    public int assistScore;
    public int deathCount;
    public int pKillCount;
    public int pHeadShotCount;
    public int sKillCount;
    public int sHeadShotCount;
    // 0 if lost, 1 if won
    public int WinFlag;
    public int MatchTime;
}
