/*
 * A pump-action gun: each successful trigger fires gunData.pelletCount pellets and then blocks
 * further shots for fireRate seconds. A trigger with an empty magazine and reserve ammo asks the
 * inventory to reload instead.
 */
using UnityEngine;

public class PumpShot : Gun
{
    public override bool Fire(bool skipRay)
    {
        return Pump_Shot(skipRay);
    }
    private bool Pump_Shot(bool skipRay)
    {
        if (nextFireTime < Time.time && !_isReloading && roundsLeft > 0)
        {
            PlayFireSound();

            FireMultipleShots(gunData.pelletCount, skipRay);
            showMuzzleFlash();
            nextFireTime = Time.time + gunData.fireRate;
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
