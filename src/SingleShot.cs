/*
 * A single-shot gun: it fires one shot when the cooldown has passed, no reload is running and
 * rounds remain; otherwise, if the magazine is empty and reserve ammo remains, it starts a reload.
 */
using UnityEngine;

public class SingleShot : Gun
{
    public override bool Fire(bool skipRay)
    {
        return Single_Shot(skipRay);
    }

    bool Single_Shot(bool skipRay = false)
    {
        if (nextFireTime < Time.time && !_isReloading && roundsLeft > 0)
        {
            PlayFireSound();

            FireOneShot(skipRay);
            showMuzzleFlash();
            return true;
        }
        else
        {
            if (roundsLeft <= 0 && ammoReserve > 0 && !_isReloading)
            {
                inventory.ReloadWeapon();
            }
            return false;
        }
    }

}
