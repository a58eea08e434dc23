/*
 * Serializable reward tuning with Inspector defaults; the two Vector2 fields each hold a pair of
 * numbers, such as 20 and 100, rather than a position.
 */
using UnityEngine;

[System.Serializable]
public class UserReward
{
    public int levelUpCashReward = 100;
    public int cashBonusCashReward = 100;
    public int cashPerKill = 25;
    public int cashPerScore = 10;

    public Vector2 cashPerGame = new Vector2(20, 100);


    [Space(10)]
    public Vector2 xpRewardPerKill    = new Vector2(25, 50);
    public int weaponXpPerKill    = 25;
    public int xpPerScore             = 25;

    [Space(10)]
    public int    adPerSession          = 2;
}
