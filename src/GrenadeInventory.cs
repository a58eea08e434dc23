/*
 * Tracks a player's grenade count and a throw cooldown, and pushes each count change to the
 * SlideSelector display; TryToThrow starts the cooldown, Throw spends one grenade.
 */
using ControlFreak2;
using System;
using UnityEngine;

[System.Serializable]
public class GrenadeInventory
{
    public string grenadePrefab = "Grenade"; // i use a string because PhotonNetwork.Instantiate expect a string no matter what
    public int amount;
    public float minimumThrowRate = 1;

    float lastThrowTime;
    public bool canThrow()
    {
        // With minimumThrowRate 1 and a try at time 5, throwing is allowed again only after time
        // 6.
        return ((amount > 0) && ((Time.time) > (lastThrowTime + minimumThrowRate)));
    }

    public void Initialize()
    {
        lastThrowTime = 0;
        amount = 2;

        if (SlideSelector.GetInstance() != null)
            SlideSelector.GetInstance().UpdateGrenadeCount(amount);
    }

    public void TryToThrow()
    {
        lastThrowTime = Time.time;
    }

    public void Throw()
    {
        if (amount == 0)
            return;

        amount--;
        SlideSelector.GetInstance().UpdateGrenadeCount(amount);
    }
}
